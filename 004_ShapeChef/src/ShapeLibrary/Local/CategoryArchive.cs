using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Data.ShapeLibrary.Local.Config;
using System.Xml.Serialization;

namespace Lantevex.QuataTor.Data.ShapeLibrary.Local
{
  /// <summary>
  /// Represents a category in a shape library archive.
  /// </summary>
  public partial class CategoryArchive : ICategoryArchive
  {
    #region Private Fields

    private IShapeLibraryArchive shapeLibraryArchive;
    private ICategoryArchive parentCategoryArchive;
    private string id = string.Empty;

    //*****************
    // Repository stuff
    IConfigRepository<ICategoryConfig> categoryConfigRepository;
    IConfigRepository<IShapeConfig> shapeConfigRepository;

    // Store a reference to the owning repository
    private IFileSystem zipRepository;

    #endregion Private Fields

    #region Constructors

    internal CategoryArchive(IFileSystem repository, IShapeLibraryArchive shapeLibraryArchive,
      ICategoryArchive parentCategoryArchive, string id, IConfigRepository<ICategoryConfig> categoryConfigRepository,
      IConfigRepository<IShapeConfig> shapeConfigRepository)
    {
      if (repository == null)
        throw new ArgumentNullException("repository");
      if (id == null)
        throw new ArgumentNullException("id");
      if (categoryConfigRepository == null)
        throw new ArgumentNullException("categoryConfigRepository");
      if (shapeConfigRepository == null)
        throw new ArgumentNullException("shapeConfigRepository");

      SetZipRepository(repository);
      this.shapeLibraryArchive = shapeLibraryArchive;
      this.parentCategoryArchive = parentCategoryArchive;
      this.id = id;
      this.categoryConfigRepository = categoryConfigRepository;
      this.shapeConfigRepository = shapeConfigRepository;

      // Subscribe to shape library archive (if existing and not a single file) for archive name changed.
      if ((shapeLibraryArchive != null) && (parentCategoryArchive == null) && (!shapeLibraryArchive.IsSingleFile))
        shapeLibraryArchive.ArchiveFileNameChanged += new EventHandler(OnArchiveNameChanged);
    }

    #endregion Constructors

    #region Internal Methods

    /// <summary>
    /// Common method for getting categories in root directory and in sub-directories.
    /// </summary>
    /// 
    /// <param name="zipRepository">The zip repository to use.</param>
    /// <param name="directory">The directory to search within.</param>
    /// <param name="shapeLibraryArchive">
    /// The shape library archive that is the owner of the returned categories.
    /// </param>
    /// <param name="parentCategoryArchive">
    /// The parent archive category. Use <c>null</c> if the returned categories are in root directory.
    /// </param>
    /// <param name="categoryConfigRepository">The category configuration repository to use.</param>
    /// <param name="shapeConfigRepository">The shape configuration repository to use.</param>
    /// 
    /// <returns>The list of categories.</returns>
    /// 
    internal static IList<ICategoryArchive> LoadSubCategories(IFileSystem zipRepository,
      string directory, IShapeLibraryArchive shapeLibraryArchive, ICategoryArchive parentCategoryArchive,
      IConfigRepository<ICategoryConfig> categoryConfigRepository,
      IConfigRepository<IShapeConfig> shapeConfigRepository)
    {
      List<ICategoryArchive> categories = new List<ICategoryArchive>();

      lock (zipRepository.GetUserState())
      {
        var zipDirectoriesInDirectory = zipRepository.ListDirectories(
          directory.Replace(Utils.PATH_BACKSLASH, Utils.PATH_SLASH) + zipRepository.GetPathSeparator() +
          DIRECTORY_WILDCARD + zipRepository.GetPathSeparator() + DATA_CONFIG_FILENAME);

        // Create a category object for each category found in the archive.
        foreach (string zipDirectory in zipDirectoriesInDirectory)
        {
          string zipDirectoryRelativeName = zipDirectory.Substring(
            directory.Length + 1,
            (zipDirectory.Length - 1 - 12) - directory.Length - 1);

          if (zipDirectoryRelativeName.IndexOf(zipRepository.GetPathSeparator()) == -1)
          {
            // This directory has to be a category directory which only contains other categories.

            // Root sub category?
            string id = string.Empty;
            if (parentCategoryArchive != null)
              id = zipDirectory.Substring(
                directory.Length + 1,
                (zipDirectory.Length - 1 - 12) - directory.Length - 1);
            else
              id = zipDirectory.Substring(0, zipDirectory.Length - 1 - 12);

            CategoryArchive categoryArchive = new CategoryArchive(zipRepository, shapeLibraryArchive,
                parentCategoryArchive, id, categoryConfigRepository, shapeConfigRepository);
            categories.Add(categoryArchive);
          }
        }
      }

      return (categories);
    }

