using System;
using System.Globalization;
using System.Numerics;

/// <summary>
/// Arbitrary-precision integer used by the key code; hands on to <see cref="BigInteger"/>.
/// </summary>
internal sealed class BigNumber
{
    private readonly BigInteger value;

    private BigNumber(BigInteger value)
    {
        this.value = value;
    }

    /// <summary>Parses a hexadecimal number.</summary>
    public BigNumber(string hex) : this(BigInteger.Parse("0" + hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture))
    {
    }

    /// <summary>Creates a number from a sign and a big-endian magnitude.</summary>
    public BigNumber(int sign, byte[] bytes, int offset, int length)
    {
        var little = new byte[length + 1];
        for (int i = 0; i < length; i++)
            little[i] = bytes[offset + length - 1 - i];
        this.value = sign < 0 ? -new BigInteger(little) : new BigInteger(little);
    }

    public int GetSign() { return this.value.Sign; }

    public int wj() { return this.GetSign(); }

    public int GetBitLength()
    {
        BigInteger rest = this.value.Sign < 0 ? -(this.value + 1) : this.value;
        int bits = 0;
        for (; rest > 0; rest >>= 1) bits++;
        return bits;
    }

    public int CompareTo(BigNumber other) { return this.value.CompareTo(other.value); }

    public BigNumber Add(BigNumber other) { return new BigNumber(this.value + other.value); }

    public BigNumber Subtract(BigNumber other) { return new BigNumber(this.value - other.value); }

    public BigNumber Multiply(BigNumber other) { return new BigNumber(this.value * other.value); }

    public BigNumber Remainder(BigNumber other) { return new BigNumber(BigInteger.Remainder(this.value, other.value)); }

    public BigNumber Mod(BigNumber m)
    {
        BigInteger r = BigInteger.Remainder(this.value, m.value);
        return new BigNumber(r.Sign < 0 ? r + m.value : r);
    }

    public BigNumber ModPow(BigNumber exponent, BigNumber m)
    {
        return new BigNumber(BigInteger.ModPow(this.value, exponent.value, m.value)).Mod(m);
    }

    /// <summary>Returns the big-endian magnitude without a sign byte.</summary>
    public byte[] ToByteArrayUnsigned()
    {
        byte[] bytes = BigInteger.Abs(this.value).ToByteArray();
        int length = bytes.Length > 1 && bytes[bytes.Length - 1] == 0 ? bytes.Length - 1 : bytes.Length;
        var result = new byte[length];
        for (int i = 0; i < length; i++)
            result[i] = bytes[length - 1 - i];
        return result;
    }

    public override bool Equals(object obj)
    {
        var other = obj as BigNumber;
        return other != null && other.value.Equals(this.value);
    }

    public override int GetHashCode() { return this.value.GetHashCode(); }
}
