/*
 * Packs LicenseDetails into a 6-byte code and back, by way of a string of '0'/'1' characters.
 * Fields are written in a fixed order with fixed widths, a 4-bit checksum over that bit string is
 * prepended, and the string is cut into bytes. Deserialize reverses each step and verifies the
 * checksum first. CheckKey and __n4058a78749ee7deecc5ed45e just forward to Deserialize.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Lantevex.QuataTor.Common.Model.Licensing;

internal class LicenseSerializer
{
    public LicenseSerializer()
    {
    }

    public virtual byte[] Serialize(LicenseDetails details)
    {
        var licCode = new StringBuilder();
        // Widths are edition 2, version 4, type 2, quantity 12, days since the fixed epoch 14,
        // duration 7 and issuer 3 bits, 44 in total. With the checksum nibble that makes 48 bits,
        // exactly six bytes.
        licCode.Append(BinaryConverter.EnumToBinaryString(details.Edition, 2));
        licCode.Append(BinaryConverter.EnumToBinaryString(details.Version, 4));
        licCode.Append(BinaryConverter.EnumToBinaryString(details.LicenseType, 2));
        licCode.Append(BinaryConverter.IntToBinaryString(details.Quantity, 12));
        licCode.Append(BinaryConverter.DateToBinaryDays(details.CreateDate, 14, 14, new DateTime(2013, 1, 1)));
        licCode.Append(BinaryConverter.ByteToBinaryString(details.Duration, 7));
        licCode.Append(BinaryConverter.EnumToBinaryString(details.Issuer, 3));
        var value = licCode.ToString();
        // The checksum is taken over the text of the 44 bit characters, not over the bytes.
        value = BinaryConverter.ByteToBinaryString(Checksums.ComputeNibbleChecksum(value), 4) + value;
        return BitStringToBytes(value);
    }

    public virtual LicenseDetails Deserialize(byte[] code)
    {
        if (code.Length != 6)
            throw new ArgumentException(StringTable.GetString(-260426273));
        var details = new LicenseDetails();
        var value = BytesToBitString(code);
        // Chunks are always cut from the front, so these reads must follow the same order and
        // widths as Serialize.
        var checkSum = BinaryConverter.BinaryStringToByte(TakeChunk(ref value, 0, 4));
        if (Checksums.ComputeNibbleChecksum(value) != checkSum)
            throw new ArgumentException(StringTable.GetString(-260426253));

        details.SetEdition((LicensedEdition) BinaryConverter.BinaryStringToEnum(typeof (LicensedEdition), TakeChunk(ref value, 0, 2)));
        details.SetVersion((LicensedVersion) BinaryConverter.BinaryStringToEnum(typeof (LicensedVersion), TakeChunk(ref value, 0, 4)));
        details.SetLicenseType(
            (LicenseType) BinaryConverter.BinaryStringToEnum(typeof (LicenseType), TakeChunk(ref value, 0, 2)));
        details.SetQuantity(BinaryConverter.BinaryStringToInt(TakeChunk(ref value, 0, 12)));
        details.SetCreateDate(BinaryConverter.BinaryDaysToDate(TakeChunk(ref value, 0, 14), new DateTime(2013, 1, 1)));
        details.SetDuration(BinaryConverter.BinaryStringToByte(TakeChunk(ref value, 0, 7)));
        details.SetIssuer((LicenseIssuer) BinaryConverter.BinaryStringToEnum(typeof (LicenseIssuer), TakeChunk(ref value, 0, 3)));
        return details;
    }

    public virtual LicenseDetails CheckKey(byte[] code) { return Deserialize(code); }

    internal LicenseDetails __n4058a78749ee7deecc5ed45e(byte[] code) { return CheckKey(code); }

    protected static string TakeChunk(ref string value, int startIndex, int count)
    {
        string result = value.Substring(startIndex, count);
        value = value.Remove(startIndex, count);
        return result;
    }

    protected static byte[] BitStringToBytes(string bits)
    {
        var bytes = new List<byte>();
        while (bits.Length > 0)
        {
            // Cuts 8 bits at a time from the end and inserts each byte at the front. A length not
            // divisible by 8 leaves a shorter first byte: 10 bits give one byte from the top 2
            // bits and one from the last 8.
            int startIndex = bits.Length > 8 ? bits.Length - 8 : 0;
            byte current = Convert.ToByte(bits.Substring(startIndex), 2);
            bytes.Insert(0, current);
            bits = bits.Remove(startIndex);
        }
        return bytes.ToArray();
    }

    protected static string BytesToBitString(byte[] bytes)
    {
        string result = string.Empty;
        foreach (byte current in bytes)
        {
            result += BinaryConverter.ByteToBinaryString(current, 8);
        }
        return result;
    }
}