    #region Zip Repository

    internal IFileSystem GetArchive()
    {
      return (zipRepository);
    }

    private void SetZipRepository(IFileSystem repository)
    {
      this.zipRepository = repository;
    }

    #endregion  Zip Repository

    #endregion Internal Methods

    #region ICategoryArchive Members

    /// <summary>
    /// Gets the name of the archive file.
    /// </summary>
    /// 
    /// <remarks>
    /// If the library archive consists of multiple files that are contained in a directory, the file name
    /// of the category index file is returned.
    /// </remarks>
    /// 
    public string ArchiveFileName
    {
      get
      {
        var zipFileRepository = (zipRepository as ProtectedZipArchive);
        return ((zipFileRepository != null) ? zipFileRepository.GetArchiveFileName() : string.Empty);
      }
    }

    /// <summary>
    /// Gets the relative directory name of the category in the archive that contains its configuration file.
    /// </summary>
    /// 
    /// <remarks>
    /// The directory name is separated with forward slashes because it represents a directory in an archive, not
    /// in the file system itself.
    /// When the current category is a root category, the directory name is empty, because the configuration
    /// file is in the root directory of the archive.
    /// When the current category is a root sub category, the directory name only contains the category ID (which
    /// is the same as the relative directory), because the configuration file is in the category's root directory.
    /// But for any more deeper sub level of categories, the directory name is always a combination of the 
    /// shapes library's data categories directory path (by default <c>Data/{Categories}</c>), the
    /// intermediary categories and the category ID (which is the same as the relative directory path)
    /// where the intermediary categories between a sub category and the parent category in the path are
    /// the names of the parent categories encapsulated with curly brackets (<c>{}</c>). Example for a category
    /// on third level: <c>Data/{Categories}/{Parent Category}/{Second Level Category}/Third Level Category</c>.
    /// </remarks>
    /// 
    /// <exception cref="InvalidOperationException">
    /// Occurrs when there's an error regarding the relative directory names or their contents.
    /// </exception>
    /// 
    public string Directory
    {
      get
      {
        lock (zipRepository.GetUserState())
        {
          string dir = ((parentCategoryArchive != null) ?
              parentCategoryArchive.SubCategoriesDirectory + zipRepository.GetPathSeparator() : string.Empty);
          return (dir + id);
        }
      }
    }

    /// <summary>
    /// Gets the relative directory name in the archive for sub categories.
    /// </summary>
    public string SubCategoriesDirectory
    {
      get
      {
        string dir = Directory;
        return ((!string.IsNullOrEmpty(dir)) ? dir + zipRepository.GetPathSeparator() : string.Empty) + DATA_SUBCATEGORIES_DIRECTORY;
      }
    }

    /// <summary>
    /// Gets the relative directory name in the archive for sub shapes of this category.
    /// </summary>
    public string ShapesDirectory
    {
      get
      {
        string dir = Directory;
        return ((!string.IsNullOrEmpty(dir)) ? dir + zipRepository.GetPathSeparator() : string.Empty) + DATA_SHAPES_DIRECTORY;
      }
    }

    /// <summary>
    /// Creates a shape library category archive based on the given stream.
    /// </summary>
    /// 
    /// <param name="archiveStream">The stream used to create the shapes library archive. It has to be a valid zip stream.</param>
    /// <param name="archivePassword">The password used to decrypt the zip archive in the stream.</param>
    /// 
    /// <returns>The shapes library category archive.</returns>
    /// 
    /// <exception cref="InvalidOperationException">
    /// Occurrs when:
    /// <para>- <c>archiveStream</c> cannot be identified as zip stream.</para>
    /// <para>- The zip file isn't a valid shape library category archive.</para>
    /// <para>- The zip file has unsaved changes.</para>
    /// </exception>
    /// 
    public static ICategoryArchive CreateCategoryArchive(Stream archiveStream, string archivePassword)
    {
      var repository = new StreamZipArchive(archiveStream, archivePassword);

      var categoryConfigRepository = new CategoryConfigSerializer();
      var shapeConfigRepository = new ShapeConfigRepository();

      return (new CategoryArchive(repository, null, null, string.Empty, categoryConfigRepository, shapeConfigRepository));
    }

