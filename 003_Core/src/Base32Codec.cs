/*
 * Converts bytes to text at 5 bits per character and back. The character table from StringTable is
 * indexed when encoding and searched with IndexOf when decoding. Bits are packed least significant
 * first: the low 5 bits of the first byte become the first character. Five bytes therefore make
 * eight characters, and a single byte makes two.
 */
using System.Globalization;
using System.Text;

internal sealed class Base32Codec
{
    public static string EncodeBase32(byte[] bytes)
    {
        byte currentByte;
        var result = new StringBuilder();
        // b0 is the bit position within bytes[i] where the next 5-bit group ends. Over each five
        // input bytes it cycles through 5, 10, 7, 12, 9, 6, 11, 8 and back to 5.
        byte b0 = 5; // For Base 32 set to 5 bits
        int i = 0;
        while (i < bytes.Length)
        {
            if (b0 > 8)
            {
                currentByte = (byte) (bytes[i++] >> (b0 - 5));
                if (i != bytes.Length)
                    currentByte = (byte) ((byte) (bytes[i] << (16 - b0)) >> 3 | currentByte);
                b0 -= 3; // For Base 32 set to 3 bits
            }
            else
                if (b0 == 8)
                {
                    currentByte = (byte) (bytes[i++] >> 3); // For Base 32 set to 3 bits
                    b0 -= 3; // For Base 32 set to 3 bits
                }
                else
                {
                    currentByte = (byte) ((byte) (bytes[i] << (8 - b0)) >> 3); // For Base 32 set to 3 bits
                    b0 += 5; // For Base 32 set to 5 bits
                }

            result.Append(StringTable.GetString(-260425956)[currentByte]);
        }

        return result.ToString();
    }

    public static byte[] DecodeBase32(string s)
    {
        // Integer division drops leftover bits, so the two-character encoding of one byte decodes
        // back to exactly one byte.
        var result = new byte[s.Length*5/8]; // 5 bits per character, no padding
        int i;
        int currentChar;

        s = s.ToUpper(CultureInfo.InvariantCulture);

        if (s.Length < 3)
        {
            result[0] = (byte) (StringTable.GetString(-260425956).IndexOf(s[0]) | (StringTable.GetString(-260425956).IndexOf(s[1]) << 5));
            return result;
        }

        // Seed
        int current = StringTable.GetString(-260425956).IndexOf(s[0]) | (StringTable.GetString(-260425956).IndexOf(s[1]) << 5);
        currentChar = 2;
        int bitsRemainingInCurrent = 10;
        for (i = 0; i < result.Length; i++)
        {
            result[i] = (byte) current;
            current >>= 8;
            bitsRemainingInCurrent -= 8;
            // Adds further 5-bit character values above the bits still held in current until at
            // least 8 are ready or the input runs out.
            for (; (bitsRemainingInCurrent < 8) && (currentChar < s.Length); bitsRemainingInCurrent += 5)
                current |= StringTable.GetString(-260425956).IndexOf(s[currentChar++]) << bitsRemainingInCurrent;
        }

        return result;
    }
}
