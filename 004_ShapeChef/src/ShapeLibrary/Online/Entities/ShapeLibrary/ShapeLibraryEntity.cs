/*
 * Describes a shape library as read back: its name, id, two revision numbers, visibility, access
 * rights and its root categories in a string-keyed dictionary of RootCategoryEntity values.
 */
using System.Collections.Generic;
using Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.RootCategory;

namespace Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.ShapeLibrary
{
    public class ShapeLibraryEntity : ShapeLibraryEntityBase
    {
        private string id;
        private int? revision;
        private bool? isPublic;
        /// <summary>
        /// Plain string; no allowed values are checked here.
        /// </summary>
        private string accessRights;
        /// <summary>
        /// Kept beside Revision; both are nullable and stay null when not given.
        /// </summary>
        private int? fromRevision;
        private IDictionary<string, RootCategoryEntity> categories;

        public ShapeLibraryEntity()
        {
        }

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public int? Revision
        {
            get { return revision; }
            set { revision = value; }
        }

        public bool? IsPublic
        {
            get { return isPublic; }
            set { isPublic = value; }
        }

        public string AccessRights
        {
            get { return accessRights; }
            set { accessRights = value; }
        }

        public int? FromRevision
        {
            get { return fromRevision; }
            set { fromRevision = value; }
        }

        public IDictionary<string, RootCategoryEntity> Categories
        {
            get { return categories; }
            set { categories = value; }
        }
    }
}
