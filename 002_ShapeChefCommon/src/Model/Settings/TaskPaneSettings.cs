namespace Lantevex.QuataTor.Common.Model.Settings
{
    /// <summary>
    /// Task pane settings.
    /// </summary>
    public class TaskPaneSettings
    {
        /// <summary>
        /// Whether visible.
        /// </summary>
        private bool _visible;

        /// <summary>
        /// Width.
        /// </summary>
        private int _width;

        /// <summary>
        /// Height.
        /// </summary>
        private int _height;

        /// <summary>
        /// Docking position.
        /// </summary>
        private TaskPaneDockPosition _dockPosition;

        /// <summary>
        /// Whether download panel expanded.
        /// </summary>
        private bool _downloadPanelExpanded;

        /// <summary>
        /// Initializes a new instance of the TaskPaneSettings class.
        /// </summary>
        public TaskPaneSettings()
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether visible.
        /// </summary>
        /// <value>
        /// true if visible, false if not.
        /// </value>
        public bool Visible
        {
            // Plain settings holder. A new instance is hidden, zero by zero in size, docked at the
            // enum's zero value, and has the download panel collapsed.
            get { return _visible; }
            set { _visible = value; }
        }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>
        /// The width.
        /// </value>
        public int Width
        {
            get { return _width; }
            // Width and Height are stored as given with no range check, so zero or negative values
            // pass through.
            set { _width = value; }
        }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>
        /// The height.
        /// </value>
        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }

        /// <summary>
        /// Gets or sets the dock position.
        /// </summary>
        /// <value>
        /// The dock position.
        /// </value>
        public TaskPaneDockPosition DockPosition
        {
            // Defaults to whichever TaskPaneDockPosition member has the value zero.
            get { return _dockPosition; }
            set { _dockPosition = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [download panel expanded].
        /// </summary>
        /// <value>
        /// <c>true</c> if [download panel expanded]; otherwise, <c>false</c>.
        /// </value>
        public bool DownloadPanelExpanded
        {
            // False until set, so a panel state that was never stored reads as collapsed.
            get { return _downloadPanelExpanded; }
            set { _downloadPanelExpanded = value; }
        }
    }
}
