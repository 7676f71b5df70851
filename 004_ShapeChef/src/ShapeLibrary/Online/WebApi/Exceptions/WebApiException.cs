using System;

namespace Lantevex.QuataTor.Data.ShapeLibrary.Online.WebApi.Exceptions
{
    /// <summary>
    /// The base class for the exceptions that are thrown by the web API.
    /// </summary>
    public class WebApiException : Exception
    {
        /// <summary>
        /// Internal, so code outside can create this exception with a message but not with an inner
        /// exception.
        /// </summary>
        internal WebApiException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebApiException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">A message that describes the error.</param>
        public WebApiException(string message)
            : base(message)
        {
        }
    }
}
