/*
 * Settings for a shape library; Revision and AccessRights are nullable, so either may be left
 * unset.
 */
using Lantevex.QuataTor.Common.Model.ShapeLibrary;


namespace Lantevex.QuataTor.Data.ShapeLibrary.Local.Config
{
    public interface IShapeLibraryConfig
    {
        #region Properties (6) 

  string Id { get; set; }
  int? Revision { get; set; }
  string Name { get; set; }
  string SortKey { get; set; }
  bool IsPublic { get; set; }
  ShapeLibraryAccessRights? AccessRights { get; set; }

        #endregion Properties 
    }
}
