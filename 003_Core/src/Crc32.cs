/*
 * Computes a 32-bit table-driven CRC, either incrementally through the HashAlgorithm pipeline or
 * in one call through the static methods. Each byte updates a running value through a 256-entry
 * lookup table built from the polynomial. The result is the bitwise complement of that running
 * value. The table for the default polynomial is built once and kept in a static field.
 */
using System.Security.Cryptography;

internal sealed class Crc32 : HashAlgorithm
{
    public const uint DefaultPolynomial = 0xedb88320u;
    public const uint DefaultSeed = 0xffffffffu;

    private static uint[] defaultTable;

    private readonly uint seed;
    private readonly uint[] table;

    private uint hash;

    public Crc32()
    {
        table = InitializeTable(DefaultPolynomial);
        seed = DefaultSeed;
        Initialize();
    }

    public Crc32(uint polynomial, uint seed)
    {
        table = InitializeTable(polynomial);
        this.seed = seed;
        Initialize();
    }

    public override void Initialize()
    {
        hash = seed;
    }

    protected override void HashCore(byte[] array, int ibStart, int cbSize)
    {
        // The running value carries over between calls, so feeding the data in pieces gives the
        // same result as one call over all of it.
        hash = CalculateHash(table, hash, array, ibStart, cbSize);
    }

    protected override byte[] HashFinal()
    {
        // HashAlgorithm output is the complemented value in big-endian order, most significant
        // byte first, while the static methods return the complemented uint itself.
        var hashBuffer = UInt32ToBigEndianBytes(~hash);
        HashValue = hashBuffer;
        return hashBuffer;
    }

    public override int HashSize
    {
        get { return 32; }
    }

    public static uint Compute(byte[] buffer)
    {
        // Example: an empty buffer leaves the seed unchanged, and the complement of 0xffffffff is
        // 0.
        return ~CalculateHash(InitializeTable(DefaultPolynomial), DefaultSeed, buffer, 0, buffer.Length);
    }

    public static uint ComputeWithSeed(uint seed, byte[] buffer)
    {
        return ~CalculateHash(InitializeTable(DefaultPolynomial), seed, buffer, 0, buffer.Length);
    }

    public static uint ComputeWithSeedAndInit(uint polynomial, uint seed, byte[] buffer)
    {
        return ~CalculateHash(InitializeTable(polynomial), seed, buffer, 0, buffer.Length);
    }

    private static uint[] InitializeTable(uint polynomial)
    {
        // Only the default polynomial is cached; any other polynomial rebuilds its table on every
        // call.
        if (polynomial == DefaultPolynomial && defaultTable != null)
        {
            return defaultTable;
        }

        var createTable = new uint[256];
        for (var i = 0; i < 256; i++)
        {
            var entry = (uint) i;
            // Eight shift steps per byte value, XORing in the polynomial whenever the bit shifted
            // out is 1; entry 0 stays 0 because no 1 bit ever appears.
            for (var j = 0; j < 8; j++)
            {
                if ((entry & 1) == 1)
                {
                    entry = (entry >> 1) ^ polynomial;
                }
                else
                {
                    entry = entry >> 1;
                }
            }
            createTable[i] = entry;
        }

        if (polynomial == DefaultPolynomial)
        {
            defaultTable = createTable;
        }

        return createTable;
    }

    private static uint CalculateHash(uint[] table, uint seed, byte[] buffer, int start, int size)
    {
        var crc = seed;
        for (var i = start; i < start + size; i++)
        {
            // & binds tighter than ^, so the index is buffer[i] XOR the low byte of crc, which
            // always lies in 0..255.
            crc = (crc >> 8) ^ table[buffer[i] ^ crc & 0xff];
        }
        return crc;
    }

    private byte[] UInt32ToBigEndianBytes(uint x)
    {
        return new[]
                   {
                       (byte) ((x >> 24) & 0xff), (byte) ((x >> 16) & 0xff), (byte) ((x >> 8) & 0xff),
                       (byte) (x & 0xff)
                   };
    }
}
