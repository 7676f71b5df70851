/*
 * Declares icon sizes and the contract for a collection of shape libraries. The collection is
 * enumerable and disposable and loads either synchronously or in the background. It raises events
 * for add, remove, reorder and load.
 */
using System;
using Lantevex.QuataTor.Common.Utilities;

namespace Lantevex.QuataTor.Common.Model.ShapeLibrary {

    public enum ShapeIconSize {
        /// <summary>
        /// Each member's number equals the size in its name, so casting to int gives 16, 32, 64 or
        /// 96.
        /// </summary>
        Size16 = 16,
        Size32 = 32,
        Size64 = 64,
        Size96 = 96
    }
    
    public interface IShapeLibraryCollection : System.Collections.Generic.IEnumerable<IShapeLibrary>, System.Collections.IEnumerable, IDisposable {

        // Events
        event EventHandler<ItemEventArgs<IShapeLibrary>> Added;
        event EventHandler<ItemEventArgs<IShapeLibrary>> Removed;
        event EventHandler OrderChanged;
        event EventHandler Loaded;

        // Properties
        object SyncRoot { get; }
        IShapeLibraryClipboard Clipboard { get; }
        bool IsLoading { get; }
        bool IsLoaded { get; }
        
        // Methods
        int IndexOf(IShapeLibrary shapeLibrary);

        /// <summary>
        /// A null onProgress means no progress callback.
        /// </summary>
        void Load(ProgressDelegate onProgress = null);
        /// <summary>
        /// Background form of Load. onProgress, onComplete and onError all default to null.
        /// </summary>
        void LoadAsync(ProgressDelegate onProgress = null, Action onComplete = null, Action<Exception> onError = null);

        bool RemoveShapeLibrary(IShapeLibrary shapeLibrary);
    }
}
