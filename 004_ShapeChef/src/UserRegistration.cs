/// <summary>
/// Plain holder for an email address, name and password, with no validation.
/// </summary>
internal sealed class UserRegistration {
    #region Auto Properties

    public string EmailAddress { get; set; }

    public string Name { get; set; }

    public string Password { get; set; }

    #endregion
}
