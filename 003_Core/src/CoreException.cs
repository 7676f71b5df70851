/*
 * Sealed ModelException subtype with the three usual constructors, each forwarding its arguments
 * to the base.
 */
using System;

internal sealed class CoreException : ModelException
{
    public CoreException()
    {
    }

    public CoreException(string message) : base(message)
    {
    }

    public CoreException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
