/*
 * Settings kept for one category: identity and sort key, how shape icons and names are shown,
 * author and license details, paid status and cost, icon and screenshot hashes, public and
 * featured flags, trial shape count, expansion state and the number of shapes.
 */
namespace Lantevex.QuataTor.Data.ShapeLibrary.Local.Config
{
    public interface ICategoryConfig
    {
        #region Properties (22) 

  string Id { get; set; }
  string LastModifiedBy { get; set; }
  string Name { get; set; }
  int ShapeIconSize { get; set; }
  bool ShowShapeNames { get; set; }
  string SortKey { get; set; }
  string Slug { get; set; }
  string Author { get; set; }
  string AuthorWebsite { get; set; }
  string License { get; set; }
  string LicenseLink { get; set; }
  string Description { get; set; }
  string Tags { get; set; }
  bool IsPaid { get; set; }
  decimal Cost { get; set; }
  string IconHash { get; set; }
  string ScreenshotHash { get; set; }
  bool IsPublic { get; set; }
  bool IsFeatured { get; set; }
  int TrialShapesPerCategory { get; set; }
  bool IsExpanded { get; set; }
  int ShapeCount { get; set; }

        #endregion Properties 
    }
}
