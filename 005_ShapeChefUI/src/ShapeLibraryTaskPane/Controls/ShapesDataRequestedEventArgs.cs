using System;
using System.Collections.Generic;

namespace Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls
{
    /// <summary>
    /// Represents data about downloaded shapes
    /// </summary>
    public class ShapesDataRequestedEventArgs : EventArgs
    {
        private IList<ShapeDataRequestedEventArgs> _shaperec;

        /// <summary>
        /// Initializes a new instance of the ShapesDataRequestedEventArgs class
        /// </summary>
        public ShapesDataRequestedEventArgs()
        {
            // The list is created up front so handlers can add items without a null check. With
            // the private setter the instance is never replaced, and it stays empty if nothing is
            // added.
            Items = new List<ShapeDataRequestedEventArgs>();
        }

        /// <summary>
        /// The list of shapes downloaded
        /// </summary>
        public IList<ShapeDataRequestedEventArgs> Items
        {
            get { return _shaperec; }
            private set { _shaperec = value; }
        }
    }
}
