/// <summary>
/// A block operation, implemented by <see cref="BlockCipherAdapter"/>.
/// </summary>
internal interface IShapeDataReader
{
}
