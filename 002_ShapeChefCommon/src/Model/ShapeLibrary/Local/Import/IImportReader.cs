/*
 * Import source that Read drives, with events for progress and for each category or shape read.
 * Read and Abort are its only methods.
 */
using System;
using Lantevex.QuataTor.Common.Utilities;

namespace Lantevex.QuataTor.Common.Model.ShapeLibrary.Local.Import {
    public interface IImportReader {

        // Events
        event EventHandler<ProgressEventArgs> Progress;
        event EventHandler<ItemEventArgs<ImportCategory>> CategoryRead;
        event EventHandler<ItemEventArgs<ImportShape>> ShapeRead;

        // Methods
        void Read();
        void Abort();
    }

}
