/*
 * Describes a shape as read back: the shared shape fields plus an id, string values for its icon,
 * preview and data content, the data format and an edit name, all plain properties that stay null
 * until set.
 */
namespace Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.Shape
{
    public class ShapeEntity : ShapeEntityBase
    {
        private string id;
        private string iconHash;
        /// <summary>
        /// Where AddOrUpdateShapeEntity carries a Preview image and a Data stream, this entity
        /// carries only strings.
        /// </summary>
        private string previewHash;
        private string dataHash;
        private string dataFormat;
        private string editShapeName;

        public ShapeEntity()
        {
        }

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public string IconHash
        {
            get { return iconHash; }
            set { iconHash = value; }
        }

        public string PreviewHash
        {
            get { return previewHash; }
            set { previewHash = value; }
        }

        public string DataHash
        {
            get { return dataHash; }
            set { dataHash = value; }
        }

        public string DataFormat
        {
            get { return dataFormat; }
            set { dataFormat = value; }
        }

        public string EditShapeName
        {
            get { return editShapeName; }
            set { editShapeName = value; }
        }
    }
}
