/*
 * Carries the fields sent when creating or changing a root category: the shared category fields
 * plus read and write passwords and icon and screenshot images.
 */
using System.Drawing;
using Newtonsoft.Json;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;

namespace Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.RootCategory
{
    public class AddOrUpdateRootCategoryEntity : RootCategoryEntityBase
    {
        private string readPassword;
        private string writePassword;
        private Image icon;
        private Image screenshot;

        /// <summary>
        /// All listed properties start null, as do the ones not listed, so an entity carries only
        /// the values a caller sets.
        /// </summary>
        public AddOrUpdateRootCategoryEntity()
        {
            Name = null;
            SortKey = null;
            Slug = null;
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

        /// <summary>
        /// Serialized with the other fields; unlike the images it has no JsonIgnore.
        /// </summary>
        public string ReadPassword
        {
            get { return readPassword; }
            set { readPassword = value; }
        }

        public string WritePassword
        {
            get { return writePassword; }
            set { writePassword = value; }
        }

        /// <summary>
        /// Images are left out of the JSON serialization of this entity.
        /// </summary>
        [JsonIgnore]
        public Image Icon
        {
            get { return icon; }
            set { icon = value; }
        }

        [JsonIgnore]
        public Image Screenshot
        {
            get { return screenshot; }
            set { screenshot = value; }
        }
    }
}
