using System;
using System.Text;

/// <summary>
/// Normalizes and encodes key texts.
/// </summary>
internal abstract class KeyTextCodec
{

    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    protected KeyTextCodec()
    {
    }

    #endregion

    internal static string NormalizeKey(string UID)
    {
        UID =
            UID.Trim(new char[] { '\uFEFF' })
            .Trim();
        UID = RemoveSeparators(UID);
        if (UID.Length > 255)
        {
            UID = UID.Substring(0, 255);
        }
        UID = UID.ToUpperInvariant();
        return UID;
    }

    internal static string NormalizeKeyDashes(string UID)
    {
        UID =
            UID.Trim(new char[] { '\uFEFF' })
            .Trim();
        UID = RemoveSeparators(UID);

        UID = UID
                .Replace('\u2010', '-')
                .Replace('\u2011', '-')
                .Replace('\u2012', '-')
                .Replace('\u2013', '-')
                .Replace('\u2014', '-')
                .Replace('\u2015', '-')
                .Replace('\u2212', '-');
        UID = UID.ToUpperInvariant();
        return UID;
    }

    #region Protected Methods

    /// <summary>
    /// Re-orders the characters: every second character
    /// is put in front, the others are appended.
    /// </summary>
    protected static string InterleaveReverse(string str)
    {
        // Re-order the characters
        string result = string.Empty;
        for (int i = 0; i < str.Length; i++)
        {
            if (i % 2 == 0)
            {
                result += str[i];
            }
            else
            {
                result = str[i] + result;
            }
        }

        return result;
    }

    /// <summary>
    /// Reverses the re-ordering of <see cref="InterleaveReverse"/>
    /// </summary>
    protected static string InterleaveFromMiddle(string str)
    {
        // Reverse of the InterleaveReverse method  
        string result = string.Empty;
        int length = str.Length / 2;
        for (int i = 0; i < str.Length; i++)
        {
            if (i % 2 == 0)
            {
                result += str[length + (i + 1) / 2];
            }
            else
            {
                result += str[length - (i + 1) / 2];
            }
        }

        return result;
    }

    protected virtual byte[] EncodeText(string text)
    {
        text = string.Concat((ushort)((text.Length + 13) % 95) + 32, InsertMarkers(text), StringTable.od(-260425821));
        text = InterleaveReverse(text);
        text += Checksums.ComputeMd5Hex(text);
        return Checksums.ComputeDigestOfString(text);
    }

    protected virtual string InsertMarkers(string text)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < text.Length; i++)
        {
            builder.Append(text[i]);
            int code = text[i];
            if (i % 4 == 1 && code >= 32 && code <= 126)
            {
                builder.Append((ushort)((code + i) % 26) + 97);
            }
        }
        return builder.ToString();
    }

    protected virtual string __ncefafd3cd0aa7f6f72650cc2(string text) { return InsertMarkers(text); }

    #endregion

    #region Private Methods

    private static string RemoveSeparators(string UID)
    {
        return UID
            .Replace("{", string.Empty)
            .Replace("}", string.Empty)
            .Replace("(", string.Empty)
            .Replace(")", string.Empty)
            .Replace("_", string.Empty)
            .Replace("-", string.Empty)
            .Replace(" ", string.Empty);
    }

    #endregion
}
