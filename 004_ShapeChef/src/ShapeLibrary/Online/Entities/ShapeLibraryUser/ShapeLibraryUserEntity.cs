/*
 * Holds a shape library user's Id string; the constructor sets nothing.
 */
namespace Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.ShapeLibraryUser
{
    public class ShapeLibraryUserEntity
    {
        #region Constructors (1) 

  public ShapeLibraryUserEntity()
        {
        }

        #endregion Constructors 

        #region Properties (1) 

  public string Id { get; set; }

        #endregion Properties 
    }
}
