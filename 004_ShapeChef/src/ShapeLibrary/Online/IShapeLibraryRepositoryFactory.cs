/*
 * Creates an online shape library repository for a client id.
 */
namespace Lantevex.QuataTor.Data.ShapeLibrary.Online
{
    public interface IShapeLibraryRepositoryFactory
    {
        #region Methods (1) 

  IShapeLibraryRepository CreateShapeLibraryRepository(string clientId);

        #endregion Methods 
    }
}
