using System;
using System.Collections.Generic;
using System.Linq;
using Lantevex.ShapeChef.Common.Model.Account;
using Lantevex.ShapeChef.Common.Utilities.Requests;
using Lantevex.ShapeChef.Data.Account;
using Lantevex.ShapeChef.Common.Utilities.Collections.Observable;
using Lantevex.ShapeChef.Common.Utilities;
using Lantevex.ShapeChef.Common.Utilities.Collections;
using Lantevex.ShapeChef.Common.Utilities.Logging;

namespace Lantevex.ShapeChef.Core.Account
{
	/// <summary>
	/// Manages the application account lifecycle.
	/// </summary>
	public class AccountManager : IAccountManager
	{
		private IAccountRepository _accountRepository;
		private AccountCredentials _accountCredentials;
		/// <summary>
		/// Synchronized list; UpdateShapeLibrariesSetResult locks its SyncRoot while merging, so
		/// readers holding that lock see a consistent list.
		/// </summary>
		private IObservableList<ShapeLibraryItem> _shapeLibraries = new SynchronizedObservableList<ShapeLibraryItem>();

		/// <summary>
		/// Set whenever the credentials change, so the next non-forced update skips the 30-second
		/// throttle.
		/// </summary>
		private bool _checkForShapeLibraryUpdate;
		private bool _isUpdatingShapeLibraries;
		private IRequest<IEnumerable<ShapeLibraryItem>> _shapeLibrariesUpdateRequest;
		private readonly object _syncRoot = new object();

		/// <summary>
		/// MinValue means the first non-forced update is never throttled.
		/// </summary>
		private DateTime _lastShapeLibraryUpdateTime = DateTime.MinValue;

		/// <summary>
		/// Occurs when the shape library update has progressed.
		/// </summary>
		public event EventHandler<ProgressEventArgs> ShapeLibrariesUpdateProgress;

		/// <summary>
		/// Occurs when the shape library update completes.
		/// </summary>
		public event EventHandler ShapeLibrariesUpdated;

		/// <summary>
		/// Occurs when an error is encountered when retrieving the shape library list.
		/// </summary>
		public event EventHandler<ItemEventArgs<Exception>> ShapeLibraryUpdateError;

		/// <summary>
		/// Initializes a new instance of the <see cref="AccountManager"/> class for the specified client identifier.
		/// </summary>
		/// <param name="clientId">The client identifier.</param>
		public AccountManager(string clientId)
			: this(new AccountRepositoryFactory().CreateAccountRepository(clientId))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AccountManager"/> class with the specified dependencies.
		/// </summary>
		/// <param name="applicationAccountRepository">The application account repository.</param>
		/// <exception cref="System.ArgumentNullException">Thrown when a required parameter is null.</exception>
		internal AccountManager(IAccountRepository applicationAccountRepository)
		{
			if(applicationAccountRepository == null)
				throw new ArgumentNullException(nameof(applicationAccountRepository));

			_accountRepository = applicationAccountRepository;
		}

		/// <summary>
		/// Gets the application account credentials.
		/// </summary>
		public AccountCredentials Credentials
		{
			get
			{
				// Credentials are loaded lazily on first use, and the Changed handler is hooked at
				// the same time.
				ValidateAccountCredentials();
				return _accountCredentials;
			}
		}

		/// <summary>
		/// Sends a request to create a new user account.
		/// </summary>
		/// <param name="emailAddress">The email address of the new account.</param>
		/// <param name="name">The name of the new account.</param>
		/// <param name="password">The password of the new account.</param>
		public IRequest<string> CreateAccount(string emailAddress, string name, string password)
		{
			return new RequestWithProgressManager<string>(_accountRepository.AddAccount(emailAddress, name, password));
		}

