/*
 * Implements a shape library backed by a local archive whose categories are loaded from category
 * archives, and which can import shapes from streams, image readers and a scan folder. Load runs
 * as a request: it reads the library config, loads each category archive through a LocalCategory
 * built by CreateLoader, then imports each .pmst file found in the scan folder and moves it to the
 * processed folder. Imports go through the two AddShapes overloads or ImportShapesFile. Each is
 * wrapped in a request whose abort delegate sets a shared flag and aborts any inner request or
 * reader already created. Property changes are written back to the archive's library config
 * through SetPropertyWithSave and SaveConfig, under SyncRoot.
 */
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Local;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Local.Import;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Logging;
using Lantevex.QuataTor.Common.Utilities.Requests;
using Lantevex.QuataTor.Data.ShapeLibrary.Local.Config;
using Lantevex.QuataTor.Data.ShapeLibrary.Local.Import;
using DataShapeLibrary = Lantevex.QuataTor.Data.ShapeLibrary.Local;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

#region Local Shape Library Classes

/// <summary>
/// Pmst local shape library.
/// </summary>
internal class LocalShapeLibrary : ShapeLibraryBase {
    #region Member Variables

    /// <summary>
    /// Store and Options are passed unchanged to every LocalCategory that CreateLoader builds.
    /// </summary>
    protected ICategoryImageCaches Store;
    protected IShapeImageCaches Options;
    private string mUserName;
    /// <summary>
    /// Holds the config and the category archives; it is set once in the constructor and cannot be
    /// null afterwards, since the constructor rejects null.
    /// </summary>
    private DataShapeLibrary.IShapeLibraryArchive mArchive;
    /// <summary>
    /// Scan folder for new .pmst files; it stays null until SetScanFolder is called, and Load then
    /// skips scanning.
    /// </summary>
    private string mSourceDir;
    /// <summary>
    /// Folder that imported files are moved into; when it is null or empty, files stay in the scan
    /// folder.
    /// </summary>
    private string mTargetDir;

    #endregion

    #region Constructors

    /// <summary>
    /// The base constructor runs before the null checks. userName is not checked and may be null;
    /// it becomes the author passed to new category archives and to ApplyLoader.
    /// </summary>
    internal LocalShapeLibrary(IShapeLibraryCollection owner, int accessRights, int sortOrder, DataShapeLibrary.IShapeLibraryArchive archive, ICategoryImageCaches shapeLibraryConfigFactory, IShapeImageCaches categoryFactory, string userName)
        : base(owner, accessRights, sortOrder) {
        if (archive == null)
            throw new ArgumentNullException("archive");
        if (shapeLibraryConfigFactory == null)
            throw new ArgumentNullException("shapeLibraryConfigFactory");
        if (categoryFactory == null)
            throw new ArgumentNullException("categoryFactory");
        SetArchive(archive);
        Store = shapeLibraryConfigFactory;
        Options = categoryFactory;
        mUserName = userName;
    }

    #endregion

    #region Accessors

    internal DataShapeLibrary.IShapeLibraryArchive GetArchive() {
        return mArchive;
    }

    private void SetArchive(DataShapeLibrary.IShapeLibraryArchive archive) {
        mArchive = archive;
    }

    internal string GetScanFolder() {
        return mSourceDir;
    }

    internal void SetScanFolder(string scanFolder) {
        mSourceDir = scanFolder;
    }

    internal string GetProcessedFolder() {
        return mTargetDir;
    }

    internal void SetProcessedFolder(string processedFolder) {
        mTargetDir = processedFolder;
    }

