/*
 * Contract for one shape kept in an archive: its data, icon and preview image are loaded and saved
 * as streams and its config as an IShapeConfig, and the shape can be deleted or copied into a
 * category archive.
 */
using System.IO;

using Lantevex.QuataTor.Data.ShapeLibrary.Local.Config;


namespace Lantevex.QuataTor.Data.ShapeLibrary.Local
{
    public interface IShapeArchive
    {
        #region Properties (2) 

  string ArchiveFileName { get; }
  string Directory { get; }

        #endregion Properties 

        #region Methods (10) 

  void Delete();
  Stream LoadShapeData();
  void SaveShapeData(Stream shapeData);
  IShapeConfig LoadShapeConfig();
  void SaveShapeConfig(IShapeConfig shapeConfig);
  Stream LoadShapeIcon();
  void SaveShapeIcon(Stream shapeIconFileStream);
  Stream LoadShapePreviewImage();
  void SaveShapePreviewImage(Stream shapePreviewImageFileStream);
  IShapeArchive CopyTo(ICategoryArchive categoryArchive);

        #endregion Methods 
    }
}
