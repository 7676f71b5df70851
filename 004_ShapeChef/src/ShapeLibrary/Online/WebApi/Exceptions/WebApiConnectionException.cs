using System;
using System.Net;

namespace Lantevex.QuataTor.Data.ShapeLibrary.Online.WebApi.Exceptions
{
    /// <summary>
    /// An exception that is thrown when a connection to the server cannot be established.
    /// </summary>
    public class WebApiConnectionException : WebApiException
    {
        #region Constructors

        /// <summary>
        /// Internal, so only this assembly can raise it; code outside can only catch it.
        /// </summary>
        internal WebApiConnectionException(WebExceptionStatus error, string message, Exception innerException)
            : base(message, innerException)
        {
            // Error is set only here; its setter and SetError are private, so nothing outside the
            // class can change it.
            SetError(error);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The error that was detected when trying to connect to the server.
        /// </summary>
        public WebExceptionStatus Error { get; private set; }

        #endregion

        #region Methods

        private void SetError(WebExceptionStatus error)
        {
            Error = error;
        }

        #endregion
    }
}
