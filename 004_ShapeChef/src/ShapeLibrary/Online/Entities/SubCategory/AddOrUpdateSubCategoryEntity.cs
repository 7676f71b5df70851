/*
 * Subcategory data passed to AddSubCategory and UpdateSubCategory; the constructor clears Name and
 * SortKey and leaves the nullable options unset.
 */
namespace Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.SubCategory
{
    public class AddOrUpdateSubCategoryEntity : SubCategoryEntityBase
    {
        #region Constructors (1) 

  public AddOrUpdateSubCategoryEntity()
        {
            Name = null;
            SortKey = null;
        }

        #endregion Constructors 
    }
}
