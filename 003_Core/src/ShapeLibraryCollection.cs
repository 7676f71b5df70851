/*
 * Keeps a name-ordered set of shape libraries and re-raises the inner collection's add, remove and
 * reorder notifications as its own events. Subclasses supply the actual loading through Load, and
 * LoadAsync runs Load on a background delegate. The inner collection and Dispose share one lock
 * object, exposed as SyncRoot. Removing a library first clears the clipboard of that library's
 * data, then notifies listeners, and then disposes the library.
 */
using System;
using System.Collections.Generic;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Collections.Ordered.ByName;

internal abstract class ShapeLibraryCollection :
    IDisposable,
    IShapeLibraryCollection
{
    #region Construction & Destruction
    public ShapeLibraryCollection(
      IShapeLibraryClipboard clipboard,
      int primaryRank,
      int secondaryRank)
    {
        #region Initial Values
        _syncRoot = new object();
        // The ordered collection is built with the object exposed as SyncRoot, so _syncRoot has to
        // be created on the line before; creating it later would hand the collection a null lock
        // object.
        orderedLibraries = new OrderedByNameCollection<IShapeLibrary>(this.SyncRoot);
        _clipboard = clipboard;
        #endregion

        #region Attach Event Listeners
        orderedLibraries.Added += libraries_Added;
        // Removals are routed through OnRemoved, which disposes the removed library, so a library
        // taken out of the collection must not be used afterwards.
        orderedLibraries.Removed +=
                (s, e) => OnRemoved(e.Item);
        orderedLibraries.OrderChanged +=
          (s, e) => OnOrderChanged();
        #endregion

        #region Save Values
        this.primaryRank = primaryRank;
        this.secondaryRank = secondaryRank;
        #endregion
    }
    #endregion

    #region Variable Declarations
    /// <summary>
    /// This class only reads these flags, in LoadAsync and in the IsLoading and IsLoaded
    /// properties; nothing shown here sets them.
    /// </summary>
    protected SynchronizedValue<bool> loadingState = new SynchronizedValue<bool>(false);
    protected SynchronizedValue<bool> loadedState = new SynchronizedValue<bool>(false);
    protected IOrderedByNameCollection<IShapeLibrary> orderedLibraries;
    protected int primaryRank;
    protected int secondaryRank;
    #endregion

    #region IDisposable Members
    public virtual void Dispose()
    {
        #region Libraries
        // Each library is disposed while SyncRoot is held, so code that locks SyncRoot cannot
        // enumerate the collection mid-disposal; the disposed libraries remain in the collection.
        lock (SyncRoot)
        {
            foreach (var library in orderedLibraries)
            {
                library.Dispose();
            }
        }
        #endregion
    }
    #endregion

    #region IShapeLibraryCollection Members
    #region Variables
    /// <summary>
    /// A general-purpose object on which to lock
    /// </summary>
    Object _syncRoot;

    IShapeLibraryClipboard _clipboard;
    #endregion

    #region Events
    public event EventHandler<ItemEventArgs<IShapeLibrary>> Added;

    public event EventHandler<ItemEventArgs<IShapeLibrary>> Removed;

    public event EventHandler OrderChanged;

    public event EventHandler Loaded;
    #endregion

    #region Properties
    public Object SyncRoot => _syncRoot;

    public IShapeLibraryClipboard Clipboard => _clipboard;

    public bool IsLoading => loadingState.Value;

    public bool IsLoaded => loadedState.Value;
    #endregion

    #region Methods
    public abstract void Load(ProgressDelegate progress = null);

    public int IndexOf(IShapeLibrary item) => orderedLibraries.IndexOf(item);

    public void LoadAsync(ProgressDelegate progress = null, Action completed = null, Action<Exception> error = null)
    {
        #region Check Already Loading
        // Both flags are checked under loadingState's lock, and the method returns without
        // starting anything when either is already true.
        lock (loadingState.LockToken)
        {
            if (loadingState.Value || loadedState.Value)
            {
                return;
            }
        }
        #endregion

        #region Define Task
        var task =
          new Action(
            () =>
            {
                try
                {
                    Load(progress);
                }
                catch (Exception ex)
                {
                    // With an error callback the exception is passed to it and goes no further;
                    // without one it is rethrown and surfaces from EndInvoke in the completion
                    // callback.
                    if (error == null)
                    {
                        throw;
                    }

                    error(ex);
                }
            });
        #endregion

        #region Run Task
        // The callback runs completed before EndInvoke, so completed is called even when Load
        // failed; for example, if Load throws and error is null, completed runs first and
        // EndInvoke then rethrows on the callback thread.
        task.BeginInvoke(
          ar =>
          {
              if (completed != null)
              {
                  completed();
              }

              task.EndInvoke(ar);
          },
          null);
        #endregion
    }

    public virtual bool RemoveShapeLibrary(IShapeLibrary library) => orderedLibraries.Remove(library);

    public IEnumerator<IShapeLibrary> GetEnumerator() => orderedLibraries.GetEnumerator();

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    #endregion

    #region Methods
    #region Events
    protected void OnAdded(IShapeLibrary library)
    {
        // Copying the delegate to a local first means a subscriber that unsubscribes between the
        // null check and the call cannot cause a null invocation; the other raisers below use the
        // same pattern.
        var added = Added;
        if (added != null)
        {
            added(this, new ItemEventArgs<IShapeLibrary>(library));
        }
    }

    protected virtual void OnRemoved(IShapeLibrary library)
    {
        // Listeners are notified before the library is disposed, so Removed handlers still receive
        // a usable library.
        Clipboard.ClearIfDataBelongsTo(library);

        var removed = Removed;
        if (removed != null)
        {
            removed(this, new ItemEventArgs<IShapeLibrary>(library));
        }

        library.Dispose();
    }

    protected void OnOrderChanged()
    {
        var orderChanged = OrderChanged;
        if (orderChanged != null)
        {
            orderChanged(this, EventArgs.Empty);
        }
    }

    protected void OnLoaded()
    {
        var loaded = Loaded;
        if (loaded != null)
        {
            loaded(this, EventArgs.Empty);
        }
    }

    private void libraries_Added(object sender, ItemEventArgs<IShapeLibrary> e)
    {
        OnAdded(e.Item);
    }
    #endregion
    #endregion

    #endregion
}
