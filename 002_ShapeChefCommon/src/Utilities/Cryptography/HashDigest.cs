using System.IO;
using System.Security.Cryptography;

namespace Lantevex.QuataTor.Common.Utilities.Cryptography
{
    /// <summary>
    /// A message digest fed block by block, on a System.Security.Cryptography hash algorithm.
    /// </summary>
    public abstract class HashDigest
    {
        private readonly HashAlgorithm algorithm;
        private readonly MemoryStream buffer = new MemoryStream();

        protected HashDigest(HashAlgorithm algorithm)
        {
            this.algorithm = algorithm;
        }

        public int GetDigestSize()
        {
            return algorithm.HashSize / 8;
        }

        public void BlockUpdate(byte[] input, int offset, int length)
        {
            buffer.Write(input, offset, length);
        }

        public int DoFinal(byte[] output, int offset)
        {
            byte[] hash = algorithm.ComputeHash(buffer.ToArray());
            hash.CopyTo(output, offset);
            buffer.SetLength(0);
            return hash.Length;
        }
    }

    public sealed class Md5Digest : HashDigest
    {
        public Md5Digest() : base(MD5.Create()) { }
    }

    public sealed class Sha256Digest : HashDigest
    {
        public Sha256Digest() : base(SHA256.Create()) { }
    }
}