    /// <summary>
    /// Opens the category archive if required.
    /// </summary>
    public void Open()
    {
      zipRepository.Flush();
    }

    /// <summary>
    /// Closes the category archive if it contains unsaved changes.
    /// </summary>
    ///
    /// <param name="onProgress">The delegate that's invoked when the progress of closing the archive changes.</param>
    /// 
    public void Close(ProgressDelegate onProgress = null)
    {
      zipRepository.Close(onProgress);
    }

    /// <summary>
    /// Deletes the category from the shapes library archive.
    /// </summary>
    /// 
    /// <exception cref="InvalidOperationException">
    /// Occurrs when the category is a root category or the archive isn't a zip file.
    /// </exception>
    /// 
    public void Delete()
    {
      lock (zipRepository.GetUserState())
      {
        string dir = Directory;
        if (string.IsNullOrEmpty(dir))
        {
          var zipFileRepository = (zipRepository as IArchive);
          if (zipFileRepository != null)
            zipFileRepository.Delete();
          else
            throw new InvalidOperationException("Unable to delete category. Directory is empty and archive not a zip file.");
        }
        else
          zipRepository.DeleteDirectory(dir);
      }
    }

    /// <summary>
    /// Exports the complete category to a shape library category archive file.
    /// </summary>
    /// 
    /// <param name="fileName">The file name of the shape library category archive.</param>
    /// 
    /// <exception cref="InvalidOperationException">
    /// Occurrs when the category is a root category or isn't contained in a zip file.
    /// </exception>
    /// 
    public void Export(string fileName)
    {
      lock (zipRepository.GetUserState())
      {
        zipRepository.RenameFile(Directory, fileName);
      }
    }

    /// <summary>
    /// Loads the configuration of the category.
    /// </summary>
    /// 
    /// <returns>The category configuration.</returns>
    /// 
    public ICategoryConfig LoadCategoryConfig()
    {
      lock (zipRepository.GetUserState())
      {
        string cfgPath = Utils.CombinePaths(Directory, DATA_CONFIG_FILENAME, zipRepository.GetPathSeparator());
        using (Stream configStream = zipRepository.GetStream(cfgPath))
        {
          if (configStream == null)
            throw new FileNotFoundException(string.Format("Unable to load configuration for category. The configuration file \"{0}\" wasn't found", cfgPath));
          return (categoryConfigRepository.Load(configStream));
        }
      }
    }

    /// <summary>
    /// Saves the configuration of the category.
    /// </summary>
    /// 
    /// <param name="categoryConfig">The category configuration.</param>
    /// 
    public void SaveCategoryConfig(ICategoryConfig categoryConfig)
    {
      if (string.IsNullOrEmpty(categoryConfig.Name))
        throw new ArgumentException("Category name cannot be empty.");

      lock (zipRepository.GetUserState())
      {
        if (this.id == string.Empty)
          SetName(categoryConfig.Name);
        else
          Rename(categoryConfig.Name);

        using (MemoryStream cfgStream = new MemoryStream())
        {
          categoryConfigRepository.Save(categoryConfig, cfgStream);
          string cfgPath = Utils.CombinePaths(Directory, DATA_CONFIG_FILENAME, zipRepository.GetPathSeparator());

          // Saving the file here so we unlock it as quickly as possible
          zipRepository.WriteFile(cfgPath, cfgStream);
        }
      }
    }

    /// <summary>
    /// Loads from the library the icon of the category.
    /// </summary>
    /// 
    /// <returns>A stream of the category icon file.</returns>
    /// 
    public Stream LoadCategoryIcon()
    {
      lock (zipRepository.GetUserState())
      {
        string iconPath = Utils.CombinePaths(Directory, DATA_CATEGORY_ICON_FILENAME, zipRepository.GetPathSeparator());
        return (zipRepository.GetStream(iconPath));
      }
    }

