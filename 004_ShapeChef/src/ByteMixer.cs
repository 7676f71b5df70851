/// <summary>
/// Defines the <see cref="ByteMixer" />
/// </summary>
internal static class ByteMixer
{
    /// <summary>
    /// The MixBytes.
    /// </summary>
    /// <param name="key">The key<see cref="byte[]"/>.</param>
    /// <param name="encrypted">The encrypted<see cref="byte[]"/>.</param>
    /// <returns>The <see cref="byte[]"/>.</returns>
    public static byte[] MixBytes(byte[] key, byte[] encrypted)
    {
        // The key needs at least three bytes. key[1] is XORed into every output byte.
        byte keyByte = key[1];
        int length = encrypted.Length;
        // Because ^ binds looser than +, this is (length + 11) XOR (key[1] + 7). For example,
        // length 5 and key[1] 0 give 16 ^ 7 = 23.
        byte previous = (byte)(length + 11 ^ keyByte + 7);
        uint seed = ((uint)key[0] | (uint)key[2] << 8) + ((uint)previous << 3);
        ushort random = 0;
        for (int index = 0; index < length; ++index)
        {
            // Even indexes advance a linear congruential generator. Its top 16 bits serve two
            // bytes: the low byte at this index and the high byte at the next one.
            if ((index & 1) == 0)
            {
                seed = seed * 214013u + 2531011u;
                random = (ushort)(seed >> 16);
            }
            byte randomByte = (byte)random;
            random >>= 8;
            byte current = encrypted[index];
            encrypted[index] = (byte)((uint)current ^ (uint)keyByte ^ (uint)previous + 3U ^ (uint)randomByte);
            // The chain uses the input byte, not the output byte. The array is overwritten in
            // place and the same array is returned.
            previous = current;
        }
        return encrypted;
    }
}
