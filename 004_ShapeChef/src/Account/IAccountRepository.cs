/*
 * Account contract: credentials are read and stored directly, while adding an account, checking
 * one and listing shape libraries each return an IRequest rather than a direct result.
 */
using System.Collections.Generic;

using Lantevex.QuataTor.Common.Model.Account;
using Lantevex.QuataTor.Common.Utilities.Requests;


namespace Lantevex.QuataTor.Data.Account
{
    public interface IAccountRepository
    {
        #region Methods (5) 

  AccountCredentials GetAccountCredentials();
  void SetAccountCredentials(AccountCredentials accountCredentials);
  IRequest<string> AddAccount(string emailAddress, string name, string password);
  /// <summary>
  /// The password defaults to null, so a check may pass only an email address.
  /// </summary>
  IRequest<AccountCheckResult> CheckAccount(string emailAddress, string password = null);
  IRequest<IEnumerable<ShapeLibraryItem>> GetShapeLibraries(AccountCredentials accountCredentials);

        #endregion Methods 
    }
}
