using System;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Local.Import;
using Lantevex.QuataTor.Common.Utilities;

namespace Lantevex.QuataTor.Data.ShapeLibrary.Local.Import
{
    /// <summary>
    /// Base for import readers. A subclass implements Read and reports what it finds through
    /// OnProgress, OnCategoryRead and OnShapeRead, which raise the matching events. Abort only sets
    /// the shared isAborted flag; reading stops only where a subclass's Read checks that flag.
    /// </summary>
    public abstract class ImportReader : IImportReader
    {
        /// <summary>
        /// Holds the abort request that Abort sets and subclasses read.
        /// </summary>
        protected SynchronizedValue<bool> isAborted = new SynchronizedValue<bool>(false);

        public ImportReader()
        {
        }

        #region Events

        public event EventHandler<ProgressEventArgs> Progress;
        public event EventHandler<ItemEventArgs<ImportCategory>> CategoryRead;
        public event EventHandler<ItemEventArgs<ImportShape>> ShapeRead;

        #endregion

        #region Public Methods

        public abstract void Read();

        /// <summary>
        /// Virtual so a subclass can add its own abort handling on top of setting the flag.
        /// </summary>
        public virtual void Abort()
        {
            isAborted.Value = true;
        }

        #endregion

        #region Invoke event methods

        // NOTE: There must be one method for each event.

        protected void OnProgress(double progress)
        {
            // The event is raised only when a handler is attached. Handlers run synchronously on
            // whichever thread calls this method, before it returns.
            if (Progress != null)
            {
                Progress(this, new ProgressEventArgs(progress));
            }
        }

        protected void OnCategoryRead(ImportCategory category)
        {
            if (CategoryRead != null)
            {
                // Each category is wrapped in its own ItemEventArgs before it is passed to the
                // handlers.
                CategoryRead(this, new ItemEventArgs<ImportCategory>(category));
            }
        }

        protected void OnShapeRead(ImportShape shape)
        {
            if (ShapeRead != null)
            {
                ShapeRead(this, new ItemEventArgs<ImportShape>(shape));
            }
        }

        #endregion
    }
}
