/*
 * Settings for one shape: id, name, sort key, tags, hashes of icon, preview and data, the data
 * format, an edit name and a position that may be null.
 */
using System.Drawing;


namespace Lantevex.QuataTor.Data.ShapeLibrary.Local.Config
{
    public interface IShapeConfig
    {
        #region Properties (10) 

  string Id { get; set; }
  string Name { get; set; }
  string SortKey { get; set; }
  string Tags { get; set; }
  PointF? Position { get; set; }
  string IconHash { get; set; }
  string PreviewHash { get; set; }
  string DataHash { get; set; }
  string DataFormat { get; set; }
  string EditShapeName { get; set; }

        #endregion Properties 
    }
}
