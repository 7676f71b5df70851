/*
 * Contract for a category kept as an archive, with its own directory and subdirectories for
 * subcategories and shapes. A category loads and saves its config, icon and screenshot, lists or
 * adds subcategories and shapes, and can be copied into a library or another category, exported to
 * a file, deleted, or opened and closed, with optional progress reports on close and copy.
 */
using System.Collections.Generic;
using System.IO;

using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Data.ShapeLibrary.Local.Config;


namespace Lantevex.QuataTor.Data.ShapeLibrary.Local
{
    public interface ICategoryArchive
    {
        #region Properties (4) 

  string ArchiveFileName { get; }
  string Directory { get; }
  string SubCategoriesDirectory { get; }
  string ShapesDirectory { get; }

        #endregion Properties 

        #region Methods (17) 

  void Open();
  void Close(ProgressDelegate onProgress = null);
  void Delete();
  void Export(string fileName);
  ICategoryConfig LoadCategoryConfig();
  void SaveCategoryConfig(ICategoryConfig categoryConfig);
  Stream LoadCategoryIcon();
  void SaveCategoryIcon(Stream categoryIconFileStream);
  Stream LoadCategoryScreenshot();
  void SaveCategoryScreenshot(Stream categoryScreenshotFileStream);
  IList<ICategoryArchive> GetSubCategories();
  ICategoryArchive AddSubCategory(string name);
  IList<IShapeArchive> GetShapes();
  IShapeArchive AddShape(string name);
  ICategoryArchive CopyTo(IShapeLibraryArchive shapeLibraryArchive, ProgressDelegate onProgress = null);
  ICategoryArchive CopyTo(ICategoryArchive categoryArchive, ProgressDelegate onProgress = null);
  void ClearOnlineConfig(bool clearSortKey = false);

        #endregion Methods 
    }
}
