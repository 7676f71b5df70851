using System;

internal class InvalidKeyException : Exception
{
    public InvalidKeyException(String message) : base(message) { }
}
