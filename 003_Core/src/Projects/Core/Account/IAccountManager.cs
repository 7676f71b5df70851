using System;
using Lantevex.ShapeChef.Common.Model.Account;
using Lantevex.ShapeChef.Common.Utilities.Collections.Observable;
using Lantevex.ShapeChef.Common.Utilities.Requests;
using Lantevex.ShapeChef.Common.Utilities;

namespace Lantevex.ShapeChef.Core.Account
{
	/// <summary>
	/// An Application Account Manager.
	/// </summary>
	public interface IAccountManager
	{
		/// <summary>
		/// Gets the application account credentials.
		/// </summary>
		AccountCredentials Credentials { get; }

		/// <summary>
		/// Gets the user shape libraries.
		/// </summary>
		IObservableList<ShapeLibraryItem> ShapeLibraries { get; }

		/// <summary>
		/// Sends a request to create a new user account.
		/// </summary>
		/// <param name="emailAddress">The email address of the new account.</param>
		/// <param name="name">The name of the new account.</param>
		/// <param name="password">The password of the new account.</param>
		IRequest<string> CreateAccount(string emailAddress, string name, string password);

		/// <summary>
		/// Sends a request to check the user account. Does not require the user to be logged in.
		/// </summary>
		/// <param name="emailAddress">The account email address to check.</param>
		/// <param name="password">The account password to check. Use empty string or null to check only the email address.</param>
		IRequest<AccountCheckResult> CheckAccount(string emailAddress, string password = null);

		/// <summary>
		/// Updates the shape library items.
		/// </summary>
		/// <param name="forceUpdate">if set to <c>true</c> force update is needed.</param>
		void UpdateShapeLibraries(bool forceUpdate = false);

		/// <summary>
		/// Aborts the shape library remote update process.
		/// </summary>
		void AbortShapeLibrariesUpdate();

		/// <summary>
		/// Occurs when the shape library update has progressed.
		/// </summary>
		event EventHandler<ProgressEventArgs> ShapeLibrariesUpdateProgress;

		/// <summary>
		/// Occurs when the shape library update completes.
		/// </summary>
		event EventHandler ShapeLibrariesUpdated;

		/// <summary>
		/// Occurs when an error is encountered when retrieving the shape library list.
		/// </summary>
		event EventHandler<ItemEventArgs<Exception>> ShapeLibraryUpdateError;
	}
}
