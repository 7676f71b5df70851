/*
 * Reuses the LicenseValidator parsing pipeline but swaps the steps it delegates. The decoded
 * payload is not mixed with the name, the check character is looked up in a different alphabet,
 * and license fields come from LicenseKeyCodec. The name hash input is also built differently
 * before hashing.
 */
using System.Linq;
using System.Text;

internal sealed class LegacyKeyValidator : LicenseValidator
{
    public LegacyKeyValidator()
    {
    }

    protected override byte[] TransformPayload(
        byte[] payload,
        string name)
    {
        // The payload passes through unchanged, so the name affects only the four-byte hash
        // comparison.
        return payload;
    }

    protected override bool IsValidChecksum(string key)
    {
        byte expected = Checksums.ComputeNibbleChecksum(key.Substring(0, 18));
        // IndexOf returns -1 for a character not in the alphabet, and -1 never equals a byte, so
        // such keys fail.
        int actual = "A9BUP51XJF3QECNRWLDOY4M82GVKIT0ZSHa76dgmlkfbion".IndexOf(key[18]);
        return expected == actual;
    }

    protected override LicenseDetails CreateLicense(byte[] data)
    {
        return new LicenseKeyCodec().__n4058a78749ee7deecc5ed45e(data);
    }

    protected override byte[] EncodeText(string text)
    {
        // Appending numbers writes their decimal digits; for "abc", 3 % 95 + 32 = 35, so "35" is
        // appended.
        text = (@".th" + __ncefafd3cd0aa7f6f72650cc2(text)) + ((ushort)(text.Length % 95) + 32);
        text = InterleaveReverse(text);
        text += Checksums.ComputeMd5Hex(text);
        return Checksums.ComputeDigestOfString(text);
    }

    protected override string __ncefafd3cd0aa7f6f72650cc2(string text)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < text.Length; i++)
        {
            builder.Append(text[i]);
            int code = text[i];
            if (i % 3 == 1 && code >= 32 && code <= 126)
            {
                // Append(int) writes digits, not a character; at i = 1 with 'b' (98), (99 % 26) +
                // 97 = 118 appends "118".
                builder.Append((ushort)((code + i) % 26) + 97);
            }
        }

        return builder.ToString();
    }
}
