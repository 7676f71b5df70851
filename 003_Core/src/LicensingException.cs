/*
 * Base exception for licensing errors, adding nothing beyond the three standard Exception
 * constructors.
 */
using System;

internal class LicensingException : Exception
{
    public LicensingException() { }
    public LicensingException(String message) : base(message) { }
    public LicensingException(String message, Exception innerException) : base(message, innerException) { }
}
