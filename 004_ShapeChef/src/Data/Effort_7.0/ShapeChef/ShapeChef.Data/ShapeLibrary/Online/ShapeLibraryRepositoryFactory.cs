namespace Lantevex.QuataTor.Data.ShapeLibrary.Online
{
    public class ShapeLibraryRepositoryFactory : IShapeLibraryRepositoryFactory
    {
        #region IShapeLibraryRepositoryFactory Members

        public IShapeLibraryRepository CreateShapeLibraryRepository(string clientId)
        {
            var urlBuilder = new ShapeLibraryUrlBuilder(StringResolver.DecodeString(-1594005061));
            var requestSenderFactory = new RequestSenderFactory();
            var jsonStorage = new JsonStorage();
            var webApiClientFactory = new WebApiClientFactory(requestSenderFactory, jsonStorage, clientId);
            return new ShapeLibraryRepository(urlBuilder, webApiClientFactory);
        }

        #endregion
    }
}
