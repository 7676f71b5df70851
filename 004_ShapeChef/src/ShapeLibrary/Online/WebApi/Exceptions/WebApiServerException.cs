namespace Lantevex.QuataTor.Data.ShapeLibrary.Online.WebApi.Exceptions
{
    /// <summary>
    /// An exception that is thrown when a server error has occurred.
    /// </summary>
    public class WebApiServerException : WebApiException
    {
        #region Constructors

        /// <summary>
        /// Internal, and built on the message-only base constructor, so no inner exception is kept.
        /// </summary>
        internal WebApiServerException(WebApiServerError error, string message)
            : base(message)
        {
            // Error is set only here; its setter and SetError are private, so nothing outside the
            // class can change it.
            SetError(error);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The error that was reported by the server.
        /// </summary>
        public WebApiServerError Error { get; private set; }

        #endregion

        #region Methods

        private void SetError(WebApiServerError error)
        {
            Error = error;
        }

        #endregion
    }
}
