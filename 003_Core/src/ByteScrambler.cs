using System;

/// <summary>
/// Scrambles bytes with a pseudo random sequence that is seeded from a header.
/// </summary>
internal static class ByteScrambler
{
  /// <summary>
  /// Scrambles the <paramref name="data"/> in place.
  /// </summary>
  /// <param name="header">The header that holds the seed bytes.</param>
  /// <param name="data">The bytes to scramble.</param>
  public static Byte[] ScrambleBytes(Byte[] header, Byte[] data)
  {
    // The header needs at least three bytes. Bytes 0 and 2 form the initial state, and byte 1 is
    // mixed into every output byte.
    Byte seedByte = header[1];
    Int32 length = data.Length;
    Byte previous = (Byte)((length + 11) ^ (seedByte + 7));
    UInt32 state = (header[0] | (UInt32)header[2] << 8) + ((UInt32)previous << 3);
    UInt16 randomBits = 0;

    for (Int32 i = 0; i < length; i++)
    {
      if ((i & 1) == 0)
      {
        // Each state step supplies 16 bits, which are used as two bytes: the low byte for the even
        // index and the high byte for the next one.
        state = unchecked(state * 214013u + 2531011u);
        randomBits = (UInt16)(state >> 16);
      }

      Byte random = (Byte)randomBits;
      randomBits >>= 8;

      Byte current = data[i];
      data[i] = (Byte)(current ^ seedByte ^ (previous + 3) ^ random);
      // The chain carries the unscrambled input byte, not the written one. Each output therefore
      // depends on the plaintext before it.
      previous = current;
    }

    return data;
  }
}
