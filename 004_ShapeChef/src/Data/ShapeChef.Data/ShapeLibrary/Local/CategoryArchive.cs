using System.Collections.Generic;
using System.IO;

namespace Lantevex.ShapeChef.Data.ShapeLibrary.Local
{
    /// <summary>
    /// A category archive
    /// </summary>
    public class CategoryArchive : ICategoryArchive
    {
        #region Private members
        //----------------------------------------------------------------------

        /// <summary>
        /// The parent shape library archive
        /// </summary>
        private IShapeLibraryArchive shapeLibraryArchive = null;

        /// <summary>
        /// The parent category
        /// </summary>
        private ICategoryArchive categoryArchive = null;

        /// <summary>
        /// The archive content utilities
        /// </summary>
        private ICompressUtilities compressUtils = null;

        /// <summary>
        /// Path of the category directory
        /// </summary>
        private string categoryPath = string.Empty;

        /// <summary>
        /// The repository for category configuration
        /// </summary>
        private Config.IConfigRepository<Config.ICategoryConfig> categoryConfigRepository = null;

        /// <summary>
        /// the repository for shape configuration
        /// </summary>
        private Config.IConfigRepository<Config.IShapeConfig> shapeConfigRepository = null;
        //----------------------------------------------------------------------
        #endregion

        #region Internal methods
        //----------------------------------------------------------------------

        /// <summary>
        /// Initializes a new instance of the <see cref="CategoryArchive"/> class.
        /// </summary>
        /// <param name="compressUtils">The archive content utilities.</param>
        /// <param name="shapeLibraryArchive">The parent shape library archive.</param>
        /// <param name="categoryArchive">The parent category archive.</param>
        /// <param name="categoryPath">Path of the category directory.</param>
        /// <param name="categoryConfigRepository">Repository for category configuration.</param>
        /// <param name="shapeConfigRepository">Repository for shape configuration.</param>
        internal CategoryArchive(ICompressUtilities compressUtils, IShapeLibraryArchive shapeLibraryArchive, ICategoryArchive categoryArchive, string categoryPath, Config.IConfigRepository<Config.ICategoryConfig> categoryConfigRepository, Config.IConfigRepository<Config.IShapeConfig> shapeConfigRepository)
        {
            // The two parent arguments may be null: both are null for a standalone archive, and
            // only the category parent is null for a top-level category of a library.
            if (compressUtils == null)
            {
                throw new System.ArgumentNullException("compressUtils");
            }
            if (categoryPath == null)
            {
                throw new System.ArgumentNullException("categoryPath");
            }
            if (categoryConfigRepository == null)
            {
                throw new System.ArgumentNullException("categoryConfigRepository");
            }
            if (shapeConfigRepository == null)
            {
                throw new System.ArgumentNullException("shapeConfigRepository");
            }

            this.CompressUtils = compressUtils;
            this.shapeLibraryArchive = shapeLibraryArchive;
            this.categoryArchive = categoryArchive;
            this.categoryPath = categoryPath;
            this.categoryConfigRepository = categoryConfigRepository;
            this.shapeConfigRepository = shapeConfigRepository;

            // If the shape library archive is not using a single file and a category archive was not specified then this
            // is the top level category archive and we need to start monitoring for changes in the archive file name.
            if ((shapeLibraryArchive != null) && (categoryArchive == null) && (!shapeLibraryArchive.IsSingleFile))
            {
                shapeLibraryArchive.ArchiveFileNameChanged += (sender, e) =>
                {
                    // Only archive-file utilities carry a file name; for other kinds the event is
                    // ignored.
                    ArchiveFileCompressUtilities compressUtilities = this.CompressUtils as ArchiveFileCompressUtilities;
                    if (compressUtilities != null)
                    {
                        string fileName = compressUtilities.ArchiveFileName;
                        // Keeps the category archive's own file name but moves it into the library
                        // archive's new directory, e.g. "Old/Lib/Cat.zip" with library
                        // "New/Lib.zip" becomes "New/Cat.zip".
                        compressUtilities.ArchiveFileName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(this.shapeLibraryArchive.ArchiveFileName), System.IO.Path.GetFileName(fileName));
                    }
                };
            }
        }