		/// <summary>
		/// Sends a request to check the user account. Does not require the user to be logged in.
		/// </summary>
		/// <param name="emailAddress">The account email address to check.</param>
		/// <param name="password">The account password to check. Use empty string or null to check only the email address.</param>
		public IRequest<AccountCheckResult> CheckAccount(string emailAddress, string password = null)
		{
			ValidateAccountCredentials();
			return new RequestWithProgressManager<AccountCheckResult>(_accountRepository.CheckAccount(emailAddress, password));
		}

		/// <summary>
		/// Gets the user shape libraries.
		/// </summary>
		public IObservableList<ShapeLibraryItem> ShapeLibraries
		{
			get { return _shapeLibraries; }
		}

		/// <summary>
		/// Updates the shape library items.
		/// </summary>
		/// <param name="forceUpdate">if set to <c>true</c> force update is needed.</param>
		public void UpdateShapeLibraries(bool forceUpdate = false)
		{
			ValidateAccountCredentials();

			// Without a username or password no request is sent and the list is emptied instead;
			// the busy and stale flags are left as they are.
			if(string.IsNullOrEmpty(_accountCredentials.Username) ||
				string.IsNullOrEmpty(_accountCredentials.Password))
			{
				_shapeLibraries.Clear();
				return;
			}

			// Throttle: a non-forced call made, say, 20 seconds after the last successful update
			// returns at once, unless the credentials changed since then.
			if(!forceUpdate)
			{
				lock(_syncRoot)
				{
					if(!_checkForShapeLibraryUpdate &&
						DateTime.UtcNow.Subtract(_lastShapeLibraryUpdateTime).TotalSeconds < 30)
					{
						return;
					}
				}
			}

			// Only one update runs at a time. A non-forced caller gives up if one is running; a
			// forced caller polls every 1 ms until the running update clears the flag in its
			// result or error callback.
			while(true)
			{
				lock(_syncRoot)
				{
					if(!_isUpdatingShapeLibraries)
					{
						_isUpdatingShapeLibraries = true;
						break;
					}
					else if(!forceUpdate)
						return;
				}
				System.Threading.Thread.Sleep(1);
			}

			ValidateAccountCredentials();

			// Kept in a field so AbortShapeLibrariesUpdate can reach the running request.
			_shapeLibrariesUpdateRequest = new RequestWithProgressManager<IEnumerable<ShapeLibraryItem>>(_accountRepository.GetShapeLibraries(_accountCredentials));
			_shapeLibrariesUpdateRequest.Progress += UpdateShapeLibrariesRequest_OnProgress;
			// On error the busy flag is cleared in finally, so a throwing error handler cannot
			// block later updates. The stale flag and the last update time stay as they were, so
			// the next call retries.
			_shapeLibrariesUpdateRequest.ExecuteAsync(UpdateShapeLibrariesSetResult, ex =>
			{
				Logger.Error(ae.ov(1665212001), ex);
				try
				{
					OnShapeLibraryUpdateError(ex);
				}
				finally
				{
					lock(_syncRoot)
						_isUpdatingShapeLibraries = false;
				}
			});
		}

