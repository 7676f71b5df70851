/*
 * Carries the fields sent to add or update a root category, plus read and write passwords and icon
 * and screenshot images. The images are JsonIgnore, so Newtonsoft.Json leaves them out of
 * serialized output. The constructor sets the text fields, cost and passwords to null.
 */
using System.Drawing;
using Newtonsoft.Json;

// ReSharper disable InconsistentNaming
// ReSharper disable once CheckNamespace
namespace Lantevex.ShapeChef.Data.ShapeLibrary.Online.Entities.RootCategory
{
	public class AddOrUpdateRootCategoryEntity : RootCategoryEntityBase
	{
		string m_ReadPassword;
		string m_WritePassword;
		Image m_Icon;
		Image m_Screenshot;

		public AddOrUpdateRootCategoryEntity()
		{
			Name = null;
			Author = null;
			AuthorWebsite = null;
			License = null;
			LicenseLink = null;
			Description = null;
			Tags = null;
			Cost = null;
			ReadPassword = null;
			WritePassword = null;
		}

		public string ReadPassword { get { return m_ReadPassword; } set { m_ReadPassword = value; } }
		public string WritePassword { get { return m_WritePassword; } set { m_WritePassword = value; } }
        [JsonIgnore]
        public Image Icon { get { return m_Icon; } set { m_Icon = value; } }
        [JsonIgnore]
        public Image Screenshot { get { return m_Screenshot; } set { m_Screenshot = value; } }
	}
}
