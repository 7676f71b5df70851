/*
 * A subcategory entity with an Id and two string-keyed dictionaries, one of child
 * SubCategoryEntity objects and one of shapes, so subcategories can nest inside one another.
 */
using System.Collections.Generic;

using Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.Shape;


namespace Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.SubCategory
{
    public class SubCategoryEntity : SubCategoryEntityBase
    {
        #region Constructors (1) 

  public SubCategoryEntity()
        {
        }

        #endregion Constructors 

        #region Properties (3) 

  public string Id { get; set; }
  public IDictionary<string, SubCategoryEntity> Categories { get; set; }
  public IDictionary<string, ShapeEntity> Shapes { get; set; }

        #endregion Properties 
    }
}
