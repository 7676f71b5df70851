/*
 * Exception for DRM failures. The public constructors set the message to "DRM error." and can
 * carry an inner exception; subclasses can set their own message through the protected
 * constructor.
 */
namespace Lantevex.QuataTor.Data.Common.Archive {
    using System;

    /// <summary>
    /// Base exception for DRM errors.
    /// </summary>
    public class FasooDrmException : Exception {
        public FasooDrmException()
            : this(null) {
        }

        public FasooDrmException(Exception innerException)
            : this("DRM error.", innerException) {
        }

        protected FasooDrmException(String message, Exception innerException)
            : base(message, innerException) {
        }
    }
}