    /// <summary>
    /// Saves the icon of the category to the library.
    /// </summary>
    /// 
    /// <param name="categoryIconFileStream">A stream of the category icon file.</param>
    /// 
    public void SaveCategoryIcon(Stream categoryIconFileStream)
    {
      lock (zipRepository.GetUserState())
      {
        string iconPath = Utils.CombinePaths(Directory, DATA_CATEGORY_ICON_FILENAME, zipRepository.GetPathSeparator());
        if (categoryIconFileStream != null)
          zipRepository.WriteFile(iconPath, categoryIconFileStream);
        else  // Delete icon
          zipRepository.DeleteFile(iconPath);
      }
    }

    /// <summary>
    /// Loads from the library the screenshot of the category.
    /// </summary>
    /// 
    /// <returns>A stream of the category screenshot file.</returns>
    /// 
    public Stream LoadCategoryScreenshot()
    {
      lock (zipRepository.GetUserState())
      {
        string screenshotPath = Utils.CombinePaths(Directory, DATA_CATEGORY_SCREENSHOT_FILENAME,
          zipRepository.GetPathSeparator());
        return (zipRepository.GetStream(screenshotPath));
      }
    }

    /// <summary>
    /// Saves the screenshot of the category to the library.
    /// </summary>
    /// 
    /// <param name="categoryScreenshotFileStream">A stream of the category screenshot file.</param>
    /// 
    public void SaveCategoryScreenshot(Stream categoryScreenshotFileStream)
    {
      lock (zipRepository.GetUserState())
      {
        string screenshotPath = Utils.CombinePaths(Directory, DATA_CATEGORY_SCREENSHOT_FILENAME,
          zipRepository.GetPathSeparator());
        if (categoryScreenshotFileStream != null)
          zipRepository.WriteFile(screenshotPath, categoryScreenshotFileStream);
        else  // Delete screenshot
          zipRepository.DeleteFile(screenshotPath);
      }
    }

    /// <summary>
    /// Gets the sub categories of the category.
    /// </summary>
    /// 
    /// <returns>The list of sub categories.</returns>
    /// 
    public IList<ICategoryArchive> GetSubCategories()
    {
      return(LoadSubCategories(zipRepository, SubCategoriesDirectory,
        shapeLibraryArchive, this, categoryConfigRepository, shapeConfigRepository));
    }

    /// <summary>
    /// Adds a new temporary category as sub category to the current category.
    /// </summary>
    /// <param name="name">The name of the new category.</param>
    /// 
    /// <returns>The newly added category.</returns>
    ///
    /// <exception cref="ArgumentException">Occurrs when name is an empty string.</exception>
    /// 
    public ICategoryArchive AddSubCategory(string name)
    {
      if (string.IsNullOrEmpty(name))
        throw new ArgumentException("name cannot be empty.", "name");

      // Create category config (has ID after saving)
      ICategoryConfig categoryConfig = new CategoryConfig(name);

      lock (zipRepository.GetUserState())
      {
        string subId = FileNameHelper.GenerateUniqueName(zipRepository, name,
          SubCategoriesDirectory, null);

        // Create sub category
        var subCategory = new CategoryArchive(zipRepository, shapeLibraryArchive, this, subId, categoryConfigRepository, shapeConfigRepository);
        subCategory.SaveCategoryConfig(categoryConfig);

        return (subCategory);
      }
    }

    /// <summary>
    /// Gets the shape archives of the category.
    /// </summary>
    /// 
    /// <returns>The shape archives.</returns>
    /// 
    public IList<IShapeArchive> GetShapes()
    {
      List<IShapeArchive> shapes = new List<IShapeArchive>();

      lock (zipRepository.GetUserState())
      {
        string shapesDirectory = ShapesDirectory;

        var shapeFiles =
          zipRepository.ListDirectories(shapesDirectory.Replace(Utils.PATH_BACKSLASH, Utils.PATH_SLASH) +
            zipRepository.GetPathSeparator() +
            DIRECTORY_WILDCARD + zipRepository.GetPathSeparator() + ZIP_CONFIG_EXTENSION);

        // Create a shape object for each shape found in the shapes directory of the archive.
        foreach (string shapeFile in shapeFiles)
        {
          string shapeId = shapeFile.Substring(
            shapesDirectory.Length + 1,
            (shapeFile.Length - 1 - 9) - shapesDirectory.Length - 1);

          ShapeArchive shapeArchive = new ShapeArchive(zipRepository, this,
            shapeId, shapeConfigRepository);
          shapes.Add(shapeArchive);
        }
      }

      return (shapes);
    }

