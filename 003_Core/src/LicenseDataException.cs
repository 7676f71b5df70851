/*
 * A LicensingException subtype carrying only the three standard exception constructors.
 */
using System;

internal class LicenseDataException : LicensingException
{
    public LicenseDataException() { }
    public LicenseDataException(String message) : base(message) { }
    public LicenseDataException(String message, Exception innerException) : base(message, innerException) { }
}
