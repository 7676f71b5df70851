/*
 * Describes a subcategory with an id and two string-keyed dictionaries, one of child subcategories
 * of this same type and one of shapes, so categories can nest to any depth. Both dictionaries
 * start null.
 */
using System.Collections.Generic;
using Lantevex.ShapeChef.Data.ShapeLibrary.Online.Entities.Shape;

// ReSharper disable once CheckNamespace
namespace Lantevex.ShapeChef.Data.ShapeLibrary.Online.Entities.SubCategory
{
	public class SubCategoryEntity : SubCategoryEntityBase
	{
		string m_Id;
		IDictionary<string, SubCategoryEntity> m_Categories;
		IDictionary<string, ShapeEntity> m_Shapes;

		public SubCategoryEntity()
		{ }

		public string Id { get { return m_Id; } set { m_Id = value; } }
		public IDictionary<string, SubCategoryEntity> Categories { get { return m_Categories; } set { m_Categories = value; } }
		public IDictionary<string, ShapeEntity> Shapes { get { return m_Shapes; } set { m_Shapes = value; } }
	}
}
