/*
 * Describes a root category in the online entity model. It adds an id, icon and screenshot hashes,
 * an optional shape count and an optional last-modified time to the shared base fields. Two
 * string-keyed dictionaries hold its subcategories and shapes, and subcategories nest further
 * through SubCategoryEntity. The constructor sets nothing, so both dictionaries stay null until
 * assigned.
 */
using System;
using System.Collections.Generic;
using Lantevex.ShapeChef.Data.ShapeLibrary.Online.Entities.Shape;
using Lantevex.ShapeChef.Data.ShapeLibrary.Online.Entities.SubCategory;

// ReSharper disable InconsistentNaming
// ReSharper disable once CheckNamespace
namespace Lantevex.ShapeChef.Data.ShapeLibrary.Online.Entities.RootCategory
{
	public class RootCategoryEntity : RootCategoryEntityBase
	{
		string m_Id;
		string m_IconHash;
		string m_ScreenshotHash;
		int? m_ShapeCount;
		DateTime? m_LastModified;
		IDictionary<string, SubCategoryEntity> m_Categories;
		IDictionary<string, ShapeEntity> m_Shapes;

		public RootCategoryEntity()
		{ }

		public string Id { get { return m_Id; } set { m_Id = value; } }
		public string IconHash { get { return m_IconHash; } set { m_IconHash = value; } }
		public string ScreenshotHash { get { return m_ScreenshotHash; } set { m_ScreenshotHash = value; } }
		public int? ShapeCount { get { return m_ShapeCount; } set { m_ShapeCount = value; } }
		public DateTime? LastModified { get { return m_LastModified; } set { m_LastModified = value; } }
		public IDictionary<string, SubCategoryEntity> Categories { get { return m_Categories; } set { m_Categories = value; } }
		public IDictionary<string, ShapeEntity> Shapes { get { return m_Shapes; } set { m_Shapes = value; } }
	}
}
