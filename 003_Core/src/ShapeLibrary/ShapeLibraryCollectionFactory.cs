/*
 * Builds local, online and download shape library collections that share one clipboard and one set
 * of category and shape image caches, all created once in the constructor against the given
 * synchronization context. Each create call makes its own archive under the base directory, and
 * the online and download calls also build a repository from the stored client id. The download
 * collection differs from the online one by its subdirectory, by a true flag passed to both its
 * archive and the collection, and by empty credentials in place of the stored ones.
 */
using System.Threading;
using Lantevex.QuataTor.Common.Model.Account;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Local;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Online;
using Lantevex.QuataTor.Core.Properties;
using Lantevex.QuataTor.Data.ShapeLibrary.Local;
using Lantevex.QuataTor.Data.ShapeLibrary.Online;

namespace Lantevex.QuataTor.Core.ShapeLibrary {

    /// <summary>Factory for shape library collections.</summary>
    public class ShapeLibraryCollectionFactory {

        #region Member variables.
        /// <summary>
        /// Trial limits passed unchanged to every collection this factory creates.
        /// </summary>
        private int _trialShapesTotal;
        private int _trialShapesPerCategory;
        /// <summary>
        /// These caches are built once per factory, so every collection it creates reads and fills
        /// the same cached images.
        /// </summary>
        private ICategoryImageCaches _categoryImageCaches;
        private IShapeImageCaches _shapeImageCaches;
        /// <summary>
        /// Given only to the online collection; the download collection receives a new empty
        /// credentials object.
        /// </summary>
        private AccountCredentials _accountCredentials;
        private IShapeLibraryClipboard _clipboard;
        /// <summary>
        /// Used for repository creation in the online and download methods; the local method takes
        /// its own client id argument instead.
        /// </summary>
        private string _clientId;
        private bool _savePreviewImages;
        private bool _saveDataFiles;
        #endregion

        #region Constructors and destructors.
        public ShapeLibraryCollectionFactory(
                SynchronizationContext synchronizationContext,
                int trialShapesTotal,
                int trialShapesPerCategory,
                AccountCredentials accountCredentials,
                string clientId,
                bool savePreviewImages,
                bool saveDataFiles) {
            _clipboard = new ShapeClipboard();
            _clientId = string.Empty;
            _trialShapesTotal = trialShapesTotal;
            _trialShapesPerCategory = trialShapesPerCategory;
            // Both caches receive the synchronization context, which is the only use of that
            // constructor argument.
            _categoryImageCaches = new ImageCacheManager(synchronizationContext);
            _shapeImageCaches = new ShapeResourceCache(synchronizationContext);
            _accountCredentials = accountCredentials;
            _clientId = clientId;
            _savePreviewImages = savePreviewImages;
            _saveDataFiles = saveDataFiles;
        }
        #endregion

        #region Member functions.
        /// <summary>
        /// Passes the clientId argument and the import and backup directories straight through; the
        /// stored client id is not used here.
        /// </summary>
        public ILocalShapeLibraryCollection CreateLocalShapeLibraryCollection(string baseDirectory,
                string clientId,
                string importDirectory,
                string importBackupDirectory) {
            return new LocalShapeLibraryCollection(
                new ShapeLibraryCollectionArchive(
                    baseDirectory,
                    Strings.Default.ShapesSubdirectory,
                    false,
                    Strings.Default.LocalArchiveName),
                _trialShapesTotal,
                _trialShapesPerCategory,
                _categoryImageCaches,
                _shapeImageCaches,
                _clipboard,
                clientId,
                importDirectory,
                importBackupDirectory);
        }

        public IOnlineShapeLibraryCollection CreateOnlineShapeLibraryCollection(string baseDirectory) {
            // Online shapes get their own subdirectory, and the third archive argument is false
            // here but true for the download collection.
            ShapeLibraryCollectionArchive archive = new ShapeLibraryCollectionArchive(baseDirectory, Strings.Default.OnlineShapesSubdirectory, false, Strings.Default.Downloads);
            // A new repository factory is created on every call and asked for a repository for the
            // stored client id.
            IShapeLibraryRepository repository = new ShapeLibraryRepositoryFactory().CreateShapeLibraryRepository(_clientId);
            return new OnlineShapeLibraryCollection(
                archive,
                repository,
                _categoryImageCaches,
                _shapeImageCaches,
                _clipboard,
                false,
                _accountCredentials,
                _savePreviewImages,
                _saveDataFiles,
                _trialShapesTotal,
                _trialShapesPerCategory);
        }

        public IOnlineShapeLibraryCollection CreateDownloadShapeLibraryCollection(string baseDirectory) {
            // Same archive name as the online collection, but a separate downloads subdirectory
            // and a true third argument.
            ShapeLibraryCollectionArchive archive = new ShapeLibraryCollectionArchive(baseDirectory, Strings.Default.DownloadsSubdirectory, true, Strings.Default.Downloads);
            IShapeLibraryRepository repository = new ShapeLibraryRepositoryFactory().CreateShapeLibraryRepository(_clientId);
            // Passes true where the online collection passes false, and fresh empty credentials
            // instead of the stored ones.
            return new OnlineShapeLibraryCollection(
                archive,
                repository,
                _categoryImageCaches,
                _shapeImageCaches,
                _clipboard,
                true,
                new AccountCredentials(),
                _savePreviewImages,
                _saveDataFiles,
                _trialShapesTotal,
                _trialShapesPerCategory);
        }
        #endregion
    }
}
