/*
 * Fields shared by the subcategory entities: name and sort key, plus ShapeIconSize, ShowShapeNames
 * and TrialShapesPerCategory, which are nullable so each may be left null.
 */
using Lantevex.QuataTor.Common.Model.ShapeLibrary;


namespace Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.SubCategory
{
    public abstract class SubCategoryEntityBase
    {
        #region Constructors (1) 

  protected SubCategoryEntityBase()
        {
        }

        #endregion Constructors 

        #region Properties (5) 

  public string Name { get; set; }
  public string SortKey { get; set; }
  public ShapeIconSize? ShapeIconSize { get; set; }
  public bool? ShowShapeNames { get; set; }
  public int? TrialShapesPerCategory { get; set; }

        #endregion Properties 
    }
}
