/*
 * Stores the settings of one local category as plain get/set properties behind ICategoryConfig.
 * Every constructor ends in the three-argument one. That constructor sets the name, icon size and
 * name flag, clears both hashes and sets ShapeCount to -1. No property checks its value, so any
 * size, cost or count can be stored.
 */
using System;
using System.IO;
using Lantevex.ShapeChef.Common.Model.ShapeLibrary;
using Lantevex.ShapeChef.Common.Utilities;
using Lantevex.ShapeChef.Data.ShapeLibrary.Local.Archive;
using File = System.IO.File;

// ReSharper disable InconsistentNaming
// ReSharper disable once CheckNamespace
namespace Lantevex.ShapeChef.Data.ShapeLibrary.Local.Config
{
	public class CategoryConfig : ICategoryConfig
	{
		string m_Id;
		string m_CreatorId;
		string m_Name;
		int m_ShapeIconSize;
		bool m_ShowShapeNames;
		string m_Author;
		string m_AuthorWebsite;
		string m_License;
		string m_LicenseLink;
		string m_Description;
		string m_Tags;
		bool m_IsPaid;
		decimal m_Cost;
		string m_IconHash;
		string m_ScreenshotHash;
		bool m_IsPublic;
		int m_ShapeCount;

		/// <summary>
		/// Chains with 32 and true, so new CategoryConfig("Arrows") has ShapeIconSize 32 and
		/// ShowShapeNames true.
		/// </summary>
		public CategoryConfig(string name) : this(name, 32, true)
		{ }

		public CategoryConfig(string name, int shapeIconSize, bool showShapeNames)
		{
			Name = name;
			ShapeIconSize = shapeIconSize;
			ShowShapeNames = showShapeNames;
			IconHash = null;
			ScreenshotHash = null;
			// -1 keeps a fresh config apart from one that really counts zero shapes. Fields not
			// set here keep the C# defaults: null strings, false and 0.
			ShapeCount = -1;
		}

		/// <summary>
		/// Passes String.Empty rather than null, so Name is not null straight after this
		/// constructor.
		/// </summary>
		public CategoryConfig() : this(String.Empty)
		{ }

		public string Id { get { return m_Id; } set { m_Id = value; } }
		public string CreatorId { get { return m_CreatorId; } set { m_CreatorId = value; } }
		public string Name { get { return m_Name; } set { m_Name = value; } }
		public int ShapeIconSize { get { return m_ShapeIconSize; } set { m_ShapeIconSize = value; } }
		public bool ShowShapeNames { get { return m_ShowShapeNames; } set { m_ShowShapeNames = value; } }
		public string Author { get { return m_Author; } set { m_Author = value; } }
		public string AuthorWebsite { get { return m_AuthorWebsite; } set { m_AuthorWebsite = value; } }
		public string License { get { return m_License; } set { m_License = value; } }
		public string LicenseLink { get { return m_LicenseLink; } set { m_LicenseLink = value; } }
		public string Description { get { return m_Description; } set { m_Description = value; } }
		public string Tags { get { return m_Tags; } set { m_Tags = value; } }
		public bool IsPaid { get { return m_IsPaid; } set { m_IsPaid = value; } }
		public decimal Cost { get { return m_Cost; } set { m_Cost = value; } }
		public string IconHash { get { return m_IconHash; } set { m_IconHash = value; } }
		public string ScreenshotHash { get { return m_ScreenshotHash; } set { m_ScreenshotHash = value; } }
		public bool IsPublic { get { return m_IsPublic; } set { m_IsPublic = value; } }
		public int ShapeCount { get { return m_ShapeCount; } set { m_ShapeCount = value; } }
	}
}
