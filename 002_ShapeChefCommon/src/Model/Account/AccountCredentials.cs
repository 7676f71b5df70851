using System;
using System.Text;

namespace Lantevex.QuataTor.Common.Model.Account
{
    /// <summary>
    /// Represents account credentials information.
    /// </summary>
    public class AccountCredentials
    {
        /// <summary>
        /// Holds the username.
        /// </summary>
        private string _username;

        /// <summary>
        /// Holds the password.
        /// </summary>
        private string _password;

        /// <summary>
        /// Synchronization.
        /// </summary>
        private readonly object _syncObj = new object();

        /// <summary>
        /// Fired when username or password changes.
        /// </summary>
        private EventHandler _changed;

        /// <summary>
        /// Initializes a new instance of the <see cref="AccountCredentials"/> class.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        public AccountCredentials(string username, string password)
        {
            _username = username;
            _password = password;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AccountCredentials"/> class.
        /// </summary>
        public AccountCredentials()
            : this(string.Empty, string.Empty)
        {
        }

        #region Events

        /// <summary>
        /// Fired when username or password changes.
        /// </summary>
        public event EventHandler Changed
        {
            add
            {
                EventHandler eh2;
                EventHandler eh1 = _changed;
                do
                {
                    eh2 = eh1;
                    EventHandler eh3 = (EventHandler)System.Delegate.Combine(eh2, value);
                    eh1 = System.Threading.Interlocked.CompareExchange(ref _changed, eh3, eh2);
                }
                while ((object)eh1 != (object)eh2);
            }
            remove
            {
                EventHandler eh2;
                EventHandler eh1 = _changed;
                do
                {
                    eh2 = eh1;
                    EventHandler eh3 = (EventHandler)System.Delegate.Remove(eh2, value);
                    eh1 = System.Threading.Interlocked.CompareExchange(ref _changed, eh3, eh2);
                }
                while ((object)eh1 != (object)eh2);
            }
        }

        #endregion

        /// <summary>
        /// Gets a value indicating whether this instance is empty.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is empty; otherwise, <c>false</c>.
        /// </value>
        public bool IsEmpty
        {
            get
            {
                lock (_syncObj)
                {
                    return string.IsNullOrEmpty(_username)
                        && string.IsNullOrEmpty(_password);
                }
            }
        }

        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        /// <value>
        /// The username.
        /// </value>
        public string Username
        {
            get
            {
                lock (_syncObj)
                {
                    return _username;
                }
            }
            set
            {
                lock (_syncObj)
                {
                    if (value == _username)
                    {
                        return;
                    }
                    _username = value;
                }
                OnChanged();
            }
        }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
        public string Password
        {
            get
            {
                lock (_syncObj)
                {
                    return _password;
                }
            }
            set
            {
                lock (_syncObj)
                {
                    if (value == _password)
                    {
                        return;
                    }
                    _password = value;
                }
                OnChanged();
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            var result = new StringBuilder();

            result.AppendFormat("Username: {0}", Username);
            result.AppendLine();
            result.Append("Password: ********");
            
            return result.ToString();
        }

        /// <summary>
        /// Sets the username and password in one operation.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        public void Set(string username, string password)
        {
            lock (_syncObj)
            {
                if (username == _username && password == _password)
                {
                    return;
                }
                _username = username;
                _password = password;
            }
            OnChanged();
        }

        /// <summary>
        /// Fires the <see cref="Changed"/> event.
        /// </summary>
        protected void OnChanged()
        {
            var handler = _changed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
