using System;

/// <summary>
/// A custom exception that is thrown when the library encounters a 
/// defective model.
/// </summary>
internal sealed class LibraryException : ModelException
{
  #region Constructors

  #region Parameterless

  /// <summary>
  /// A parameterless form, for code that builds exceptions without arguments. The message is
  /// whatever ModelException supplies by default.
  /// </summary>
  public LibraryException()
    : base()
  {
  }

  #endregion

  #region With Message

  /// <summary>
  /// Initializes a new instance of the <see cref="LibraryException"/> class.
  /// </summary>
  /// <param name="message">The message that describes the error.</param>
  public LibraryException(string message)
    : base(message)
  {
  }

  #endregion

  #region With Message and InnerException

  /// <summary>
  /// Initializes a new instance of the <see cref="LibraryException"/> class.
  /// </summary>
  /// <param name="message">The message that describes the error.</param>
  /// <param name="inner">The exception that caused this exception.</param>
  public LibraryException(string message, Exception inner)
    : base(message, inner)
  {
  }

  #endregion

  #endregion
}