        /// <summary>
        /// Gets the archive content utilities.
        /// </summary>
        /// <value>The archive content utilities.</value>
        internal ICompressUtilities CompressUtils
        {
            get { return this.compressUtils; }
            private set { this.compressUtils = value; }
        }
        //----------------------------------------------------------------------
        #endregion
        
        #region Public properties
        //----------------------------------------------------------------------

        /// <summary>
        /// Gets the file name of archive for persisting this category.
        /// </summary>
        /// <value>The file name of archive for persisting this category, or an empty string.</value>
        public string ArchiveFileName
        {
            get
            {
                // Returns an empty string for any utilities that are not file based.
                ArchiveFileCompressUtilities compressUtilities = this.CompressUtils as ArchiveFileCompressUtilities;
                if (compressUtilities != null)
                {
                    return compressUtilities.ArchiveFileName;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the root directory of this category.
        /// </summary>
        /// <value>The root directory of this category.</value>
        public string Directory
        {
            get
            {
                // Locks on the shared Root so the path is not read while a rename changes the
                // category path.
                lock (this.CompressUtils.Root)
                {
                    // The path is built recursively from the parents, e.g. parent sub-category
                    // directory "Top/Categories" with category path "Tools" gives
                    // "Top/Categories/Tools"; without a parent the category path is used as is.
                    string parentPath = this.categoryArchive != null ? this.categoryArchive.SubCategoriesDirectory + this.CompressUtils.PathSeparator : string.Empty;

                    string path = parentPath + this.categoryPath;

                    return path;
                }
            }
        }

        /// <summary>
        /// Gets the root directory of child categories of this category.
        /// </summary>
        /// <value>The root directory of child categories of this category.</value>
        public string SubCategoriesDirectory
        {
            get
            {
                string parentPath = this.Directory;
                // An empty Directory gives "Categories" with no leading separator, which is the
                // layout at the archive root.
                string subCategoriesPath = (!string.IsNullOrEmpty(parentPath) ? parentPath + this.CompressUtils.PathSeparator : string.Empty) + "Categories";

                return subCategoriesPath;
            }
        }

        /// <summary>
        /// Gets the root directory of shapes in this category.
        /// </summary>
        /// <value>The root directory of shapes of this category.</value>
        public string ShapesDirectory
        {
            get
            {
                string parentPath = this.Directory;
                string shapesPath = (!string.IsNullOrEmpty(parentPath) ? parentPath + this.CompressUtils.PathSeparator : string.Empty) + "Shapes";

                return shapesPath;
            }
        }
        //----------------------------------------------------------------------
        #endregion

        #region Public methods
        //----------------------------------------------------------------------

        /// <summary>
        /// Creates an archive for the specified stream.
        /// </summary>
        /// <param name="archiveStream">The stream of an archive file.</param>
        /// <param name="archivePassword">The archive password.</param>
        /// <returns>An instance of the <see cref="ICategoryArchive"/> interface.</returns>
        public static ICategoryArchive CreateCategoryArchive(Stream archiveStream, string archivePassword)
        {
            // A standalone archive has no library and no parent and uses an empty category path,
            // so its config and folders sit at the archive root.
            CompressUtilities compressUtils = new CompressUtilities(archiveStream, archivePassword);
            Config.CategoryConfigRepository categoryConfigRepository = new Config.CategoryConfigRepository();
            Config.ShapeConfigRepository shapeConfigRepository = new Config.ShapeConfigRepository();

            return new CategoryArchive(compressUtils, null, null, string.Empty, categoryConfigRepository, shapeConfigRepository);
        }

        /// <summary>
        /// Opens the archive.
        /// </summary>
        public void Open()
        {
            this.CompressUtils.Open();
        }

        /// <summary>
        /// Closes the archive.
        /// </summary>
        public void Close()
        {
            this.CompressUtils.Close();
        }

        /// <summary>
        /// Deletes the category, or the whole archive if the category is stored at its root.
        /// </summary>
        public void Delete()
        {
            lock (this.CompressUtils.Root)
            {
                string path = this.Directory;

                // An empty directory means the category is the whole archive; only single-file
                // utilities can delete it, and every other kind throws.
                if (string.IsNullOrEmpty(path))
                {
                    SingleFileCompressUtilities compressUtilities = this.CompressUtils as SingleFileCompressUtilities;
                    if (compressUtilities != null)
                    {
                        compressUtilities.DeleteArchive();
                    }
                    else
                    {
                        throw new System.InvalidOperationException("Cannot delete archive.");
                    }
                }
                else
                {
                    this.CompressUtils.DeleteDirectory(path);
                }
            }
        }

        /// <summary>
        /// Exports the category to the specified file.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        public void Export(string fileName)
        {
            lock (this.CompressUtils.Root)
            {
                this.CompressUtils.ExportDirectory(this.Directory, fileName);
            }
        }

        /// <summary>
        /// Loads the category configuration.
        /// </summary>
        /// <returns>The category configuration.</returns>
        public Config.ICategoryConfig LoadCategoryConfig()
        {
            lock (this.CompressUtils.Root)
            {
                // FileReadStream yields null for a missing entry, so the null is turned into a
                // FileNotFoundException.
                string filePath = ShapeChef.Common.Utilities.Utils.CombinePaths(this.Directory, "CategoryConfig.xml", this.CompressUtils.PathSeparator);

                using (Stream fileStream = this.CompressUtils.FileReadStream(filePath))
                {
                    if (fileStream == null)
                    {
                        throw new FileNotFoundException(string.Format(@"""{0}"" could not be found in archive.", filePath));
                    }

                    Config.ICategoryConfig content = this.categoryConfigRepository.Load(fileStream);

                    return content;
                }
            }
        }

        /// <summary>
        /// Saves the category configuration.
        /// </summary>
        /// <param name="categoryConfig">The category configuration.</param>
        public void SaveCategoryConfig(Config.ICategoryConfig categoryConfig)
        {
            // The name is validated before taking the lock because it decides the directory name
            // below.
            if (string.IsNullOrEmpty(categoryConfig.Name))
            {
                throw new System.ArgumentException("The category name must not be null or empty.");
            }

            lock (this.CompressUtils.Root)
            {
                // If we are creating the top category then maybe we have been set to a single archive.
                if (this.categoryPath == string.Empty)
                {
                    #region If 1
                    this.HandleSingleArchiveCreate(categoryConfig.Name);
                    #endregion
                }
                else
                {
                    // Otherwise we may have changed the name of an exists top category or added a child category.
                    #region If 2
                    this.HandleRenameTopCategory(categoryConfig.Name);
                    #endregion
                }

                // The rename or creation above runs before this point, so the config path is
                // computed from the updated category path.
                System.IO.MemoryStream stream = new System.IO.MemoryStream();
                try
                {
                    this.categoryConfigRepository.Save(categoryConfig, stream);

                    // We need to save the config to the root
                    string filePath = ShapeChef.Common.Utilities.Utils.CombinePaths(this.Directory, "CategoryConfig.xml", this.CompressUtils.PathSeparator);

                    this.CompressUtils.FileSave(filePath, stream);
                }
                finally
                {
                    if (stream != null)
                    {
                        stream.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Loads the category icon.
        /// </summary>
        /// <returns>The category's icon as a stream.</returns>
        public System.IO.Stream LoadCategoryIcon()
        {
            lock (this.CompressUtils.Root)
            {
                string filePath = ShapeChef.Common.Utilities.Utils.CombinePaths(this.Directory, "CategoryIcon.png", this.CompressUtils.PathSeparator);
                
                // The caller owns the returned stream and must dispose it; it may be null when no
                // icon is stored.
                Stream iconStream = this.CompressUtils.FileReadStream(filePath);

                return iconStream;
            }
        }

        /// <summary>
        /// Saves the category icon, or deletes it if the stream is null.
        /// </summary>
        /// <param name="categoryIconFileStream">The category icon file stream.</param>
        public void SaveCategoryIcon(System.IO.Stream categoryIconFileStream)
        {
            lock (this.CompressUtils.Root)
            {
                string filePath = ShapeChef.Common.Utilities.Utils.CombinePaths(this.Directory, "CategoryIcon.png", this.CompressUtils.PathSeparator);

                if (categoryIconFileStream != null)
                {
                    this.CompressUtils.FileSave(filePath, categoryIconFileStream);
                }
                else
                {
                    // A null stream removes the stored icon.
                    this.CompressUtils.FileDelete(filePath);
                }
            }
        }

        /// <summary>
        /// Loads the category screenshot.
        /// </summary>
        /// <returns>The category's screenshot as a stream.</returns>
        public System.IO.Stream LoadCategoryScreenshot()
        {
            lock (this.CompressUtils.Root)
            {
                string filePath = ShapeChef.Common.Utilities.Utils.CombinePaths(this.Directory, "CategoryScreenshot.png", this.CompressUtils.PathSeparator);

                // The caller owns the returned stream and must dispose it; it may be null when no
                // screenshot is stored.
                Stream screenshotStream = this.CompressUtils.FileReadStream(filePath);

                return screenshotStream;
            }
        }

        /// <summary>
        /// Saves the category screenshot, or deletes it if the stream is null.
        /// </summary>
        /// <param name="categoryScreenshotFileStream">The category screenshot file stream.</param>
        public void SaveCategoryScreenshot(System.IO.Stream categoryScreenshotFileStream)
        {
            lock (this.CompressUtils.Root)
            {
                string filePath = ShapeChef.Common.Utilities.Utils.CombinePaths(this.Directory, "CategoryScreenshot.png", this.CompressUtils.PathSeparator);

                if (categoryScreenshotFileStream != null)
                {
                    this.CompressUtils.FileSave(filePath, categoryScreenshotFileStream);
                }
                else
                {
                    this.CompressUtils.FileDelete(filePath);
                }
            }
        }

        /// <summary>
        /// Returns the sub categories of this category.
        /// </summary>
        /// <returns>The sub category archives.</returns>
        public IList<ICategoryArchive> GetSubCategories()
        {
            // Passing this as the parent makes the children use paths relative to this category's
            // "Categories" folder.
            return GetSubCategories(this.CompressUtils, this.SubCategoriesDirectory, this.shapeLibraryArchive, this, this.categoryConfigRepository, this.shapeConfigRepository);
        }

        /// <summary>
        /// Adds a sub category to this category.
        /// </summary>
        /// <param name="name">The name of the category to add.</param>
        /// <returns>The added category archive.</returns>
        public ICategoryArchive AddSubCategory(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new System.ArgumentException("The name must not be null or empty.", "name");
            }

            Config.CategoryConfig categoryConfig = new Config.CategoryConfig(name);

            lock (this.CompressUtils.Root)
            {
                // A null current name asks for a directory name that is not yet in use under the
                // sub-categories directory.
                string categoryPath = ArchiveUtilities.GetValidCategoryAndShapeName(this.CompressUtils, name, this.SubCategoriesDirectory, null);
                CategoryArchive categoryArchive = new CategoryArchive(this.CompressUtils, this.shapeLibraryArchive, this, categoryPath, this.categoryConfigRepository, this.shapeConfigRepository);

                // Saving the config creates the category on disk; categories are only discovered
                // through their CategoryConfig.xml.
                categoryArchive.SaveCategoryConfig(categoryConfig);

                return categoryArchive;
            }
        }

        /// <summary>
        /// Returns the shapes of this category.
        /// </summary>
        /// <returns>An enumeration of shape archive that are within this category.</returns>
        public IList<IShapeArchive> GetShapes()
        {
            List<IShapeArchive> shapeArchives = new List<IShapeArchive>();

            lock (this.CompressUtils.Root)
            {
                string path = this.ShapesDirectory;

                string[] shapeConfigFilePaths = this.CompressUtils.DirectoryFilePaths(path + this.CompressUtils.PathSeparator + "*" + this.CompressUtils.PathSeparator + "ShapeConfig.xml");

                foreach (string shapeConfigFilePath in shapeConfigFilePaths)
                {
                    // Removes the leading directory and separator and the trailing separator plus
                    // the 15 characters of "ShapeConfig.xml", e.g. "Shapes/Circle/ShapeConfig.xml"
                    // (29) gives Substring(7, 29-1-15-6-1 = 6) = "Circle". This assumes a
                    // one-character separator.
                    string shapeArchivePath = shapeConfigFilePath.Substring(path.Length + 1, shapeConfigFilePath.Length - 1 - 15 - path.Length - 1);

                    ShapeArchive shapeArchive = new ShapeArchive(this.CompressUtils, this, shapeArchivePath, this.shapeConfigRepository);

                    shapeArchives.Add(shapeArchive);
                }
            }

            return shapeArchives;
        }

        /// <summary>
        /// Adds a shape to this category.
        /// </summary>
        /// <param name="name">The name of the shape to add.</param>
        /// <returns>An instance of the <see cref="IShapeArchive"/> interface.</returns>
        public IShapeArchive AddShape(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new System.ArgumentException("The name must not be null or empty.", "name");
            }

            Config.ShapeConfig shapeConfig = new Config.ShapeConfig() { Name = name };

            lock (this.CompressUtils.Root)
            {
                // The directory name is made unique among existing shapes, so it can differ from
                // the display name.
                string shapePath = ArchiveUtilities.GetValidCategoryAndShapeName(this.CompressUtils, name, this.ShapesDirectory, null);
                ShapeArchive shapeArchive = new ShapeArchive(this.CompressUtils, this, shapePath, this.shapeConfigRepository);

                shapeArchive.SaveShapeConfig(shapeConfig);

                return shapeArchive;
            }
        }

        /// <summary>
        /// Copies this category into the specified shape library archive.
        /// </summary>
        /// <param name="shapeLibraryArchive">The shape library archive.</param>
        /// <returns>An instance of the <see cref="ICategoryArchive"/> interface. </returns>
        public ICategoryArchive CopyTo(IShapeLibraryArchive shapeLibraryArchive)
        {
            // The argument is the destination; only the concrete ShapeLibraryArchive type is
            // accepted, and any other type throws.
            ShapeLibraryArchive sourceShapeLibraryArchive = shapeLibraryArchive as ShapeLibraryArchive;

            if (sourceShapeLibraryArchive != null)
            {
                lock (this.CompressUtils.Root)
                {
                    Config.ICategoryConfig categoryConfig = this.LoadCategoryConfig();

                    // AddCategory must return a CategoryArchive, or the cast throws; the new
                    // category is created empty first.
                    CategoryArchive copiedCategoryArchive = (CategoryArchive)shapeLibraryArchive.AddCategory(categoryConfig.Name, categoryConfig.CreatorId);
                    
                    // Copies this category's files, including its config, over the new category's
                    // directory, which may live in different utilities.
                    this.CompressUtils.CopyTo(this.Directory, copiedCategoryArchive.Directory, copiedCategoryArchive.CompressUtils);

                    return copiedCategoryArchive;
                }
            }
            else
            {
                throw new System.ArgumentException("Cannot copy this category.");
            }
        }

        /// <summary>
        /// Copies this category into the specified category archive.
        /// </summary>
        /// <param name="categoryArchive">The category archive to copy to.</param>
        /// <returns>An instance of the <see cref="ICategoryArchive"/> interface. </returns>
        public ICategoryArchive CopyTo(ICategoryArchive categoryArchive)
        {
            CategoryArchive destinationCommunityShapeLibraryArchive = categoryArchive as CategoryArchive;

            if (destinationCommunityShapeLibraryArchive != null)
            {
                ICompressUtilities destinationCompressUtilities = destinationCommunityShapeLibraryArchive.CompressUtils;

                lock (this.CompressUtils.Root)
                {
                    Config.ICategoryConfig categoryConfig = this.LoadCategoryConfig();

                    // The name is made unique within the destination's sub-categories before
                    // copying.
                    string copiedCategoryPath = ArchiveUtilities.GetValidCategoryAndShapeName(destinationCompressUtilities, categoryConfig.Name, categoryArchive.SubCategoriesDirectory, null);

                    this.CompressUtils.CopyTo(this.Directory, categoryArchive.SubCategoriesDirectory + this.CompressUtils.PathSeparator + copiedCategoryPath, destinationCompressUtilities);

                    // No config save is needed because the copied directory already holds this
                    // category's CategoryConfig.xml.
                    CategoryArchive copiedCategoryArchive = new CategoryArchive(destinationCompressUtilities, destinationCommunityShapeLibraryArchive.shapeLibraryArchive, categoryArchive, copiedCategoryPath, this.categoryConfigRepository, this.shapeConfigRepository);

                    return copiedCategoryArchive;
                }
            }
            else
            {
                throw new System.ArgumentException("Cannot copy this category.");
            }
        }

        /// <summary>
        /// Clears the category's online configuration in preparation for publishing the corresponding
        /// community category.
        /// </summary>
        public void ClearOnlineConfig()
        {
            // The nested saves take the same lock again, which the Monitor lock allows from the
            // same thread.
            lock (this.CompressUtils.Root)
            {
                // The categories icon is stored on the website separately.
                this.SaveCategoryIcon(null);

                // The categories screenshot is stored on the website separately.
                this.SaveCategoryScreenshot(null);

                Config.ICategoryConfig categoryConfig = this.LoadCategoryConfig();

                categoryConfig.Author = string.Empty;
                categoryConfig.AuthorWebsite = string.Empty;
                categoryConfig.License = string.Empty;
                categoryConfig.LicenseLink = string.Empty;
                categoryConfig.Description = string.Empty;
                categoryConfig.Tags = string.Empty;
                categoryConfig.IsPaid = false;
                categoryConfig.Cost = 0;
                categoryConfig.IconHash = null;
                categoryConfig.ScreenshotHash = null;
                categoryConfig.IsPublic = false;

                // Invalidate any previously read shape/category count.
                categoryConfig.ShapeCount = -1;

                this.SaveCategoryConfig(categoryConfig);
            }
        }
        //----------------------------------------------------------------------
        #endregion

        #region Internal methods
        //----------------------------------------------------------------------
        internal static IList<ICategoryArchive> GetSubCategories(ICompressUtilities compressUtils, string subCategoryArchiveDirectory, IShapeLibraryArchive shapeLibraryArchive, ICategoryArchive categoryArchive, Config.IConfigRepository<Config.ICategoryConfig> categoryConfigRepository, Config.IConfigRepository<Config.IShapeConfig> shapeConfigRepository)
        {
            // Returns an empty list when no matching config files exist.
            List<ICategoryArchive> subCategoryArchives = new List<ICategoryArchive>();

            lock (compressUtils.Root)
            {
                string path = subCategoryArchiveDirectory;

                string[] categoryFilePaths = compressUtils.DirectoryFilePaths(path + compressUtils.PathSeparator + "*" + compressUtils.PathSeparator + "CategoryConfig.xml");

                foreach (string subCategoryConfigFilePath in categoryFilePaths)
                {
                    // We have to deduce if the config file we just found belongs to a
                    // sub, or a sub-sub etc category. If the path between the Categories folder and the
                    // config file contains a path separator then we need to ignore it because it is a sub-sub
                    string name = subCategoryConfigFilePath.Substring(path.Length + 1, subCategoryConfigFilePath.Length - path.Length - 1 - 1 - 18);

                    // Validate that it was not a greater depth
                    if (name.IndexOf(compressUtils.PathSeparator) == -1)
                    {
                        string categoryPath;

                        // This is a top level category if categoryArchive is null
                        if (categoryArchive != null)
                        {
                            // We need to substring +1 to remove the path separator
                            categoryPath = subCategoryConfigFilePath.Substring(path.Length + 1, subCategoryConfigFilePath.Length - 1 - 18 - path.Length - 1);
                        }
                        else
                        {
                            // A top-level category keeps the full prefix, e.g. "Categories/Tools",
                            // because it has no parent to supply "Categories".
                            categoryPath = subCategoryConfigFilePath.Substring(0, subCategoryConfigFilePath.Length - 1 - 18);
                        }

                        CategoryArchive categoryArchiveDir = new CategoryArchive(compressUtils, shapeLibraryArchive, categoryArchive, categoryPath, categoryConfigRepository, shapeConfigRepository);

                        subCategoryArchives.Add(categoryArchiveDir);
                    }
                }
            }

            return subCategoryArchives;
        }
        //----------------------------------------------------------------------
        #endregion
        
        #region Private methods
        //----------------------------------------------------------------------

        /// <summary>
        /// Creates the single file archive for the top category.
        /// </summary>
        /// <param name="name">The name.</param>
        private void HandleSingleArchiveCreate(string name)
        {
            // Only single-file utilities can create the archive for a top category; every other
            // kind throws.
            SingleFileCompressUtilities singleFileCompressUtils = this.CompressUtils as SingleFileCompressUtilities;

            if (singleFileCompressUtils == null)
            {
                throw new System.InvalidOperationException("The parent category is invalid.");
            }

            ArchiveUtilities.CreateSingleFileCategoryArchive(singleFileCompressUtils, name);
        }

        /// <summary>
        /// Renames the category directory if the name requires a different unique directory name.
        /// </summary>
        /// <param name="name">The name.</param>
        private void HandleRenameTopCategory(string name)
        {
            // A top category has an empty path, and renaming it would have no parent directory to
            // work in.
            if (this.categoryPath == string.Empty)
            {
                throw new System.InvalidOperationException("The parent category path can only be changed on a child category.");
            }

            lock (this.CompressUtils.Root)
            {
                // For a child "Tools" this is empty and is replaced by the parent's sub-category
                // directory; for a top-level "Categories/Tools" it is "Categories".
                string path = System.IO.Path.GetDirectoryName(this.categoryPath);

                if (this.categoryArchive != null)
                {
                    path = ShapeChef.Common.Utilities.Utils.CombinePaths(categoryArchive.SubCategoriesDirectory, path, compressUtils.PathSeparator);
                }

                string fileName = System.IO.Path.GetFileName(this.categoryPath);
                // The current folder name is passed so the check can compare against it; when the
                // same name comes back, nothing is moved.
                string newName = ArchiveUtilities.GetValidCategoryAndShapeName(this.compressUtils, name, path, fileName);

                if (newName != fileName)
                {
                    // A unique category and folder
                    compressUtils.RenameDirectory(ShapeChef.Common.Utilities.Utils.CombinePaths(path, fileName, compressUtils.PathSeparator), ShapeChef.Common.Utilities.Utils.CombinePaths(path, newName, compressUtils.PathSeparator));

                    // The stored path must follow the rename, or Directory and the config save
                    // would still point at the old folder.
                    this.categoryPath = ShapeChef.Common.Utilities.Utils.CombinePaths(System.IO.Path.GetDirectoryName(this.categoryPath), newName, compressUtils.PathSeparator);
                }
            }
        }
        //----------------------------------------------------------------------
        #endregion
    }
}
