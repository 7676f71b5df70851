/*
 * Event data for a paste, carrying the source and destination objects. Both are set once in the
 * constructor and then exposed read-only. No type or null check is made, so handlers must cast and
 * check the objects themselves.
 */
using System;

namespace Lantevex.QuataTor.UI.ShapeLibraryTaskPane.Controls
{
    public class PasteShapeLibraryItemEventArgs : EventArgs
    {
        #region Constructors

        public PasteShapeLibraryItemEventArgs(object source,
            object destination)
        {
            SetSource(source);
            SetDestination(destination);
        }

        #endregion

        #region Public Properties

        public object Source =>
            _source;

        private void SetSource(object source)
        {
            _source = source;
        }

        public object Destination =>
            _destination;

        private void SetDestination(object destination)
        {
            _destination = destination;
        }

        #endregion

        #region Members

        private object _source;
        private object _destination;

        #endregion
    }
}
