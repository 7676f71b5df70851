namespace Lantevex.ShapeChef.Common.Model.Account;

/// <summary>
/// Result of an account availability check
/// </summary>
public class AccountCheckResult
{
  private bool _exists;

  /// <summary>
  /// Gets or sets a value indicating whether the account already exists.
  /// </summary>
  /// <value><c>true</c> if exists; otherwise, <c>false</c>.</value>
  public bool Exists
  {
    get { return _exists; }
    set { _exists = value; }
  }

  private bool _passwordMatch;

  /// <summary>
  /// Set by the caller, never computed here; like Exists it defaults to false, so an unset result
  /// reads as no match.
  /// </summary>
  public bool PasswordMatch
  {
    get { return _passwordMatch; }
    set { _passwordMatch = value; }
  }

  public AccountCheckResult()
  {
  }
}
