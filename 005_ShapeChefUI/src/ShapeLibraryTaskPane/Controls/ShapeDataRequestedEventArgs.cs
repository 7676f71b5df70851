using System;
using System.Drawing;
using System.IO;

namespace Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls
{
    /// <summary>
    /// Represents data about downloaded shape(s)
    /// </summary>
    public class ShapeDataRequestedEventArgs : EventArgs
    {
        /// <summary>
        /// Despite its name, this field holds the Image behind Screenshot, not a stream.
        /// </summary>
        private Image _screenStream;
        private Stream _dataStream;
        private string _dataFormat;
        private PointF? _position;
        private string _name;

        /// <summary>
        /// Initializes a new instance of the ShapeDataRequestedEventArgs class
        /// </summary>
        public ShapeDataRequestedEventArgs()
        {
            // DataFormat, Name and Position also start null, so handlers must not assume any
            // member was filled in.
            this.Screenshot = null;
            this.Data = null;
        }

        /// <summary>
        /// A refrence to the screenshort of the downloaded shape
        /// </summary>
        public Image Screenshot
        {
            get { return _screenStream; }
            set { _screenStream = value; }
        }

        /// <summary>
        /// The datastream that is being downloaded for this shape
        /// </summary>
        public Stream Data
        {
            get { return _dataStream; }
            set { _dataStream = value; }
        }

        /// <summary>
        /// The format of the datastream of the shape
        /// </summary>
        public string DataFormat
        {
            get { return _dataFormat; }
            set { _dataFormat = value; }
        }
        /// <summary>
        /// The location in the shape sheet that the shape has been positioned to
        /// </summary>
        public PointF? Position
        {
            get { return _position; }
            set { _position = value; }
        }

        /// <summary>
        /// The name of the shape
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
    }
}
