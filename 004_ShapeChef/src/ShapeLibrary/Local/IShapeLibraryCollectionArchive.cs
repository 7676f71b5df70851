/*
 * Holds shape library archives: lists them and adds one by name, with or without a given id.
 */
using System.Collections.Generic;


namespace Lantevex.QuataTor.Data.ShapeLibrary.Local
{
    public interface IShapeLibraryCollectionArchive
    {
        #region Methods (3) 

  IShapeLibraryArchive AddShapeLibrary(string name);
  IShapeLibraryArchive AddShapeLibrary(string name, string id);
  IList<IShapeLibraryArchive> GetShapeLibraries();

        #endregion Methods 
    }
}
