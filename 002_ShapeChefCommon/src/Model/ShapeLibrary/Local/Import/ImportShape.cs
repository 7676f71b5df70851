using System.Drawing;
using System.IO;

namespace Lantevex.QuataTor.Common.Model.ShapeLibrary.Local.Import
{
    /// <summary>
    /// Represents a shape that can be imported.
    /// </summary>
    public class ImportShape
    {
        /// <summary>
        /// Holds the name of the shape.
        /// </summary>
        private string _name;

        /// <summary>
        /// Holds the ID of the shape.
        /// </summary>
        private string _id;

        /// <summary>
        /// Holds the tags for the shape.
        /// </summary>
        private string _tags;

        /// <summary>
        /// Holds the position in the stencil.
        /// </summary>
        private PointF? _position;

        /// <summary>
        /// Holds the icon for the shape.
        /// </summary>
        private Image _icon;

        /// <summary>
        /// Holds the preview image for the shape.
        /// </summary>
        private Image _preview;

        /// <summary>
        /// Holds the <see cref="Stream"/> containing the shape data.
        /// </summary>
        private Stream _data;

        /// <summary>
        /// Holds the data format for the shape.
        /// </summary>
        private string _dataFormat;

        /// <summary>
        /// The name of the corresponding shape in the Edit Shapes collection.
        /// </summary>
        private string _editShapeName;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportShape"/> class.
        /// </summary>
        public ImportShape()
        {
        }

        /// <summary>
        /// Gets or sets the name of the shape.
        /// </summary>
        /// <value>The name of the shape.</value>
        public string Name
        {
            // Every member is a plain field with no validation. Strings start null and Position
            // starts without a value.
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Gets or sets the ID of the shape.
        /// </summary>
        /// <value>The ID of the shape.</value>
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Gets or sets the tags.
        /// </summary>
        /// <value>The tags.</value>
        public string Tags
        {
            get { return _tags; }
            set { _tags = value; }
        }

        /// <summary>
        /// Gets or sets the position.
        /// </summary>
        /// <value>The position.</value>
        public PointF? Position
        {
            // Nullable so a shape with no stencil position can be told apart from one at (0, 0).
            // Check HasValue before reading Value.
            get { return _position; }
            set { _position = value; }
        }

        /// <summary>
        /// Gets or sets the icon.
        /// </summary>
        /// <value>The icon.</value>
        public Image Icon
        {
            // The images are held by reference and this class never disposes them; disposal stays
            // with whoever created them.
            get { return _icon; }
            set { _icon = value; }
        }

        /// <summary>
        /// Gets or sets the preview.
        /// </summary>
        /// <value>The preview.</value>
        public Image Preview
        {
            get { return _preview; }
            set { _preview = value; }
        }

        /// <summary>
        /// Gets or sets the data stream.
        /// </summary>
        /// <value>The data.</value>
        public Stream Data
        {
            // The stream is kept as given. Its position is not reset and it is never closed here,
            // so readers must account for where it currently stands.
            get { return _data; }
            set { _data = value; }
        }

        /// <summary>
        /// Gets or sets the data format.
        /// </summary>
        /// <value>The data format.</value>
        public string DataFormat
        {
            // Free-form string; nothing here checks it against the content of Data.
            get { return _dataFormat; }
            set { _dataFormat = value; }
        }

        /// <summary>
        /// Gets or sets the name of the edit shape.
        /// </summary>
        /// <value>The name of the edit shape.</value>
        public string EditShapeName
        {
            get { return _editShapeName; }
            set { _editShapeName = value; }
        }
    }
}
