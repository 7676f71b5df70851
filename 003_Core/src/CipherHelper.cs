using System;
using System.IO;

/// <summary>
/// Provides helpers to encrypt and decrypt bytes.
/// </summary>
internal static class CipherHelper
{
  /// <summary>
  /// Combines every byte with the <paramref name="key"/> by XOR, in place.
  /// </summary>
  /// <param name="bytes">The bytes.</param>
  /// <param name="key">The key byte.</param>
  public static Byte[] XorBytes(Byte[] bytes, Byte key)
  {
    for (Int32 i = 0; i < bytes.Length; i++)
    {
      // XOR with the same key again restores the input. The array is changed in place and also
      // returned.
      bytes[i] ^= key;
    }

    return bytes;
  }

  /// <summary>
  /// Encrypts the specified <paramref name="bytes"/> block by block.
  /// </summary>
  /// <param name="bytes">The bytes.</param>
  /// <param name="parameters">The key parameters.</param>
  public static Byte[] EncryptBytes(Byte[] bytes, BoolValueHolder parameters)
  {
    BlockCipherAdapter cipher = new BlockCipherAdapter();
    cipher.ApplyState(true, parameters);
    // blockSize must be positive. At zero, offset never advances and the loop never ends.
    Int32 blockSize = cipher.GetFirstValue();

    using (MemoryStream memoryStream = new MemoryStream())
    {
      Int32 offset = 0;
      while (offset < bytes.Length)
      {
        // The last block may be shorter. For example, 10 bytes with block size 4 are read as 4, 4
        // and 2. Empty input yields an empty array.
        Int32 count = Math.Min(blockSize, bytes.Length - offset);
        Byte[] block = cipher.ReadBytes(bytes, offset, count);
        memoryStream.Write(block, 0, block.Length);
        // Advancing by blockSize rather than by count is enough to end the loop after the short
        // tail block.
        offset += blockSize;
      }
      return memoryStream.ToArray();
    }
  }

  /// <summary>
  /// Decrypts the specified <paramref name="bytes"/> block by block.
  /// </summary>
  /// <param name="bytes">The encrypted bytes.</param>
  /// <param name="keyPair">The key pair.</param>
  public static Byte[] DecryptBytes(Byte[] bytes, KeyPair keyPair)
  {
    BlockCipherAdapter cipher = new BlockCipherAdapter();
    cipher.ApplyState(false, keyPair);
    // Output blocks are appended in input order, so the result length is the sum of whatever each
    // ReadBytes call returns.
    Int32 blockSize = cipher.GetFirstValue();
    cipher.GetSecondValue();

    using (MemoryStream memoryStream = new MemoryStream())
    {
      Int32 offset = 0;
      while (offset < bytes.Length)
      {
        Int32 count = Math.Min(blockSize, bytes.Length - offset);
        Byte[] block = cipher.ReadBytes(bytes, offset, count);
        memoryStream.Write(block, 0, block.Length);
        offset += blockSize;
      }
      return memoryStream.ToArray();
    }
  }
}