    /// <summary>
    /// Read under SyncRoot, the same lock that ApplyLoader takes.
    /// </summary>
    private string GetUserName() {
        lock (SyncRoot) {
            return mUserName;
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Load shape library.
    /// </summary>
    /// <returns>IRequest object.</returns>
    public override IRequest Load() {
        // request is declared before it is assigned so the work delegate can report progress
        // through it.
        Request request = null;
        // Abort flag: the abort delegate sets it, and the work delegate checks it between steps
        // and throws RequestAbortedException.
        SynchronizedValue<bool> executed = new SynchronizedValue<bool>();
        IRequest archiveLoadRequest = null;
        request = new Request(
            delegate {
                // Check if the shape library is already loaded or currently loading
                lock (LoadingState.LockToken) {
                    // A second Load while one is running or finished returns at once without work.
                    // This return sits before the try, so the finally below does not clear the
                    // flag owned by the running load.
                    if (LoadingState.Value || LoadedState.Value)
                        return;
                    LoadingState.Value = true;
                }
                // The finally clears LoadingState on every exit, including aborts and errors.
                // LoadedState is set only on full success, so a failed load can be run again.
                try {
                Logger.Info("Start loading shape library '{0}'", GetArchive().ArchiveFileName);

                // Clear local categories
                OrderedCategories.Clear();
                // Load local shape library config file to get Name and SortId from config file
                LoadConfig();
                // Check if request was aborted
                if (executed.Value) {
                    throw new RequestAbortedException();
                }
                // Progress budget: 0.03 covers config, the archive list and the scan, and 0.96 is
                // spread evenly over category archives and new files, so 0.99 is the highest value
                // reported here.
                request.OnProgress(0.01);

                // Get all category archives
                var categoryArchives = GetArchive().GetCategories();
                // Check if request was aborted
                if (executed.Value) {
                    throw new RequestAbortedException();
                }
                request.OnProgress(0.02);

                // Get all shape files in import directory
                string[] newShapeFiles = new string[0];
                // A missing or inaccessible scan folder leaves newShapeFiles empty; the error is
                // logged and loading carries on with the archive's categories.
                if (!string.IsNullOrEmpty(GetScanFolder()) && Directory.Exists(GetScanFolder())) {
                    try {
                    newShapeFiles = Directory.GetFiles(GetScanFolder(), "*.pmst", SearchOption.TopDirectoryOnly); // only pmst files at the moment
                    }
                    catch (Exception ex) {
                        Logger.Error("Can't access shape library directory '{0}'", ex);
                    }
                }
                // Check if request was aborted
                if (executed.Value) {
                    throw new RequestAbortedException();
                }
                request.OnProgress(0.03);

                // Load all internal categories
                for (int categoryIndex = 0; categoryIndex < categoryArchives.Count; categoryIndex++) {
                    // Each archive is opened, read and closed on its own. A failure is logged and
                    // that category skipped, so one broken archive does not stop the load.
                    var categoryArchive = categoryArchives[categoryIndex];
                    LocalCategory category = null;
                    var success = false;
                    try {
                        categoryArchive.Open();
                        try {
                            // The flag check and the creation of archiveLoadRequest share a lock
                            // with the abort delegate. Either the abort sees the new request and
                            // aborts it, or this block sees the flag first and throws.
                            lock (executed.LockToken) {
                                // Check if request was aborted
                                if (executed.Value) {
                                    throw new RequestAbortedException();
                                }
                                category = CreateLoader(categoryArchive);
                                category.LoadConfig();
                                archiveLoadRequest = category.CreateIconRequest();
                            }
                            // Maps this archive's progress into the 0.96 share. Example with 2
                            // archives and 2 new files: index 1 at e.Progress 0.5 gives 0.03 +
                            // (1.5 / 4) * 0.96 = 0.39.
                            archiveLoadRequest.Progress += delegate(object sender, ProgressEventArgs e) { request.OnProgress(0.03 + ((categoryIndex + e.Progress) / (categoryArchives.Count + newShapeFiles.Length)) * 0.96); };
                            archiveLoadRequest.Execute();
                            success = true;
                        }
                        finally {
                            // Close runs after the icon request whether it succeeded or not, so
                            // the archive is not left open.
                            categoryArchive.Close(null);
                        }
                    }
                    catch (Exception ex) {
                        Logger.Error("Error reading category '{0}'", ex, categoryArchive.ArchiveFileName);
                    }
                    // Add category from archive to list of local categories
                    if (success) {
                        AddCategory(category);
                    }
                    // Check if request was aborted
                    if (executed.Value) {
                        throw new RequestAbortedException();
                    }
                }

                // Load new shape files
                if (newShapeFiles.Length > 0) {
                    // Files are handled one at a time: import, then move. The move happens even
                    // when the import failed, so such a file is not read again on the next load.
                    for (int newShapeIndex = 0; newShapeIndex < newShapeFiles.Length; newShapeIndex++) {
                        var shapeFile = newShapeFiles[newShapeIndex];
                        Logger.Info("Start importing file '{0}'", shapeFile);
                        try {
                            // The stream is opened read-only and disposed after the import request
                            // has run, before the file is moved.
                            using (var newCategoryStream = File.Open(shapeFile, FileMode.Open, FileAccess.Read)) {
                                // Passing true sends a plain .pmst through PmstFileReader with
                                // deferred category creation. A category archive stored under the
                                // .pmst name goes through ImportShapesFile instead.
                                var importRequest = AddShapes(newCategoryStream, true);
                                importRequest.Progress += delegate(object sender, ProgressEventArgs e) { request.OnProgress(0.03 + ((categoryArchives.Count + newShapeIndex + e.Progress) / (categoryArchives.Count + newShapeFiles.Length)) * 0.96); };
                                importRequest.Execute();
                            }
                            Logger.Info("Finished importing file '{0}'", shapeFile);
                        }
                        catch (Exception ex) {
                            Logger.Error("Error importing file '{0}'", ex, shapeFile);
                        }
                        // Move imported file
                        if (!string.IsNullOrEmpty(GetProcessedFolder())) {
                            try {
                                if (!Directory.Exists(GetProcessedFolder())) {
                                    Directory.CreateDirectory(GetProcessedFolder());
                                }
                            }
                            catch (Exception ex) {
                                Logger.Error("Can't create target directory '{0}'", ex, GetProcessedFolder());
                            }
                        }
                        // Directory.Exists returns false for a null or empty path, so without a
                        // processed folder imported files remain in the scan folder.
                        if (Directory.Exists(GetProcessedFolder())) {
                            try {
                                // The target path is built from the processed folder and the
                                // source file name, then passed through
                                // Utils.GenerateUniqueFileName before the move.
                                var targetFile = Utils.GenerateUniqueFileName(Path.Combine(GetProcessedFolder(), Path.GetFileName(shapeFile)));
                                File.Move(shapeFile, targetFile);
                            }
                            catch (Exception ex) {
                                Logger.Error("Could not move file '{0}' to '{1}'", ex, shapeFile, GetProcessedFolder());
                            }
                        }
                        // Marks the file as done even if its import failed. Example with 2
                        // archives and 2 files, after file index 0: 0.03 + (3 / 4) * 0.96 = 0.75.
                        request.OnProgress(0.03 + ((double)(categoryArchives.Count + newShapeIndex + 1) / (double)(categoryArchives.Count + newShapeFiles.Length)) * 0.96);
                    }
                }

                // Delete directory if empty
                try {
                    // The scan folder is removed only when Utils.IsDirectoryEmpty reports it
                    // empty, so any file that could not be moved keeps it in place.
                    if (Directory.Exists(GetScanFolder()) && Utils.IsDirectoryEmpty(GetScanFolder())) {
                    Directory.Delete(GetScanFolder());
                    }
                }
                catch (Exception ex) {
                    Logger.Error("Could not delete directory '{0}'", ex);
                }
                Logger.Info("Finished loading shape library '{0}'", GetArchive().ArchiveFileName);
                // Both flags change together under LoadingState.LockToken, so a concurrent Load
                // checking at the top sees either loading or loaded.
                lock (LoadingState.LockToken) {
                    LoadedState.Value = true;
                    LoadingState.Value = false;
                }
                }
                finally {
                    lock (LoadingState.LockToken) {
                        LoadingState.Value = false;
                    }
                }
            },
            delegate {
                // Setting the flag and aborting the current category request under
                // executed.LockToken pairs with the lock around request creation in the work
                // delegate.
                lock (executed.LockToken) {
                    executed.Value = true;
                    if (archiveLoadRequest != null) {
                        archiveLoadRequest.Abort(false);
                    }
                }
            });
        return request;
    }

    /// <summary>
    /// Add new local category.
    /// </summary>
    /// <param name="name">Category name.</param>
    /// <returns>Category.</returns>
    public override IRequest<ICategory> AddCategory(string name) {
        // The category is created when the request executes, not when this method is called; no
        // abort delegate is given.
        return new Request<ICategory>(
            delegate {
                // CreateCategory writes the archive entry with the user name and loads its icons;
                // AddCategory then puts the category in the library's list.
                ICategory category = CreateCategory(name);
                // Every new category gets the sort key "2147483647", the text of int.MaxValue,
                // instead of one derived from its neighbours.
                category.SortKey = int.MaxValue.ToString();
                AddCategory(category);
                return category;
            }, null);
    }

    /// <summary>
    /// Imports shapes from a shapes file.
    /// </summary>
    /// <param name="stream">File stream.</param>
    /// <returns>IRequest object.</returns>
    public override IRequest<ICategory> ImportShapesFile(Stream stream, string name = null, Action<ICategory> categoryCreatedHandler = null, bool copyFiles = false) {
        // These are captured by both delegates, so the abort delegate can reach whichever inner
        // request exists at the time.
        Request<ICategory> request = null;
        IRequest importRequest = null;
        IRequest<ICategory> copyRequest = null;
        var aborted = new SynchronizedValue<bool>();
        request = new Request<ICategory>(
            delegate {
                ICategory category = null;
                // Paired with RaiseImportEnd in the outer finally, so listeners get an end event
                // even when the import fails or is aborted.
                RaiseImportStart();
                try {
                    // Create temporary category
                    DataShapeLibrary.ICategoryArchive tempCategoryArchive = DataShapeLibrary.CategoryArchive.CreateCategoryArchive(stream, name);
                    LocalCategory tempCategory = null;
                    try {
                        // Open temporary category
                        tempCategoryArchive.Open();
                        try {
                            // Create temporary category object
                            lock (aborted.LockToken) {
                                // Check if request was aborted
                                if (aborted.Value) {
                                    throw new RequestAbortedException();
                                }
                                tempCategory = CreateLoader(tempCategoryArchive);
                                // Create import request
                                importRequest = tempCategory.CreateIconRequest();
                            }
                            // Loading the temporary category fills 0 to 0.20 of the progress and
                            // the copy fills 0.20 to 0.98. Example: copy at 0.5 gives 0.20 + 0.5 *
                            // 0.78 = 0.59.
                            importRequest.Progress += (sender, e) => request.OnProgress(e.Progress * 0.20);
                            // Execute import request
                            importRequest.Execute();
                        }
                        finally {
                            // Close temporary category
                            tempCategoryArchive.Close(null);
                        }
                        lock (aborted.LockToken) {
                            // Check if request was aborted
                            if (aborted.Value) {
                                throw new RequestAbortedException();
                            }
                            // Create import request
                            copyRequest = tempCategory.CopyTo(this, categoryCreatedHandler, copyFiles);
                        }
                        copyRequest.Progress += (sender, e) => request.OnProgress(0.20 + (e.Progress * 0.78));
                        // Execute import request
                        category = copyRequest.Execute();
                        // Check if request was aborted
                        if (aborted.Value && category != null) {
                            RemoveCategory(category).Execute();
                            category.Dispose();
                            throw new RequestAbortedException();
                        }
                    }
                    finally {
                        // tempCategory is null when its creation failed or the abort came first;
                        // otherwise it is disposed whatever the outcome.
                        if (tempCategory != null) {
                            tempCategory.Dispose();
                        }
                    }
                }
                finally {
                    RaiseImportEnd();
                }
                // Null when CopyTo produced no category.
                return category;
            },
            delegate {
                // Both inner requests are aborted if they exist; the flag stops any that has not
                // yet been created.
                lock (aborted.LockToken) {
                    aborted.Value = true;
                    if (importRequest != null) {
                        importRequest.Abort(false);
                    }
                    if (copyRequest != null) {
                        copyRequest.Abort(false);
                    }
                }
            });
        return request;
    }

    /// <summary>
    /// Imports shapes from PMST file.
    /// </summary>
    /// <param name="stream">File stream.</param>
    /// <returns>IRequest object.</returns>
    public override IRequest<ICategory> ImportPmstFile(Stream stream) {
        // The stream is checked for a category archive first and otherwise read with
        // PmstFileReader; categories are created as soon as they are read.
        return AddShapes(stream, false);
    }

    /// <summary>
    /// Imports shapes from SBSX file.
    /// </summary>
    /// <param name="stream">File stream.</param>
    /// <returns>IRequest object.</returns>
    public override IRequest<ICategory> ImportSbsxFile(Stream stream, Func<string, IImportReader> streamCreatedHandler) {
        // The reader is made only when the request runs, so an abort before that point never
        // creates it.
        return AddShapes(() => new SbsxFileReader(stream, streamCreatedHandler), false);
    }

    /// <summary>
    /// Imports shapes from image files.
    /// </summary>
    /// <param name="imageReader">Image reader.</param>
    /// <returns>IRequest object.</returns>
    public override IRequest<ICategory> ImportImageFiles(IImportReader imageReader) {
        // The reader already exists here; the factory only returns the caller's instance.
        return AddShapes(() => imageReader, false);
    }

    #endregion

    #region Protected methods

    /// <summary>
    /// Creates a category object for a category archive.
    /// </summary>
    /// <param name="categoryArchive">Category archive.</param>
    /// <returns>Category.</returns>
    internal virtual LocalCategory CreateLoader(DataShapeLibrary.ICategoryArchive categoryArchive) {
        // Every LocalCategory of this library, whether loaded or newly created, is built here, so
        // an override changes both loading and imports.
        return new LocalCategory(this, categoryArchive, Store, Options);
    }

    /// <summary>
    /// Loads shape library config from xml file.
    /// </summary>
    internal void LoadConfig() {
        // Load config file from archive
        IShapeLibraryConfig shapeLibraryConfig = GetArchive().LoadShapeLibraryConfig();

        // ApplyConfig sets the name, the sort key and, when present, the access rights.
        ApplyConfig(shapeLibraryConfig);
    }

    /// <summary>
    /// Passes the user name to a category.
    /// </summary>
    /// <param name="category">Category.</param>
    internal void ApplyLoader(LocalCategory category) {
        lock (SyncRoot) {
            // Under SyncRoot, so the user name is read under the same lock as GetUserName.
            category.SetLastModifiedBy(mUserName);
        }
    }

    /// <summary>
    /// Changes shape library property.
    /// </summary>
    /// <param name="property">Property that will be changed.</param>
    /// <param name="value">Value.</param>
    protected bool SetPropertyWithSave(ShapeLibraryProperty property, object value, bool triggerEvent, bool save) {
        // base.SetPropertyValue is called with triggerEvent false. The event is raised here after
        // the lock is released, so handlers do not run while SyncRoot is held.
        bool ret = false;
        lock (SyncRoot) {
            ret = base.SetPropertyValue(property, value, false);
            // The config is saved only when the value changed and save is true.
            if (ret && save) {
                SaveConfig();
            }
        }
        if (triggerEvent && ret) {
            RaisePropertiesChanged(new List<ShapeLibraryProperty>() { property });
        }
        return ret;
    }

    /// <summary>
    /// Changes shape library property.
    /// </summary>
    /// <param name="property">Property that will be changed.</param>
    /// <param name="value">Value.</param>
    protected override bool SetPropertyValue(ShapeLibraryProperty property, object value, bool triggerEvent = true) {
        // Each single change saves the config at once.
        return SetPropertyWithSave(property, value, triggerEvent, true);
    }

    /// <summary>
    /// Changes multiple shape library properties.
    /// </summary>
    /// <param name="properties">Property and value pairs.</param>
    protected override IEnumerable<ShapeLibraryProperty> SetPropertyValues(Dictionary<ShapeLibraryProperty, object> properties, bool triggerEvent = true) {
        // Each property is set with save and event off, then the config is saved once for the
        // batch. Example: 3 properties with 2 changed give one SaveConfig and one
        // PropertiesChanged listing those 2.
        var ret = new List<ShapeLibraryProperty>();
        lock (SyncRoot) {
            foreach (var property in properties) {
                if (SetPropertyWithSave(property.Key, property.Value, false, false)) {
                    ret.Add(property.Key);
                }
            }
            if (ret.Count() > 0) {
                SaveConfig();
            }
        }
        if (triggerEvent && ret.Count > 0) {
            RaisePropertiesChanged(ret);
        }
        return ret;
    }

    /// <summary>
    /// Creates new category by name.
    /// </summary>
    /// <param name="name">Category name.</param>
    /// <returns></returns>
    protected ICategory CreateCategory(string name) {
        // The archive entry is created with the current user name, and the category is loaded at
        // once by running its icon request synchronously. It is not added to the library's list;
        // callers do that with AddCategory.
        var categoryArchive = GetArchive().AddCategory(name, GetUserName());
        var ret = CreateLoader(categoryArchive);
        ret.CreateIconRequest().Execute();
        return ret;
    }

    /// <summary>
    /// Saves shape library config to xml file.
    /// </summary>
    protected void SaveConfig() {
        lock (SyncRoot) {
            // Create library config object
            var shapeLibraryConfig = new ShapeLibraryConfig();

            WriteConfig(shapeLibraryConfig);

            // Save library config object to xml file
            GetArchive().SaveShapeLibraryConfig(shapeLibraryConfig);
        }
    }

    /// <summary>
    /// Loads shape library config from archive.
    /// </summary>
    /// <param name="shapeLibraryConfig"></param>
    protected virtual void ApplyConfig(IShapeLibraryConfig shapeLibraryConfig) {
        lock (SyncRoot) {
            LibraryName = shapeLibraryConfig.Name;
            SortKeyValue = shapeLibraryConfig.SortKey;
            // A missing access-rights value keeps the current AccessRightsValue.
            if (shapeLibraryConfig.AccessRights != null)
                AccessRightsValue = shapeLibraryConfig.AccessRights.Value;
        }
    }

    /// <summary>
    /// Saves shape library config to archive.
    /// </summary>
    /// <param name="shapeLibraryConfig"></param>
    protected virtual void WriteConfig(IShapeLibraryConfig shapeLibraryConfig) {
        // Writes the same three values that ApplyConfig reads, so saving and loading round-trip
        // them.
        lock (SyncRoot) {
            // Save library config object to xml file
            shapeLibraryConfig.Name = LibraryName;
            shapeLibraryConfig.SortKey = SortKeyValue;
            shapeLibraryConfig.AccessRights = AccessRightsValue;
        }
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Imports PMST file.
    /// </summary>
    /// <param name="stream">File stream.</param>
    /// <returns>IRequest object.</returns>
    private IRequest<ICategory> AddShapes(Stream stream, bool copyFiles) {
        // Export writes the native category archive (with its sub-tree) under the .pmst name: read it as one, with the local libraries' password.
        // It is added beside the categories, as a .pmst is: ImportShapesFile's last argument (the copy's overwrite) would replace a category of its name.
        if (IsCategoryArchive(stream)) {
            // IsCategoryArchive has rewound the stream, so ImportShapesFile reads it from the
            // start. The category name comes from the ShapesSubdirectory string resource, and the
            // caller's copyFiles is not used on this path.
            return ImportShapesFile(stream, Lantevex.QuataTor.Core.Properties.Strings.Default.ShapesSubdirectory, null, false);
        }
        // For a plain .pmst, the reader is created lazily inside the request.
        return AddShapes(() => new PmstFileReader(stream), copyFiles);
    }

    /// <summary>
    /// Checks whether a stream holds a native category archive (Category.xml at its root).
    /// </summary>
    /// <param name="stream">File stream.</param>
    /// <returns>True for a category archive; otherwise, false.</returns>
    private static bool IsCategoryArchive(Stream stream) {
        // The zip is opened only to look for a Category.xml entry; a stream that is not a zip
        // raises ZipException and counts as false.
        try {
            using (var zip = Ionic.Zip.ZipFile.Read(stream)) {
                return zip.ContainsEntry("Category.xml");
            }
        } catch (Ionic.Zip.ZipException) {
            return false;
        } finally {
            // The stream is rewound in every case, so it must be seekable, and the caller's reader
            // starts at the first byte. Exceptions other than ZipException propagate after the
            // rewind.
            stream.Seek(0, SeekOrigin.Begin);
        }
    }

    /// <summary>
    /// copyFiles picks when a category is made. With false, it is created as soon as CategoryRead
    /// fires. With true, creation waits for the first ShapeRead, so a category with no shapes
    /// creates nothing and the request returns null.
    /// </summary>
    private IRequest<ICategory> AddShapes(Func<IImportReader> readerFactory, bool copyFiles) {
        Request<ICategory> request = null;
        SynchronizedValue<bool> aborted = new SynchronizedValue<bool>();
        // Shared with the abort delegate, so the reader can be aborted once it exists.
        IImportReader importReader = null;

        request = new Request<ICategory>(
            delegate {
            ICategory category = null;

            RaiseImportStart();
            try {
                // Start import
                ImportCategory importCategory = null;
                // The flag is checked and the reader created under the same lock as the abort
                // delegate, so an abort either stops creation or finds the reader to abort.
                lock (aborted.LockToken) {
                    if (aborted.Value) {
                        throw new RequestAbortedException();
                    }
                    importReader = readerFactory();
                }
                // Reading fills 0 to 0.96 of the progress; closing the archive fills 0.96 to 0.99.
                importReader.Progress += delegate(object sender, ProgressEventArgs e) { request.OnProgress(e.Progress * 0.96); };
                importReader.CategoryRead +=
                    delegate(object sender, ItemEventArgs<ImportCategory> e) {
                        // Create PMST file
                        if (!copyFiles) {
                            // The archive is opened right after creation and stays open while
                            // shapes are added; the finally below closes it.
                            category = CreateCategory(e.Item.Name);
                            category.SortKey = int.MaxValue.ToString();
                            if (category is LocalCategory) {
                                ((LocalCategory)category).GetArchive().Open();
                            }
                            category.ShowShapeNames = e.Item.ShowShapeNames;
                        }
                        else {
                            // Save Category, so we can use it to create a category later, when a shape is added
                            importCategory = e.Item;
                        }
                    };
                importReader.ShapeRead +=
                    // Create new category, when a shape is added
                    delegate(object sender, ItemEventArgs<ImportShape> e) {
                        // The pending category from CategoryRead is created on the first shape and
                        // then cleared, even if creation throws, so it is never created twice.
                        if (importCategory != null) {
                            try {
                                category = CreateCategory(importCategory.Name);
                                category.SortKey = int.MaxValue.ToString();
                                if (category is LocalCategory) {
                                    ((LocalCategory)category).GetArchive().Open();
                                }
                                category.ShowShapeNames = importCategory.ShowShapeNames;
                            }
                            finally {
                                importCategory = null;
                            }
                        }
                        // Shapes read before any category exists are dropped.
                        if (category == null) {
                            return;
                        }
                        // The shape data is copied into a MemoryStream with a 32768-byte buffer
                        // before it is handed to AddShape, which runs synchronously.
                        MemoryStream imageWhiteBackground = new MemoryStream();
                        Utils.CopyStream(e.Item.Data, imageWhiteBackground, 32768);
                        category.AddShape(e.Item.Icon, e.Item.Preview, imageWhiteBackground, e.Item.DataFormat, e.Item.EditShapeName, e.Item.Position, e.Item.Name, e.Item.Tags).Execute();
                };
                try {
                    importReader.Read();
                }
                finally {
                    // Only the category held in category when reading ends is closed here, and the
                    // same one is added below. Close progress maps into 0.96 to 0.99, so a close
                    // at 0.5 reports 0.975.
                    if (category is LocalCategory) {
                        ((LocalCategory)category).GetArchive().Close(delegate(double progress) { request.OnProgress(0.96 + progress * 0.03); });
                    }
                }
                request.OnProgress(0.99);
                // import finished
                if (category != null) {
                    // Adding happens after the archive is closed, so the category enters the
                    // library's list with its data written.
                    AddCategory(category);
                }
                request.OnProgress(1.0);
                return category;
            }
            finally {
                RaiseImportEnd();
            }
        },
        delegate {
            // Once the reader exists, only its own Abort stops the read; the flag is checked only
            // before the reader is created.
            lock (aborted.LockToken) {
                aborted.Value = true;
                if (importReader != null) {
                    importReader.Abort();
                }
            }
        });
        return request;
    }

    #endregion
}

#endregion