    /// <summary>
    /// Adds a shape with the given name.
    /// </summary>
    /// 
    /// <param name="name">The name of the shape to create.</param>
    /// 
    /// <returns>The new shape added to the category.</returns>
    /// 
    public IShapeArchive AddShape(string name)
    {
      if (string.IsNullOrEmpty(name))
        throw new ArgumentException("name cannot be empty.", "name");

      // Create shape config (has ID after saving)
      ShapeConfig shapeConfig = new ShapeConfig() { Name = name };

      lock (zipRepository.GetUserState())
      {
        // Append ID to create the ID but make sure the resulting ID file doesn't exist
        string shapeId = FileNameHelper.GenerateUniqueName(zipRepository, name,
          ShapesDirectory, null);

        // Create shape
        var shape = new ShapeArchive(zipRepository, this, shapeId, shapeConfigRepository);
        shape.SaveShapeConfig(shapeConfig);

        return (shape);
      }
    }

    /// <summary>
    /// Copies the category to the given shape library archive.
    /// </summary>
    /// 
    /// <param name="shapeLibraryArchive">The shape library archive the category should be copied to.</param>
    /// <param name="onProgress">The delegate that's invoked when the progress of copying changes.</param>
    /// 
    /// <returns>The newly created category archive within the given shape library archive.</returns>
    ///
    public ICategoryArchive CopyTo(IShapeLibraryArchive shapeLibraryArchive, ProgressDelegate onProgress = null)
    {
      if (onProgress == null)
        onProgress = delegate(double percent) { };

      double start = onProgress.Invoke(0, double.NaN);

      if (shapeLibraryArchive is ShapeLibraryArchive)
      {
        lock (zipRepository.GetUserState())
        {
          ICategoryConfig categoryConfig = LoadCategoryConfig();

          // Copy files
          start = onProgress.Invoke(0, 0.01f);

          // Remove parent (= root in new shape library) and add as root cat again
          var newRootCat = (CategoryArchive)shapeLibraryArchive.AddCategory(categoryConfig.Name, categoryConfig.LastModifiedBy);

          start = onProgress.Invoke(0, 0.02f);

          // Copy over subcategories, shapes and images
          zipRepository.Extract(Directory, newRootCat.Directory, newRootCat.GetArchive(),
            (percent) => start = onProgress.Invoke(0.02f + (percent * 0.98f), start));   // 98% when all done

          start = onProgress.Invoke(1, start);

          return (newRootCat);
        }
      }
      else
        throw new ArgumentException("Only copy to ShapeLibraryArchive is supported currently.");
    }

    /// <summary>
    /// Copies the category to the given parent category as sub category.
    /// </summary>
    /// 
    /// <param name="categoryArchive">The category the category should be copied to as sub category.</param>
    /// <param name="onProgress">The delegate that's invoked when the progress of copying changes.</param>
    /// 
    /// <returns>The newly created sub category archive in the given category archive.</returns>
    ///
    public ICategoryArchive CopyTo(ICategoryArchive categoryArchive, ProgressDelegate onProgress = null)
    {
      if (onProgress == null)
        onProgress = delegate(double percent) { };

      double start = onProgress.Invoke(0, double.NaN);

      var ca = categoryArchive as CategoryArchive;

      if (ca != null)
      {
        lock (zipRepository.GetUserState())
        {
          var newZR = ca.GetArchive();

          ICategoryConfig categoryConfig = LoadCategoryConfig();

          start = onProgress.Invoke(0, 0.01f);

          // Make the category name unique within the sub categories directory of the target category
          string combinedDir = FileNameHelper.GenerateUniqueName(newZR, categoryConfig.Name, categoryArchive.SubCategoriesDirectory, null);

          zipRepository.Extract(Directory, categoryArchive.SubCategoriesDirectory + zipRepository.GetPathSeparator() + combinedDir,
            newZR, (percent) => start = onProgress.Invoke(0.01f + (percent * 0.98f), start));   // 99% when done

          var category = new CategoryArchive(newZR, ca.shapeLibraryArchive, categoryArchive, combinedDir, categoryConfigRepository, shapeConfigRepository);

          start = onProgress.Invoke(1, start);

          return (category);
        }
      }
      else
        throw new ArgumentException("Only copy to CategoryArchive is supported currently.");
    }

