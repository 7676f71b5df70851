/*
 * Small checksum and hash helpers: additive 4-bit and 8-bit checksums over characters or bytes,
 * MD5 and SHA-256 strings, a CRC-16 and a CRC-32 digest of UTF-8 text. Each string wrapper returns
 * an empty result for null or empty input instead of hashing nothing.
 */
using System;
using System.Text;
using Lantevex.QuataTor.Common.Utilities.Cryptography;

internal sealed class Checksums
{
    public static Byte ComputeNibbleChecksum(String input)
    {
        // The seed depends on the length, then each element adds itself plus itself times
        // (i%10+7), all mod 16. Example: "A" (65) seeds (5+3)%16 = 8, then (8+65+65*7)%16 = 528%16
        // = 0.
        Byte result = (Byte) ((5 + (input.Length%103)*3)%16); // poor mans crc
        int i;
        for (i = 0; i < input.Length; i++)
            result = (Byte) ((result + input[i] + input[i]*(i%10 + 7))%16);
        return result;
    }

    public static Byte ComputeNibbleChecksumOfBytes(Byte[] input)
    {
        // Uses the same formula as ComputeNibbleChecksum on byte values, so an ASCII string and
        // its bytes give the same nibble.
        Byte result = (Byte) ((5 + (input.Length%103)*3)%16); // poor mans crc
        int i;
        for (i = 0; i < input.Length; i++)
            result = (Byte) ((result + input[i] + input[i]*(i%10 + 7))%16);
        return result;
    }

    public static Byte ComputeByteChecksum(String input)
    {
        Byte result = (Byte) ((3 + (input.Length%107)*3)%256); // poor mans crc
        int i;
        for (i = 0; i < input.Length; i++)
            result = (Byte) ((result + input[i] + input[i]*(i%8 + 4))%256);
        return result;
    }

    public static String ComputeMd5Hex(String input)
    {
        if (String.IsNullOrEmpty(input))
            return String.Empty;
        var inputBytes = Encoding.UTF8.GetBytes(input);
        var md5 = new Md5Digest();
        var hash = new Byte[md5.GetDigestSize()];
        md5.BlockUpdate(inputBytes, 0, inputBytes.Length);
        md5.DoFinal(hash, 0);
        // BitConverter.ToString yields uppercase hex pairs separated by hyphens, 47 characters for
        // the 16-byte MD5.
        return BitConverter.ToString(hash);
    }

    public static String ComputeSha256Base64(String input)
    {
        if (String.IsNullOrEmpty(input))
            return String.Empty;
        var inputBytes = Encoding.UTF8.GetBytes(input);
        var sha256 = new Sha256Digest();
        var hash = new Byte[sha256.GetDigestSize()];
        sha256.BlockUpdate(inputBytes, 0, inputBytes.Length);
        sha256.DoFinal(hash, 0);
        return Convert.ToBase64String(hash);
    }

    public static Byte[] ComputeCrc16(Byte[] input)
    {
        UInt16 crc = 0xFFFF;
        UInt16 cur = 0;
        var i = 0;
        while (i < input.Length)
        {
            cur = input[i];
            for (var shifts = 0; shifts < 8; shifts++)
            {
                if ((((crc ^ cur) & 1) == 1))
                {
                    crc = (UInt16) (crc >> 1);
                    // 40961 is 0xA001. Shifting right and XORing it handles each byte least
                    // significant bit first, starting from 0xFFFF with no final XOR.
                    crc = (UInt16) (crc ^ 40961);
                }
                else
                    crc = (UInt16) (crc >> 1);
                cur = (UInt16) (cur >> 1);
            }
            i = i + 1;
        }
        // The result is low byte first; an empty array yields {0xFF, 0xFF}.
        return new Byte[2]{(Byte) (crc%256), (Byte) (crc/256)};
    }

    public static Byte[] ComputeCrc16OfString(String input)
    {
        if (String.IsNullOrEmpty(input))
            return new Byte[0]{};
        return ComputeCrc16(Encoding.UTF8.GetBytes(input));
    }

    public static Byte[] ComputeDigestOfString(String stringToHash)
    {
        if (String.IsNullOrEmpty(stringToHash))
            return new Byte[0]{};
        var data = Encoding.UTF8.GetBytes(stringToHash);
        var crc = new Crc32();
        try
        {
            return crc.ComputeHash(data);
        }
        finally
        {
            ((IDisposable) crc).Dispose();
        }
    }
}
