/*
 * Wires the online shape library repository together from concrete parts for a client id, building
 * new instances on every call.
 */
namespace Lantevex.QuataTor.Data.ShapeLibrary.Online
{
    public class ShapeLibraryRepositoryFactory : IShapeLibraryRepositoryFactory
    {
        #region IShapeLibraryRepositoryFactory Members

        public IShapeLibraryRepository CreateShapeLibraryRepository(string clientId)
        {
            var webApiUrl = new Settings.SettingsRepository().GetWebApiUrl();
            // When the settings give a null or empty URL, a built-in address from StringResolver
            // is used instead.
            var urlBuilder = new ShapeLibraryUrlBuilder(string.IsNullOrEmpty(webApiUrl) ? StringResolver.DecodeString(-1594005061) : webApiUrl);
            var requestSenderFactory = new RequestSenderFactory();
            var jsonStorage = new JsonStorage();
            // The client id reaches the repository only through the web API client factory.
            var webApiClientFactory = new WebApiClientFactory(requestSenderFactory, jsonStorage, clientId);
            return new ShapeLibraryRepository(urlBuilder, webApiClientFactory);
        }

        #endregion
    }
}
