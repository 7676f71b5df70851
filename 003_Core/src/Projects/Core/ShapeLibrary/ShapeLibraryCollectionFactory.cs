using System.Linq;
using Lantevex.ShapeChef.Common.Model.Account;
using Lantevex.ShapeChef.Common.Model.ShapeLibrary.Local;
using Lantevex.ShapeChef.Common.Model.ShapeLibrary.Online;
using Lantevex.ShapeChef.Common.Model.ShapeLibrary.Ribbon;
using Lantevex.ShapeChef.Data.ShapeLibrary.Local;
using Lantevex.ShapeChef.Data.ShapeLibrary.Online;

namespace Lantevex.ShapeChef.Core.ShapeLibrary
{
	/// <summary>
	/// Creates custom shape library collections.
	/// </summary>
	public class ShapeLibraryCollectionFactory
	{
		/// <summary>
		/// Used only by the online collection; the download collection gets its own empty
		/// credentials.
		/// </summary>
		private AccountCredentials _accountCredentials;
		private IRibbonCollectionFactory _ribbonCollectionFactory = new RibbonCollectionFactory();
		private IShapeFactory _shapeFactory = new ShapeFactory();
		private string _clientId = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="ShapeLibraryCollectionFactory"/> class with the specified dependencies.
		/// </summary>
		/// <param name="accountCredentials">
		/// The account credentials are required to retrieve the local shape library collection from the server.
		/// </param>
		/// <param name="clientId">The client identifier.</param>
		public ShapeLibraryCollectionFactory(AccountCredentials accountCredentials, string clientId)
		{
			_accountCredentials = accountCredentials;
			_clientId = clientId;
		}

		/// <summary>
		/// Creates a local shape library collection for the given base directory and creator identifier.
		/// </summary>
		/// <param name="baseDirectory">The base directory of the shape library.</param>
		/// <param name="creatorId">The creator identifier of the creator creating the shape library collection.</param>
		/// <param name="filesMustMatchCreatorId">
		/// Determines the search model to use.
		/// true for filtering on the 'creatorId'; otherwise the client identifier is used.
		/// </param>
		/// <returns>The created shape library collection.</returns>
		public ILocalShapeLibraryCollection CreateLocalShapeLibraryCollection(
			string baseDirectory, string creatorId, bool filesMustMatchCreatorId)
		{
			// The local collection uses neither the credentials nor the client id; matching is
			// driven only by creatorId and filesMustMatchCreatorId.
			var archive = new ShapeLibraryCollectionArchive(baseDirectory, ae.ov(1665208045), false, ae.ov(1665208030));
			return new LocalShapeLibraryCollection(archive, _shapeFactory, _ribbonCollectionFactory, creatorId, filesMustMatchCreatorId);
		}

		/// <summary>
		/// Creates an online shape library collection for the given base directory.
		/// </summary>
		/// <param name="baseDirectory">The base directory of the shape library.</param>
		/// <returns>The created shape library collection.</returns>
		public IOnlineShapeLibraryCollection CreateOnlineShapeLibraryCollection(string baseDirectory)
		{
			var archive = new ShapeLibraryCollectionArchive(baseDirectory, ae.ov(1665208015), false, ae.ov(1665207992));
			var shapeLibraryRepositoryFactory = new ShapeLibraryRepositoryFactory();
			// Each call builds a new repository for the stored client id.
			var shapeLibraryRepository = shapeLibraryRepositoryFactory.CreateShapeLibraryRepository(_clientId);

			// The false flag and the user's credentials set this collection apart from the
			// download collection.
			return new OnlineShapeLibraryCollection(archive, shapeLibraryRepository, _shapeFactory, _ribbonCollectionFactory, false, _accountCredentials);
		}

		/// <summary>
		/// Creates a download shape library collection for the given base directory.
		/// </summary>
		/// <param name="baseDirectory">The base directory of the shape library.</param>
		/// <returns>The created shape library collection.</returns>
		public IOnlineShapeLibraryCollection CreateDownloadShapeLibraryCollection(string baseDirectory)
		{
			// It differs from the online archive only in the name and the true flag; the last
			// argument is the same.
			var archive = new ShapeLibraryCollectionArchive(baseDirectory, ae.ov(1665208909), true, ae.ov(1665207992));
			var shapeLibraryRepositoryFactory = new ShapeLibraryRepositoryFactory();
			var shapeLibraryRepository = shapeLibraryRepositoryFactory.CreateShapeLibraryRepository(_clientId);

			// A new, empty credentials object is passed, so this collection never uses the user's
			// login.
			return new OnlineShapeLibraryCollection(archive, shapeLibraryRepository, _shapeFactory, _ribbonCollectionFactory, true, new AccountCredentials());
		}
	}
}
