namespace Lantevex.QuataTor.Data.Account {
    public class AccountRepositoryFactory : IAccountRepositoryFactory {
        public IAccountRepository CreateAccountRepository(string clientId) {
            var webApiUriBuilder = new EscapedUrlBuilder("https://api.example/");
            var requestSenderFactory = new RequestSenderFactory();
            var restSerializer = new JsonStorage();
            var webApiClientFactory = new WebApiClientFactory(requestSenderFactory, restSerializer, clientId);
            var accountRepository = new AccountRepository(webApiUriBuilder, webApiClientFactory);
            return accountRepository;
        }
    }
}
