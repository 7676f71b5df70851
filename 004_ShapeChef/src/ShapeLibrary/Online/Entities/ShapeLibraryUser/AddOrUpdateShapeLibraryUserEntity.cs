/*
 * Request data naming a user by name and email address with access rights as a string, all three
 * null after construction, and passed to AddShapeLibraryUser.
 */
namespace Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.ShapeLibraryUser
{
    public class AddOrUpdateShapeLibraryUserEntity
    {
        #region Constructors (1) 

  public AddOrUpdateShapeLibraryUserEntity()
        {
            Name = null;
            EmailAddress = null;
            AccessRights = null;
        }

        #endregion Constructors 

        #region Properties (3) 

  public string Name { get; set; }
  public string EmailAddress { get; set; }
  public string AccessRights { get; set; }

        #endregion Properties 
    }
}