    /// <summary>
    /// Clears the category from online config so that it valid to upload as new category.
    /// </summary>
    /// 
    /// <param name="clearSortKey">
    /// If <c>true</c> the category's sort key is also reset.
    /// </param>
    /// 
    /// <remarks>
    /// This method is useable to export categories that are also available online but without keeping
    /// the specific online config which only allows to upload them as a new category then.
    /// </remarks>
    /// 
    public void ClearOnlineConfig(bool clearSortKey = false)
    {
      lock (zipRepository.GetUserState())
      {
        // Remove icon and screenshot
        SaveCategoryIcon(null);
        SaveCategoryScreenshot(null);

        // Clear online portal part of config
        ICategoryConfig categoryConfig = LoadCategoryConfig();
        categoryConfig.Slug = string.Empty;
        categoryConfig.Author = string.Empty;
        categoryConfig.AuthorWebsite = string.Empty;
        categoryConfig.License = string.Empty;
        categoryConfig.LicenseLink = string.Empty;
        categoryConfig.Description = string.Empty;
        categoryConfig.Tags = string.Empty;
        categoryConfig.IsPaid = false;
        categoryConfig.Cost = Decimal.Zero;
        categoryConfig.IconHash = null;
        categoryConfig.ScreenshotHash = null;
        categoryConfig.IsPublic = false;
        categoryConfig.IsFeatured = false;
        categoryConfig.IsExpanded = true;
        categoryConfig.ShapeCount = -1;

        if (clearSortKey)
          categoryConfig.SortKey = string.Empty;

        SaveCategoryConfig(categoryConfig);
      }
    }

    #endregion ICategoryArchive Members

    #region Private Methods


    /// <summary>
    /// Internal implementation of setting the name of a category that has no ID.
    /// </summary>
    private void SetName(string name)
    {
      var archive = (zipRepository as IArchive);
      if (archive == null)
        throw new InvalidOperationException("No shape library archive has been instantiated to call GetCategories.");

      FileNameHelper.EnsureUniqueFileName(archive, name);
    }

    /// <summary>
    /// Renames the category to a new name.
    /// </summary>
    /// 
    /// <param name="categoryName">The new name.</param>
    /// 
    private void Rename(string categoryName)
    {
      lock (zipRepository.GetUserState())
      {
        if (id == string.Empty)
          throw new InvalidOperationException("No category ID set.");

        // Get parent ID
        string path = System.IO.Path.GetDirectoryName(id);

        if (parentCategoryArchive != null)
          path = Utils.CombinePaths(parentCategoryArchive.SubCategoriesDirectory, path, zipRepository.GetPathSeparator());

        string oldId = System.IO.Path.GetFileName(id);

        string newId = FileNameHelper.GenerateUniqueName(zipRepository, categoryName, path, oldId);

        if (newId != oldId)
        {
          zipRepository.Extract(Utils.CombinePaths(path, oldId, zipRepository.GetPathSeparator()),
            Utils.CombinePaths(path, newId, zipRepository.GetPathSeparator()));
          id = Utils.CombinePaths(System.IO.Path.GetDirectoryName(id), newId, zipRepository.GetPathSeparator());
        }
      }
    }

    #region Event Handlers

    void OnArchiveNameChanged(object sender, EventArgs e)
    {
      var zipFileRepository = (zipRepository as ProtectedZipArchive);
      if (zipFileRepository != null)
        zipFileRepository.UpdateFilePath(Path.Combine(
          Path.GetDirectoryName(shapeLibraryArchive.ArchiveFileName),
          Path.GetFileName(zipFileRepository.GetArchiveFileName())));
    }

    #endregion Event Handlers

    #endregion Private Methods
  }
}
