using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace Lantevex.ShapeChef.Common.Utilities
{
	/// <summary>
	/// Contains method for symmetric encryption.
	/// </summary>
	public static class SymmetricEncryption
	{
		#region Data-level encryption/decryption

		/// <summary>
		/// Encrypts data using a symmetric algorithm with the specified key and IV, and returns the encrypted data.
		/// </summary>
		/// <typeparam name="T">A symmetric encryption algorithm.</typeparam>
		/// <param name="data">The data to encrypt.</param>
		/// <param name="key">The key to use.</param>
		/// <param name="iv">The initialization vector to use.</param>
		/// <returns>The encrypted data. Don't forget to destroy it, since it might contain confidential or constraint data!</returns>
		public static byte[] Encrypt<T>(byte[] data, byte[] key, byte[] iv)
			where T : SymmetricAlgorithm, new()
		{
			using (MemoryStream ms = new MemoryStream())
			{
				using (T alg = new T())
				{
					// Key and IV lengths must be legal for T, or these setters throw. The string
					// overloads pass a 32-byte key and a 16-byte IV, so T must accept those sizes.
					alg.Key = key;
					alg.IV = iv;

					using (ICryptoTransform encryptor = alg.CreateEncryptor())
					using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
					{
						// Null data throws here. With the default padding, empty data still yields
						// one padded block.
						cs.Write(data, 0, data.Length);
					}

					// This runs only after the CryptoStream is disposed, because disposing writes
					// the final padded block. Disposing also closes ms, but ToArray still works on
					// a closed MemoryStream.
					return ms.ToArray();
				}
			}
		}

		/// <summary>
		/// Encrypts providied text and password strings.
		/// </summary>
		/// <typeparam name="T">A symmetric encryption algorithm.</typeparam>
		/// <param name="text">The text to encrypt.</param>
		/// <param name="password">The password to use.</param>
		/// <param name="passwordSalt">The password salt to use.</param>
		/// <returns>The encrypted text, encoded in base 64.</returns>
		public static string Encrypt<T>(string text, string password, byte[] passwordSalt)
			where T : SymmetricAlgorithm, new()
		{
			byte[] textBytes = Encoding.UTF8.GetBytes(text);
			PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, passwordSalt);

			byte[] encryptedTextBytes = Encrypt<T>(textBytes, pdb.GetBytes(32), pdb.GetBytes(16));

			return Convert.ToBase64String(encryptedTextBytes);
		}


		/// <summary>
		/// Decrypts data encrypted with the provided algorithm, key and IV.
		/// </summary>
		/// <typeparam name="T">A symmetric encryption algorithm.</typeparam>
		/// <param name="data">The data to decrypt.</param>
		/// <param name="key">The key to use.</param>
		/// <param name="iv">The initialization vector to use.</param>
		/// <returns>The decrypted data. Don't forget to destroy it, since it might contain confidential or constraint data!</returns>
		public static byte[] Decrypt<T>(byte[] data, byte[] key, byte[] iv)
			where T : SymmetricAlgorithm, new()
		{
			using (MemoryStream ms = new MemoryStream())
			{
				using (T alg = new T())
				{
					alg.Key = key;
					alg.IV = iv;

					using (CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write))
					{
						// A wrong key or IV, or corrupted input, may throw a
						// CryptographicException when the stream is disposed and the padding is
						// checked. It may also silently yield garbage bytes.
						cs.Write(data, 0, data.Length);
					}

					// As in Encrypt, this reads the buffer after the final block has been flushed.
					return ms.ToArray();
				}
			}
		}


		/// <summary>
		/// Decrypts text and returns the original plain text.
		/// </summary>
		/// <typeparam name="T">A symmetric encryption algorithm.</typeparam>
		/// <param name="text">The text to decrypt (encoded in base 64).</param>
		/// <param name="password">The password to use.</param>
		/// <param name="passwordSalt">The password salt to use.</param>
		/// <returns>The decrypted text.</returns>
		public static string Decrypt<T>(string text, string password, byte[] passwordSalt)
			where T : SymmetricAlgorithm, new()
		{
			byte[] encryptedTextBytes = Convert.FromBase64String(text);
			PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, passwordSalt);

			byte[] decryptedTextBytes = Decrypt<T>(encryptedTextBytes, pdb.GetBytes(32), pdb.GetBytes(16));

			return Encoding.UTF8.GetString(decryptedTextBytes);
		}

		#endregion
	}
}
