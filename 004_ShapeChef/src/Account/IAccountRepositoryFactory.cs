/*
 * Creates an account repository for a given client id.
 */
namespace Lantevex.QuataTor.Data.Account
{
    public interface IAccountRepositoryFactory
    {
        #region Methods (1) 

  IAccountRepository CreateAccountRepository(string clientId);

        #endregion Methods 
    }
}
