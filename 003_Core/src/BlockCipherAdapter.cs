using System;

/// <summary>
/// Forwards the block operations to a <see cref="SignatureEngine"/>.
/// </summary>
internal sealed class BlockCipherAdapter : IShapeDataReader
{
    #region Fields

    /// <summary>
    /// The used engine
    /// </summary>
    private SignatureEngine engine;

    #endregion

    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    public BlockCipherAdapter()
    {
    }

    #endregion

    #region Public Methods

    public string ReadName()
    {
        return StringTable.od(-260426933);
    }

    public void ApplyState(bool forEncryption, IDomainParameters parameters)
    {
        if (engine == null)
        {
            engine = new SignatureEngine();
        }

        engine.Initialize(forEncryption, parameters);
    }

    public int GetFirstValue()
    {
        return engine.GetInputBlockSize();
    }

    public int GetSecondValue()
    {
        return engine.GetOutputBlockSize();
    }

    public byte[] ReadBytes(byte[] input, int offset, int length)
    {
        if (engine == null)
        {
            throw new InvalidOperationException(StringTable.od(-260426943));
        }

        return engine.ConvertToBytes(engine.ProcessBlock(engine.CreateInputBlock(input, offset, length)));
    }

    #endregion
}
