/*
 * Contract for a shape library archive: it adds categories for a client id, lists them, loads and
 * saves its config, can be deleted, and exposes an ArchiveFileNameChanged event. IsSingleFile
 * tells whether the library is held in one file.
 */
using System;
using System.Collections.Generic;

using Lantevex.QuataTor.Data.ShapeLibrary.Local.Config;


namespace Lantevex.QuataTor.Data.ShapeLibrary.Local
{
    public interface IShapeLibraryArchive
    {
        #region Events (1) 

  event EventHandler ArchiveFileNameChanged;

        #endregion Events 

        #region Properties (2) 

  string ArchiveFileName { get; }
  bool IsSingleFile { get; }

        #endregion Properties 

        #region Methods (5) 

  ICategoryArchive AddCategory(string name, string clientId);
  IList<ICategoryArchive> GetCategories();
  void Delete();
  IShapeLibraryConfig LoadShapeLibraryConfig();
  void SaveShapeLibraryConfig(IShapeLibraryConfig shapeLibraryConfig);

        #endregion Methods 
    }
}
