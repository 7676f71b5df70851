/*
 * Holds the root category fields shared by the add-or-update and read entities: naming and
 * sorting, how shapes are shown, authorship and license text, tags, pricing, visibility and a
 * trial limit. Every value type is nullable and every reference starts null, so an unset field
 * stays distinct from false, zero or an empty string.
 */
using Lantevex.QuataTor.Common.Model.ShapeLibrary;

namespace Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.RootCategory
{
    public abstract class RootCategoryEntityBase
    {
        private string name;
        private string sortKey;
        /// <summary>
        /// Nullable so a category can leave the icon size unset rather than fall back to the enum's
        /// default value.
        /// </summary>
        private ShapeIconSize? shapeIconSize;
        private bool? showShapeNames;
        private string slug;
        private string author;
        private string authorWebsite;
        private string license;
        private string licenseLink;
        private string description;
        /// <summary>
        /// A single string, not a list; any splitting is left to the code that reads it.
        /// </summary>
        private string tags;
        /// <summary>
        /// IsPaid and Cost are independent values; nothing here ties one to the other.
        /// </summary>
        private bool? isPaid;
        private decimal? cost;
        private bool? isPublic;
        private bool? isFeatured;
        /// <summary>
        /// A null count means no value was set, which is distinct from 0.
        /// </summary>
        private int? trialShapesPerCategory;

        /// <summary>
        /// Protected so only derived entities are created.
        /// </summary>
        protected RootCategoryEntityBase()
        {
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string SortKey
        {
            get { return sortKey; }
            set { sortKey = value; }
        }

        public ShapeIconSize? ShapeIconSize
        {
            get { return shapeIconSize; }
            set { shapeIconSize = value; }
        }

        public bool? ShowShapeNames
        {
            get { return showShapeNames; }
            set { showShapeNames = value; }
        }

        public string Slug
        {
            get { return slug; }
            set { slug = value; }
        }

        public string Author
        {
            get { return author; }
            set { author = value; }
        }

        public string AuthorWebsite
        {
            get { return authorWebsite; }
            set { authorWebsite = value; }
        }

        public string License
        {
            get { return license; }
            set { license = value; }
        }

        public string LicenseLink
        {
            get { return licenseLink; }
            set { licenseLink = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public string Tags
        {
            get { return tags; }
            set { tags = value; }
        }

        public bool? IsPaid
        {
            get { return isPaid; }
            set { isPaid = value; }
        }

        public decimal? Cost
        {
            get { return cost; }
            set { cost = value; }
        }

        public bool? IsPublic
        {
            get { return isPublic; }
            set { isPublic = value; }
        }

        public bool? IsFeatured
        {
            get { return isFeatured; }
            set { isFeatured = value; }
        }

        public int? TrialShapesPerCategory
        {
            get { return trialShapesPerCategory; }
            set { trialShapesPerCategory = value; }
        }
    }
}
