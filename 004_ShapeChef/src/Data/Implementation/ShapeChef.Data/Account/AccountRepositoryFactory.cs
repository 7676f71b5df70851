using Lantevex.ShapeChef.Common.Web;

namespace Lantevex.ShapeChef.Data.Account
{
    /// <summary>
    /// A factory that produces instances of the <see cref="IAccountRepository"/> interface.
    /// </summary>
    public class AccountRepositoryFactory : IAccountRepositoryFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AccountRepositoryFactory"/> class.
        /// </summary>
        public AccountRepositoryFactory()
        {
        }

        /// <summary>
        /// Returns an instance of the <see cref="IAccountRepository"/> interface.
        /// </summary>
        /// <param name="clientId">ID of the client instance of ShapeChef.</param>
        /// <returns>A <see cref="IAccountRepository"/> instance.</returns>
        public IAccountRepository CreateAccountRepository(string clientId)
        {
            // Every call builds a new proxy, web client and repository, so nothing is shared
            // between repositories; only the account web client receives the client id.
            IWebProxy proxy = new WebProxy("https://accounts.example/");
            IWebClientWrapper webClientWrapper = new WebClientWrapper();
            IWebExceptionUtilities webExceptionUtilities = new WebExceptionUtilities();
            IAccountWebClient accountWebClient = new AccountWebClient(webClientWrapper, webExceptionUtilities, clientId);

            return new AccountRepository(proxy, accountWebClient);
        }
    }
}
