/*
 * Plain settings holder for a shape library: each property reads and writes its own backing field,
 * with no validation or defaults beyond the field types. Revision and AccessRights are nullable,
 * so null means no value was set, unlike IsPublic, which starts false.
 */
using Lantevex.QuataTor.Common.Model.ShapeLibrary;

namespace Lantevex.QuataTor.Data.ShapeLibrary.Local.Config
{
    public class ShapeLibraryConfig : IShapeLibraryConfig
    {
        private string localId;
        private int? revision;
        private string name;
        private string sortKey;
        private bool isPublic;
        private ShapeLibraryAccessRights? accessRights;

        public ShapeLibraryConfig()
        {
        }

        public string Id
        {
            get { return localId; }
            set { localId = value; }
        }

        public int? Revision
        {
            get { return revision; }
            set { revision = value; }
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

        public bool IsPublic
        {
            get { return isPublic; }
            set { isPublic = value; }
        }

        public ShapeLibraryAccessRights? AccessRights
        {
            get { return accessRights; }
            set { accessRights = value; }
        }
    }
}