		/// <summary>
		/// Aborts the shape library remote update process.
		/// </summary>
		public void AbortShapeLibrariesUpdate()
		{
			lock(_syncRoot)
			{
				// Abort only signals the request; the busy flag is cleared by the result or error
				// callback, not here.
				if(_isUpdatingShapeLibraries &&
					_shapeLibrariesUpdateRequest != null)
				{
					_shapeLibrariesUpdateRequest.Abort();
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="AccountManager.ShapeLibrariesUpdateProgress"/> event.
		/// </summary>
		/// <param name="progress">The process progress percentage in the range [0-1].</param>
		protected void OnShapeLibrariesUpdateProgress(double progress)
		{
			// Copy to a local so an unsubscribe between the null check and the call cannot cause a
			// null invocation.
			var handler = ShapeLibrariesUpdateProgress;

			if(handler != null)
				handler(this, new ProgressEventArgs(progress));
		}

		/// <summary>
		/// Raises the <see cref="AccountManager.ShapeLibrariesUpdated"/> event.
		/// </summary>
		protected void OnShapeLibrariesUpdated()
		{
			var handler = ShapeLibrariesUpdated;

			if(handler != null)
				handler(this, EventArgs.Empty);
		}

		/// <summary>
		/// Raises the <see cref="AccountManager.ShapeLibraryUpdateError"/> event.
		/// </summary>
		/// <param name="ex">The exception that caused the event to occur.</param>
		protected void OnShapeLibraryUpdateError(Exception ex)
		{
			var handler = ShapeLibraryUpdateError;

			if(handler != null)
				handler(this, new ItemEventArgs<Exception>(ex));
		}

		/// <summary>
		/// Loads the account credentials from the data store when the account credentials are not loaded.
		/// </summary>
		private void ValidateAccountCredentials()
		{
			lock(_syncRoot)
			{
				if(_accountCredentials == null)
				{
					_accountCredentials = _accountRepository.GetAccountCredentials();
					// Subscribed once, only when the credentials are first loaded.
					_accountCredentials.Changed += Credentials_OnChanged;
				}
			}
		}

		private void Credentials_OnChanged(object sender, EventArgs e)
		{
			// Every change is persisted first, then the libraries are marked stale.
			_accountRepository.SetAccountCredentials(_accountCredentials);

			lock(_syncRoot)
				_checkForShapeLibraryUpdate = true;
		}

		private void UpdateShapeLibrariesRequest_OnProgress(object sender, ProgressEventArgs e)
		{
			OnShapeLibrariesUpdateProgress(e.Progress);
		}

		private void UpdateShapeLibrariesSetResult(IEnumerable<ShapeLibraryItem> shapeLibraries)
		{
			try
			{
				lock(_shapeLibraries.SyncRoot)
				{
					// Items are matched by Id, so a library whose name changed is updated in place
					// and keeps its object identity for observers.
					var result = CollectionDiffer.FindDifference(_shapeLibraries, shapeLibraries.ToList(), new ShapeLibraryItemIdComparer());

					// The index tracks the position in the live list as it is edited. Update and
					// Add advance it; Remove does not, because the next item shifts into that
					// slot. Example: [A, B] against [B, C] gives remove A at 0, update B and move
					// to 1, then insert C at 1, leaving [B, C].
					int index = 0;

					foreach(var item in result)
					{
						if(item.ModificationType == ModificationType.Update)
						{
							// Only the name is taken from the server copy.
							item.BaselineItem.Name = item.RevisionItem.Name;
							index++;
							continue;
						}
						else if(item.ModificationType == ModificationType.Remove)
							_shapeLibraries.RemoveAt(index);
						else if(item.ModificationType == ModificationType.Add)
							_shapeLibraries.Insert(index++, item.RevisionItem);
					}
				}
				// Raised outside the list lock. The timestamp is set only after the handlers
				// return, so a throwing handler leaves the throttle unarmed; the flags are still
				// cleared below.
				OnShapeLibrariesUpdated();
				_lastShapeLibraryUpdateTime = DateTime.UtcNow;
			}
			finally
			{
				lock(_syncRoot)
				{
					_isUpdatingShapeLibraries = false;
					_checkForShapeLibraryUpdate = false;
				}
			}
		}

		/// <summary>
		/// Compares shape library items by their identifier.
		/// </summary>
		private sealed class ShapeLibraryItemIdComparer : EqualityComparer<ShapeLibraryItem>
		{
			/// <summary>
			/// Two items with the same Id count as the same library, whatever their names.
			/// </summary>
			public override bool Equals(ShapeLibraryItem x, ShapeLibraryItem y)
			{
				return x.Id == y.Id;
			}

			public override int GetHashCode(ShapeLibraryItem obj)
			{
				return obj.Id.GetHashCode();
			}
		}
	}
}
