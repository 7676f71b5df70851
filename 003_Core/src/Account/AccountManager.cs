/*
 * Keeps the account's credentials and a live list of its shape libraries. Credentials are loaded
 * lazily from the repository the first time they are needed. Any later change to them is written
 * back and marks the library list as stale. UpdateShapeLibraries fetches the libraries
 * asynchronously through the repository, throttles repeat calls and allows one fetch at a time. It
 * then merges the result into the existing observable list in place, so subscribers see item-level
 * changes. One lock object guards the update flags and the lazy load, the list's own SyncRoot
 * guards the merge, and three events report progress, completion and failure.
 */
namespace Lantevex.QuataTor.Core.Account
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    using Lantevex.QuataTor.Common.Model.Account;
    using Lantevex.QuataTor.Common.Utilities;
    using Lantevex.QuataTor.Common.Utilities.Collections;
    using Lantevex.QuataTor.Common.Utilities.Collections.Observable;
    using Lantevex.QuataTor.Common.Utilities.Requests;
    using Lantevex.QuataTor.Data.Account;

    using AccountCredentials = Lantevex.QuataTor.Common.Model.Account.AccountCredentials;

    ///<summary>
    /// Provides access to the accounts.
    ///</summary>
    public class AccountManager : IAccountManager
    {
        /// <summary>
        /// Guards credentialsChanged, isUpdating and the one-time credentials load; the list itself
        /// is locked separately through its SyncRoot.
        /// </summary>
        readonly object locker = new object();

        IAccountRepository accountRepository;
        AccountCredentials accountCredentials;

        /// <summary>
        /// Set by the credentials Changed handler so the next update skips the 30 second throttle;
        /// cleared only in the success callback.
        /// </summary>
        bool credentialsChanged;
        /// <summary>
        /// True while a fetch is in flight; it is the single-update claim taken in
        /// UpdateShapeLibraries and released by either completion callback.
        /// </summary>
        bool isUpdating;
        IObservableList<ShapeLibraryItem> shapeLibraries = new SynchronizedObservableList<ShapeLibraryItem>();
        IRequest<IEnumerable<ShapeLibraryItem>> shapeLibrariesUpdateRequest;
        /// <summary>
        /// Time of the last successful merge; starting at MinValue means the first call always
        /// passes the throttle.
        /// </summary>
        DateTime shapeLibrariesUpdateTime = DateTime.MinValue;

        public event EventHandler<ProgressEventArgs> ShapeLibrariesUpdateProgress;
        public event EventHandler ShapeLibrariesUpdated;
        public event EventHandler<ItemEventArgs<Exception>> ShapeLibraryUpdateError;

        ///<summary>
        /// Initializes new instance of the <see cref="AccountManager"></see> class.
        ///</summary>
        ///<param name="clientId">Identifies requesting client.</param>
        public AccountManager(string clientId) : this(new AccountRepositoryFactory().CreateAccountRepository(clientId)) {}

        ///<summary>
        /// Initializes new instance of the <see cref="AccountManager"></see> class.
        ///</summary>
        ///<param name="accountRepository">Account repository instance.</param>
        internal AccountManager(IAccountRepository accountRepository)
        {
            if (accountRepository == null)
            {
                throw new ArgumentNullException("accountRepository");
            }
            this.accountRepository = accountRepository;
        }

        #region Properties

        public AccountCredentials Credentials
        {
            get
            {
                // Loading here also subscribes the Changed handler, so edits made through the
                // returned object are persisted and flag the libraries for refresh.
                EnsureCredentialsLoaded();
                return accountCredentials;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Attempts to create an online account. Returns a request that completes with either the new password if the account was created,
        /// or an already registered status.
        /// </summary>
        ///<param name="emailAddress">Email address for the new account.</param>
        ///<param name="name">Name for the new account.</param>
        ///<param name="password">Password for the new account.</param>
        /// <returns></returns>
        public IRequest<string> CreateAccount(string emailAddress, string name, string password)
        {
            // Credentials are not loaded here; the repository request is only wrapped so it
            // reports progress like the other requests.
            return new RequestWithProgressManager<string>(accountRepository.AddAccount(emailAddress, name, password));
        }

        /// <summary>
        /// Attempts to check the status of an online account with the specified emailAdress and password. Returns a request
        /// that completes with either the name of the account for a successful account check, or an already registered status.
        /// </summary>
        ///<param name="emailAddress">Email used to login on the account.</param>
        ///<param name="password">Password to be used.</param>
        /// <returns></returns>
        public IRequest<AccountCheckResult> CheckAccount(string emailAddress, string password = null)
        {
            // Loads the credentials and hooks their Changed handler before the check, although the
            // check itself uses only the email and password passed in.
            EnsureCredentialsLoaded();
            return new RequestWithProgressManager<AccountCheckResult>(accountRepository.CheckAccount(emailAddress, password));
        }

        public IObservableList<ShapeLibraryItem> ShapeLibraries
        {
            get { return shapeLibraries; }
        }

        ///<summary>
        /// Starts or abort the process of updating shape libraries if one is already did not start yet.
        /// When explicitly requested forces update of libraries.
        ///</summary>
        ///<param name="forceUpdate"></param>
        public void UpdateShapeLibraries(bool forceUpdate = false)
        {
            EnsureCredentialsLoaded();

            // With no username or password there is nothing to fetch, so the list is emptied
            // instead of keeping libraries from earlier credentials.
            if (string.IsNullOrEmpty(accountCredentials.Username) || string.IsNullOrEmpty(accountCredentials.Password))
            {
                shapeLibraries.Clear();
                return;
            }
            
            if (!forceUpdate)
            {
                lock (locker)
                {
                    if (!credentialsChanged)
                    {
                        // Example: last success at t=0 s and a call at t=20 s gives 20, below 30,
                        // so the call returns without fetching; at t=31 s it proceeds.
                        if (DateTime.UtcNow.Subtract(shapeLibrariesUpdateTime).TotalSeconds < 30)
                        {
                            return;
                        }
                    }
                }
            }
            
            // Claims the single update slot. A normal call gives up if a fetch is already running,
            // while a forced call polls every millisecond until that fetch clears isUpdating and
            // then starts its own.
            while (true)
            {
                lock (locker)
                {
                    if (!isUpdating)
                    {
                        isUpdating = true;
                        break;
                    }
                    else
                    {
                        if (!forceUpdate)
                        {
                            return;
                        }
                    }
                }
                Thread.Sleep(1);
            }
            
            EnsureCredentialsLoaded();

            // The field is replaced on every update so AbortShapeLibrariesUpdate targets the
            // latest request, and the progress handler is attached to each new request.
            shapeLibrariesUpdateRequest = new RequestWithProgressManager<IEnumerable<ShapeLibraryItem>>(accountRepository.GetShapeLibraries(accountCredentials));

            shapeLibrariesUpdateRequest.Progress += OnShapeLibrariesUpdateProgress;

            shapeLibrariesUpdateRequest.ExecuteAsync(libraries =>
                {
                    try
                    {
                        // Holding SyncRoot keeps other users of the synchronized list from seeing
                        // it half-merged.
                        lock (shapeLibraries.SyncRoot)
                        {
                            // Synchronize names of existing entries, remove removed one and insert new.
                            var deltas = CollectionDiffer.FindDifference(
                                shapeLibraries,
                                libraries.ToList(),
                                new ShapeLibraryItemComparer());

                            var index = 0;
                            // The walk expects the deltas to be ordered along the list. None
                            // advances index, Deleted does not because the next item slides into
                            // that slot, and Inserted advances past the new item. Example: current
                            // [A,B,C] and fetched [A,C,D] give None A (index 1), Deleted B (list
                            // [A,C]), None C (index 2), Inserted D (list [A,C,D]).
                            foreach (var delta in deltas)
                            {
                                if (delta.ModificationType == ModificationType.None)
                                {
                                    // Items match by Id alone, so a renamed library keeps its
                                    // existing object and only its Name is refreshed.
                                    delta.BaselineItem.Name = delta.RevisionItem.Name;
                                    index++;
                                }
                                else if (delta.ModificationType == ModificationType.Deleted)
                                {
                                    shapeLibraries.RemoveAt(index);
                                }
                                else if (delta.ModificationType == ModificationType.Inserted)
                                {
                                    shapeLibraries.Insert(index++, delta.RevisionItem);
                                }
                            }
                        }

                        OnShapeLibrariesUpdated();

                        // Stamped only after a successful merge and the Updated event, so a failed
                        // fetch does not start the 30 second quiet period.
                        shapeLibrariesUpdateTime = DateTime.UtcNow;
                    }
                    finally
                    {
                        // Runs even if the merge or an Updated subscriber throws, so this callback
                        // cannot leave the slot claimed; it also clears the pending credentials
                        // change.
                        lock (locker)
                        {
                            isUpdating = false;
                            credentialsChanged = false;
                        }
                    }
                },
                (ex) =>
                    {
                        // Only isUpdating is released here; credentialsChanged stays set, so a
                        // pending credentials change still skips the throttle on the next call.
                        lock (locker)
                        {
                            isUpdating = false;
                        }
                        OnShapeLibraryUpdateError(ex);
                    });
        }

        ///<summary>
        /// Aborts already running shape libraries update task.
        ///</summary>
        public void AbortShapeLibrariesUpdate()
        {
            lock (locker)
            {
                // Nothing to abort unless a fetch has claimed the slot and a request exists.
                if (isUpdating && shapeLibrariesUpdateRequest != null)
                {
                    shapeLibrariesUpdateRequest.Abort(true);
                }
            }
        }
        #endregion
        
        #region Protected methods

        protected void OnShapeLibrariesUpdateProgress(double progress)
        {
            if (ShapeLibrariesUpdateProgress != null)
            {
                ShapeLibrariesUpdateProgress(this, new ProgressEventArgs(progress));
            }
        }

        protected void OnShapeLibrariesUpdated()
        {
            if (ShapeLibrariesUpdated != null)
            {
                ShapeLibrariesUpdated(this, EventArgs.Empty);
            }
        }

        protected void OnShapeLibraryUpdateError(Exception ex)
        {
            if (ShapeLibraryUpdateError != null)
            {
                ShapeLibraryUpdateError(this, new ItemEventArgs<Exception>(ex));
            }
        }

        #endregion

        #region Private methods

        private void EnsureCredentialsLoaded()
        {
            lock (locker)
            {
                // Only the first call loads; afterwards accountCredentials is non-null and the
                // Changed subscription is not repeated.
                if (accountCredentials == null)
                {
                    accountCredentials = accountRepository.GetAccountCredentials();

                    accountCredentials.Changed += (s, e) =>
                        {
                            // Each change is written back to the repository before the list is
                            // marked stale.
                            accountRepository.SetAccountCredentials(accountCredentials);

                            lock (locker)
                            {
                                // Force update of a shape libraries.
                                credentialsChanged = true;
                            }
                        };
                }
            }
        }

        private void OnShapeLibrariesUpdateProgress(object sender, ProgressEventArgs e)
        {
            lock (locker)
            {
                // Progress that arrives while no update is marked in flight, such as from a
                // request that already finished, is dropped; the event is raised outside the lock
                // so subscribers do not hold locker.
                if (!isUpdating)
                {
                    return;
                }
            }

            OnShapeLibrariesUpdateProgress(e.Progress);
        }
        
        #endregion

        private sealed class ShapeLibraryItemComparer : EqualityComparer<ShapeLibraryItem>
        {
            public override bool Equals(ShapeLibraryItem x, ShapeLibraryItem y)
            {
                // Equality by Id only, so the differ treats a library whose name changed as the
                // same item.
                return x.Id == y.Id;
            }

            public override int GetHashCode(ShapeLibraryItem obj)
            {
                return obj.Id.GetHashCode();
            }
        }
    }
}
