/*
 * Exception types for model errors; ValidationException is a specialized ModelException, so
 * catching ModelException also catches validation failures.
 */
using System;

internal sealed class ValidationException : ModelException
{
    public ValidationException()
    {
    }

    public ValidationException(string message) : base(message)
    {
    }

    public ValidationException(string message, Exception innerException) : base(message, innerException)
    {
    }
}

/// <summary>
/// The base model exception passes its message and inner exception straight to Exception.
/// </summary>
internal class ModelException : Exception
{
    public ModelException()
    {
    }

    public ModelException(string message) : base(message)
    {
    }

    public ModelException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
