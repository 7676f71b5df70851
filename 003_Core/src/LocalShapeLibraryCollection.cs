/*
 * Keeps the ordered list of locally stored shape libraries, built from the archives reported by
 * the collection archive. Load runs once, guarded by the shared loading and loaded flags, and
 * reports progress as each library is created. After loading, it hands the scan and processed
 * folders to the first library only. Adding a library creates its archive, then builds and loads
 * it before appending it. Removing one deletes its archive after the base collection drops it.
 */
using System.Collections.Generic;
using System.Linq;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Local;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Logging;
using Lantevex.QuataTor.Data.ShapeLibrary.Local;

internal sealed class LocalShapeLibraryCollection : ShapeLibraryCollection, ILocalShapeLibraryCollection
{
    private IShapeLibraryCollectionArchive collectionArchive;
    private ICategoryImageCaches categoryCaches;
    private IShapeImageCaches shapeCaches;
    private string basePath;
    private string scanFolder = string.Empty;
    private string processedFolder = string.Empty;

    public LocalShapeLibraryCollection(
        IShapeLibraryCollectionArchive archive,
        int primaryRank,
        int secondaryRank,
        ICategoryImageCaches categoryImageCaches,
        IShapeImageCaches shapeImageCaches,
        IShapeLibraryClipboard clipboard,
        string libraryPath,
        string scanFolderPath,
        string processedFolderPath) : base(clipboard, primaryRank, secondaryRank)
    {
        // The archive and both image caches are required; the clipboard and folder paths are
        // passed on without checks.
        if (archive is null)
        {
            throw new System.ArgumentNullException(nameof(archive));
        }
        
        if (categoryImageCaches is null)
        {
            throw new System.ArgumentNullException(nameof(categoryImageCaches));
        }
        
        if (shapeImageCaches is null)
        {
            throw new System.ArgumentNullException(nameof(shapeImageCaches));
        }
        
        collectionArchive = archive;
        categoryCaches = categoryImageCaches;
        shapeCaches = shapeImageCaches;
        basePath = libraryPath;
        scanFolder = scanFolderPath;
        processedFolder = processedFolderPath;
    }

    private string GetBasePath()
    {
        // The base path is read under SyncRoot, the same lock the base collection exposes for
        // shared state.
        lock (SyncRoot)
        {
            return basePath;
        }
    }

    public override void Load(ProgressDelegate progress = null)
    {
        double progressValue;
        lock (loadingState.LockToken)
        {
            // A second call returns at once while a load is running or after it finished, so the
            // list is filled at most once.
            if (loadingState.Value || loadedState.Value)
            {
                return;
            }

            loadingState.Value = true;
        }

        Logger.Info(@"Loading shape libraries");
        progressValue = ProgressDelegateExtensions.Invoke(progress, 0.0, double.NaN);
        orderedLibraries.Clear();
        IList<IShapeLibraryArchive> archives = collectionArchive.GetShapeLibraries();
        progressValue = ProgressDelegateExtensions.Invoke(progress, 0.05f, progressValue);
        for (int i = 0; i < archives.Count; i++)
        {
            LocalShapeLibrary library = CreateLibrary(archives[i]);
            orderedLibraries.Add(library);
            // Creation spans 0.05 to 0.99; with 4 archives, the second one reports 0.05 + 2/4 ×
            // 0.94 = 0.52. With no archives, the loop and its division are skipped.
            progressValue = ProgressDelegateExtensions.Invoke(progress, 0.05f + ((double)i + 1) / archives.Count * 0.94f, progressValue);
        }

        // Only the first library gets the scan and processed folders; with no libraries, none are
        // set.
        LocalShapeLibrary first = orderedLibraries.FirstOrDefault() as LocalShapeLibrary;
        if (first != null)
        {
            first.SetScanFolder(scanFolder);
            first.SetProcessedFolder(processedFolder);
        }

        Logger.Info(@"Done loading shape libraries");
        progressValue = ProgressDelegateExtensions.Invoke(progress, 1.0, progressValue);
        // The flags flip together under the lock, so a waiting Load sees loaded rather than idle.
        lock (loadingState.LockToken)
        {
            loadedState.Value = true;
            loadingState.Value = false;
        }
        
        // OnLoaded runs outside the lock, after the flags show the load as complete.
        OnLoaded();
    }

    public IShapeLibrary AddShapeLibrary(string name)
    {
        Logger.Info(@"Creating new shape library");
        IShapeLibraryArchive libraryArchive = collectionArchive.AddShapeLibrary(name);
        LocalShapeLibrary library = CreateLibrary(libraryArchive);
        // The new library is loaded before being added, so the list never holds an unloaded entry.
        library.Load().Execute();
        orderedLibraries.Add(library);
        Logger.Info(@"Done creating new shape library");
        return library;
    }

    public override bool RemoveShapeLibrary(IShapeLibrary library)
    {
        bool removed = base.RemoveShapeLibrary(library);
        ((LocalShapeLibrary)library).GetArchive().Delete();
        return removed;
    }

    private LocalShapeLibrary CreateLibrary(IShapeLibraryArchive libraryArchive)
    {
        LocalShapeLibrary library = new LocalShapeLibrary(this, primaryRank, secondaryRank, libraryArchive, categoryCaches, shapeCaches, GetBasePath());
        // LoadConfig runs here, so every library handed out by Load or AddShapeLibrary already has
        // its configuration.
        library.LoadConfig();
        return library;
    }
}

/// <summary>
/// Wraps one bool with value equality: equal values give equal objects and equal hash codes.
/// </summary>
internal class BoolValueHolder : IDomainParameters
{
    private readonly bool value;

    public BoolValueHolder(bool value)
    {
        this.value = value;
    }

    public bool GetValue()
    {
        return value;
    }

    public override bool Equals(object obj)
    {
        // Null and other types are unequal; derived instances compare by their stored value.
        if (!(obj is BoolValueHolder other))
        {
            return false;
        }

        return EqualsValue(other);
    }

    protected bool EqualsValue(BoolValueHolder other)
    {
        return value == other.value;
    }

    public override int GetHashCode()
    {
        return value.GetHashCode();
    }
}
