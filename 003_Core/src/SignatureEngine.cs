/// <summary>
/// Performs modular exponentiation on blocks under a KeyPair; Initialize must run first, storing
/// the key, the direction and the left key's bit length. Block sizes follow that length: for a
/// 1024-bit key, encryption reads 127 bytes and writes 128, and decryption the reverse.
/// CreateInputBlock reads bytes as an unsigned number, rejecting more than (bits+7)/8 bytes or a
/// value not below the left key. ProcessBlock returns input^right mod left, or for CurveParameters
/// recombines two exponentiations, modulo B and X, as in the Chinese remainder theorem.
/// ConvertToBytes zero-pads encryption output on the left.
/// </summary>
internal sealed class SignatureEngine
{
    private KeyPair mKey;
    private bool mForEncryption;
    private int mBitSize;

    public SignatureEngine()
    {
    }

    public void Initialize(
        bool forEncryption,
        IDomainParameters param)
    {
        if (!(param is KeyPair))
            throw new InvalidKeyException(StringTable.GetString(-260426866));
        this.mKey = (KeyPair) param;
        this.mForEncryption = forEncryption;
        this.mBitSize = this.mKey.GetLeftKey().GetBitLength();
    }

    public int GetInputBlockSize()
    {
        return this.mForEncryption ? (this.mBitSize - 1)/8 : (this.mBitSize + 7)/8;
    }

    public int GetOutputBlockSize()
    {
        return this.mForEncryption ? (this.mBitSize + 7)/8 : (this.mBitSize - 1)/8;
    }

    public BigNumber CreateInputBlock(
        byte[] inBuf,
        int inOff,
        int length)
    {
        int num = (this.mBitSize + 7)/8;
        if (length > num)
            throw new CoreException(StringTable.GetString(-260426831));
        var n = new BigNumber(1, inBuf, inOff, length);
        if (n.CompareTo(this.mKey.GetLeftKey()) >= 0)
            throw new CoreException(StringTable.GetString(-260426831));
        return n;
    }

    public byte[] ConvertToBytes(
        BigNumber r)
    {
        byte[] buf = r.ToByteArrayUnsigned();
        if (this.mForEncryption)
        {
            int outputBlockSize = this.GetOutputBlockSize();
            if (buf.Length < outputBlockSize)
            {
                var destinationArray = new byte[outputBlockSize];
                buf.CopyTo(destinationArray, destinationArray.Length - buf.Length);
                buf = destinationArray;
            }
        }
        return buf;
    }

    public BigNumber ProcessBlock(BigNumber input)
    {
        if (this.mKey is CurveParameters)
        {
            var parameters = (CurveParameters) this.mKey;
            BigNumber coefficientB = parameters.GetCoefficientB();
            BigNumber basePointX = parameters.GetBasePointX();
            BigNumber basePointY = parameters.GetBasePointY();
            BigNumber order = parameters.GetOrder();
            BigNumber cofactor = parameters.GetCofactor();
            BigNumber first = input.Remainder(coefficientB).ModPow(basePointY, coefficientB);
            BigNumber second = input.Remainder(basePointX).ModPow(order, basePointX);
            return first.Subtract(second).Multiply(cofactor).Mod(coefficientB).Multiply(basePointX).Add(second);
        }
        return input.ModPow(this.mKey.GetRightKey(), this.mKey.GetLeftKey());
    }
}
