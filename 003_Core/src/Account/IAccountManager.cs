/*
 * Declares the account contract: read-only credentials, account creation and checking returned as
 * requests, and an observable list of shape libraries whose refresh reports progress, completion
 * and errors through events and can be aborted.
 */
using System;
using Lantevex.QuataTor.Common.Utilities.Collections.Observable;
using Lantevex.QuataTor.Common.Model.Account;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Requests;

namespace Lantevex.QuataTor.Core.Account {

    public interface IAccountManager {
        event EventHandler<ProgressEventArgs> ShapeLibrariesUpdateProgress;
        event EventHandler ShapeLibrariesUpdated;
        event EventHandler<ItemEventArgs<System.Exception>> ShapeLibraryUpdateError;

        AccountCredentials Credentials { get; }
        IObservableList<ShapeLibraryItem> ShapeLibraries { get; }
        IRequest<string> CreateAccount(string emailAddress, string name, string password);
        /// <summary>
        /// The password defaults to null, so callers may check an account by email address alone.
        /// </summary>
        IRequest<AccountCheckResult> CheckAccount(string emailAddress, string password = null);
        void UpdateShapeLibraries(bool forceUpdate = false);
        void AbortShapeLibrariesUpdate();
    }
}
