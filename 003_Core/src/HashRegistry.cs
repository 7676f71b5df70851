using System;
using System.Collections.Generic;

/// <summary>
/// Computes hashes of keys and checks them against a list of registered hashes.
/// </summary>
internal static class HashRegistry
{
  private static List<String> _hashes = new List<String>();

  /// <summary>
  /// Computes the hash of the normalized <paramref name="name"/> and <paramref name="key"/>.
  /// </summary>
  /// <param name="name">The name.</param>
  /// <param name="key">The key.</param>
  internal static String ComputeKey(String name, String key)
  {
    // ComputeKey and IsRegistered must normalize identically. Otherwise a stored hash would never
    // match a lookup.
    name = KeyTextCodec.NormalizeKey(name);
    key = KeyTextCodec.NormalizeKeyDashes(key);
    return Checksums.ComputeSha256Base64(name + key);
  }

  /// <summary>
  /// Determines whether the hash of the <paramref name="name"/> and <paramref name="key"/> is registered.
  /// </summary>
  /// <param name="name">The name.</param>
  /// <param name="key">The key.</param>
  internal static Boolean IsRegistered(String name, String key)
  {
    // With no registered hashes, it returns false without hashing or normalizing the inputs.
    if (_hashes.Count == 0) return false;

    name = KeyTextCodec.NormalizeKey(name);
    key = KeyTextCodec.NormalizeKeyDashes(key);
    String hash = Checksums.ComputeSha256Base64(name + key);
    return _hashes.Contains(hash);
  }
}
