namespace Lantevex.QuataTor.Common.Model.ShapeLibrary.Local.Import
{
    /// <summary>
    /// Represents a category of shapes.
    /// </summary>
    public class ImportCategory
    {
        /// <summary>
        /// Holds the name of the category.
        /// </summary>
        private string _name;

        /// <summary>
        /// Indicates whether the shape names shall be shown.
        /// </summary>
        private bool _showShapeNames;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportCategory"/> class.
        /// </summary>
        public ImportCategory()
        {
        }

        /// <summary>
        /// Gets or sets the name of the category.
        /// </summary>
        /// <value>The name of the category.</value>
        public string Name
        {
            // Null until set. No check stops an empty or null name from being stored.
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show shape names.
        /// </summary>
        /// <value><c>true</c> if [show shape names]; otherwise, <c>false</c>.</value>
        public bool ShowShapeNames
        {
            // False by default, so shape names stay hidden unless a caller turns them on.
            get { return _showShapeNames; }
            set { _showShapeNames = value; }
        }
    }
}
