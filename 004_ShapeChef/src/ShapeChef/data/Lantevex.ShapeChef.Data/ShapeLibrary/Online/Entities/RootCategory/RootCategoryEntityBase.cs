/*
 * Holds the category fields shared by the full root category entity and its add-or-update form.
 * Unlike CategoryConfig, every value-type field here is nullable, so a field can be left without a
 * value. ShapeIconSize uses the ShapeIconSize type here, where CategoryConfig stores an int.
 */
using Lantevex.ShapeChef.Common.Model.ShapeLibrary;

// ReSharper disable InconsistentNaming
// ReSharper disable once CheckNamespace
namespace Lantevex.ShapeChef.Data.ShapeLibrary.Online.Entities.RootCategory
{
	public abstract class RootCategoryEntityBase
	{
		string m_Name;
		ShapeIconSize? m_ShapeIconSize;
		bool? m_ShowShapeNames;
		string m_Author;
		string m_AuthorWebsite;
		string m_License;
		string m_LicenseLink;
		string m_Description;
		string m_Tags;
		bool? m_IsPaid;
		decimal? m_Cost;
		bool? m_IsPublic;

		/// <summary>
		/// Being protected, this constructor can be called only by derived entity classes; it sets
		/// nothing, so every field starts null.
		/// </summary>
		protected RootCategoryEntityBase()
		{ }

		public string Name { get { return m_Name; } set { m_Name = value; } }
		public ShapeIconSize? ShapeIconSize { get { return m_ShapeIconSize; } set { m_ShapeIconSize = value; } }
		public bool? ShowShapeNames { get { return m_ShowShapeNames; } set { m_ShowShapeNames = value; } }
		public string Author { get { return m_Author; } set { m_Author = value; } }
		public string AuthorWebsite { get { return m_AuthorWebsite; } set { m_AuthorWebsite = value; } }
		public string License { get { return m_License; } set { m_License = value; } }
		public string LicenseLink { get { return m_LicenseLink; } set { m_LicenseLink = value; } }
		public string Description { get { return m_Description; } set { m_Description = value; } }
		public string Tags { get { return m_Tags; } set { m_Tags = value; } }
		public bool? IsPaid { get { return m_IsPaid; } set { m_IsPaid = value; } }
		public decimal? Cost { get { return m_Cost; } set { m_Cost = value; } }
		public bool? IsPublic { get { return m_IsPublic; } set { m_IsPublic = value; } }
	}
}
