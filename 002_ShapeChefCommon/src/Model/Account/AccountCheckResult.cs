namespace Lantevex.QuataTor.Common.Model.Account
{
    /// <summary>
    /// Account check result object.
    /// </summary>
    public class AccountCheckResult
    {
        /// <summary>
        /// Indicates whether an account exists with the specified username.
        /// </summary>
        private bool _exists;

        /// <summary>
        /// Indicates whether, for an existing account, the password was valid.
        /// </summary>
        private bool _passwordMatch;

        /// <summary>
        /// Default constructor for <see cref="AccountCheckResult"/> class.
        /// </summary>
        public AccountCheckResult()
        {
        }

        /// <summary>
        /// Indicates whether an account exists with the specified username.
        /// </summary>
        public bool Exists
        {
            // Both flags start false, so a fresh instance reads as no account found.
            get { return _exists; }
            set { _exists = value; }
        }

        /// <summary>
        /// Indicates whether, for an existing account, the password was valid.
        /// </summary>
        public bool PasswordMatch
        {
            get { return _passwordMatch; }
            // PasswordMatch only carries meaning when Exists is true. The two setters are
            // independent, and nothing here ties the flags together.
            set { _passwordMatch = value; }
        }
    }
}
