/// <summary>
/// Marks the key parameters a <see cref="BlockCipherAdapter"/> is set up with.
/// </summary>
internal interface IDomainParameters
{
}
