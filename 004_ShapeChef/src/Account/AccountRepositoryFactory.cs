/*
 * Builds an account repository wired to the web API. The base URL comes from settings, with a
 * fixed default when it is null or empty, and the caller's client id becomes the visitor id of
 * every web API client created.
 */
namespace Lantevex.QuataTor.Data.Account {
    public class AccountRepositoryFactory : IAccountRepositoryFactory {
        public IAccountRepository CreateAccountRepository(string clientId) {
            var webApiUrl = new Settings.SettingsRepository().GetWebApiUrl();
            var webApiUriBuilder = new EscapedUrlBuilder(string.IsNullOrEmpty(webApiUrl) ? "https://api.example/" : webApiUrl);
            var requestSenderFactory = new RequestSenderFactory();
            var restSerializer = new JsonStorage();
            var webApiClientFactory = new WebApiClientFactory(requestSenderFactory, restSerializer, clientId);
            var accountRepository = new AccountRepository(webApiUriBuilder, webApiClientFactory);
            return accountRepository;
        }
    }
}
