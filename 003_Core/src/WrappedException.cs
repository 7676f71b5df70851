/*
 * Wraps an inner exception; constructors without a message supply a fixed default text.
 */
using System;

internal sealed class WrappedException : Exception
{
    /// <summary>
    /// The parameterless form passes a null inner exception but keeps the default message.
    /// </summary>
    public WrappedException() : this(null)
    {
    }
    
    public WrappedException(Exception innerException) : this(@".info not found", innerException)
    {
    }

    protected WrappedException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
