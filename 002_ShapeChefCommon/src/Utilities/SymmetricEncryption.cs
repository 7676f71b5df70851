/*
 * Encrypts and decrypts with any SymmetricAlgorithm type, either on raw bytes with a given key and
 * IV or on strings with a key and IV derived from a password and salt. The string forms use UTF-8
 * text and Base64 ciphertext. A value decrypts only with the same algorithm, password, salt, key
 * size and IV size that encrypted it.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Lantevex.QuataTor.Common.Utilities
{
	public static class SymmetricEncryption
	{
		public static byte[] Encrypt<T>(byte[] data, byte[] key, byte[] iv) where T : SymmetricAlgorithm, new()
		{
			using (MemoryStream memoryStream = new MemoryStream())
			using (T algorithm = new T())
			{
				algorithm.Key = key;
				algorithm.IV = iv;

				using (ICryptoTransform encryptor = algorithm.CreateEncryptor())
				using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
					cryptoStream.Write(data, 0, data.Length);

				// The crypto stream is disposed before ToArray so the final padded block has been
				// written; reading the buffer earlier would cut the output short.
				return memoryStream.ToArray();
			}
		}

		public static string Encrypt<T>(string text, string password, byte[] passwordSalt, int keySize, int ivSize) where T : SymmetricAlgorithm, new()
		{
			byte[] data = Encoding.UTF8.GetBytes(text);

			// Key bytes are taken first and IV bytes next from the same derivation object, sizes
			// counted in bytes; Decrypt takes them in that same order to get matching values.
			PasswordDeriveBytes passwordDeriveBytes = new PasswordDeriveBytes(password, passwordSalt);

			return Convert.ToBase64String(Encrypt<T>(data, passwordDeriveBytes.GetBytes(keySize), passwordDeriveBytes.GetBytes(ivSize)));
		}

		public static byte[] Decrypt<T>(byte[] data, byte[] key, byte[] iv) where T : SymmetricAlgorithm, new()
		{
			using (MemoryStream memoryStream = new MemoryStream())
			using (T algorithm = new T())
			{
				algorithm.Key = key;
				algorithm.IV = iv;

				// Ciphertext is written through the decryptor, so plaintext collects in
				// memoryStream and is complete once the crypto stream is disposed.
				using (CryptoStream cryptoStream = new CryptoStream(memoryStream, algorithm.CreateDecryptor(), CryptoStreamMode.Write))
					cryptoStream.Write(data, 0, data.Length);

				return memoryStream.ToArray();
			}
		}

		public static string Decrypt<T>(string text, string password, byte[] passwordSalt, int keySize, int ivSize) where T : SymmetricAlgorithm, new()
		{
			byte[] data = Convert.FromBase64String(text);

			PasswordDeriveBytes passwordDeriveBytes = new PasswordDeriveBytes(password, passwordSalt);

			return Encoding.UTF8.GetString(Decrypt<T>(data, passwordDeriveBytes.GetBytes(keySize), passwordDeriveBytes.GetBytes(ivSize)));
		}

	}
}
