using System;
using System.Text;
using Lantevex.QuataTor.Common.Model.Licensing;

/// <summary>
/// Converts the licensing information into
/// a compact binary key and back.
/// </summary>
internal sealed class LicenseKeyCodec : LicenseSerializer
{

    #region Constructors

    public LicenseKeyCodec()
    {
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Generates the key from the licensing information
    /// </summary>
    /// <returns>
    /// The key bytes
    /// </returns>
    public override byte[] Serialize(LicenseDetails licenseInfo)
    {
        StringBuilder stringBuilder = new StringBuilder();

        // Here the licensing information is used to
        // generate the key
        stringBuilder.Append(BinaryConverter.EnumToBinaryString(ProductCode.QuataTor, 3));
        stringBuilder.Append(BinaryConverter.EnumToBinaryString(licenseInfo.Edition, 2));
        stringBuilder.Append(BinaryConverter.EnumToBinaryString(licenseInfo.Version, 4));
        stringBuilder.Append(BinaryConverter.EnumToBinaryString(licenseInfo.LicenseType, 3));
        stringBuilder.Append(BinaryConverter.IntToBinaryString(licenseInfo.Quantity, 8));
        stringBuilder.Append(BinaryConverter.DateToBinaryDays(licenseInfo.CreateDate, 14, 14, new DateTime(2011, 1, 1)));
        stringBuilder.Append(BinaryConverter.ByteToBinaryString(licenseInfo.Duration, 7));
        stringBuilder.Append(BinaryConverter.EnumToBinaryString(licenseInfo.Issuer, 3));
        string key = stringBuilder.ToString();


        // Finally to keep it a little hard to read
        // the "correctness" hash gets prepended
        key = BinaryConverter.ByteToBinaryString(Checksums.ComputeNibbleChecksum(key), 4) + key;

        // ... and then we have our key    
        return LicenseSerializer.BitStringToBytes(key);
    }

    /// <summary>
    /// Parses the licensing information
    /// from the serial key
    /// </summary>
    /// <param name="key">The serial key</param>
    /// <returns>The parsed licensing information</returns>
    public override LicenseDetails CheckKey(byte[] key)
    {
        // First check is the size of the key
        if (key.Length != 6)
        {
            throw new ArgumentException("Key has invalid length");
        }

        LicenseDetails info = new LicenseDetails();

        // Convert to readable string
        string keyString = LicenseSerializer.BytesToBitString(key);

        byte expected = BinaryConverter.BinaryStringToByte(LicenseSerializer.TakeChunk(ref keyString, 0, 4));

        // Second is the checksum check
        if (Checksums.ComputeNibbleChecksum(keyString) != expected)
        {
            throw new ArgumentException("Checksum doesn't match key");
        }

        BinaryConverter.BinaryStringToEnum(typeof(ProductCode), LicenseSerializer.TakeChunk(ref keyString, 0, 3));

        info.SetEdition((LicensedEdition)BinaryConverter.BinaryStringToEnum(typeof(LicensedEdition), LicenseSerializer.TakeChunk(ref keyString, 0, 2)));
        info.SetVersion((LicensedVersion)BinaryConverter.BinaryStringToEnum(typeof(LicensedVersion), LicenseSerializer.TakeChunk(ref keyString, 0, 4)));
        info.SetLicenseType((LicenseType)BinaryConverter.BinaryStringToEnum(typeof(LicenseType), LicenseSerializer.TakeChunk(ref keyString, 0, 3)));

        info.SetQuantity(BinaryConverter.BinaryStringToInt(LicenseSerializer.TakeChunk(ref keyString, 0, 8)));
        info.SetCreateDate(
            BinaryConverter.BinaryDaysToDate(LicenseSerializer.TakeChunk(ref keyString, 0, 14), new DateTime(2011, 1, 1)));
        info.SetDuration(BinaryConverter.BinaryStringToByte(LicenseSerializer.TakeChunk(ref keyString, 0, 7)));

        info.SetIssuer((LicenseIssuer)BinaryConverter.BinaryStringToEnum(typeof(LicenseIssuer), LicenseSerializer.TakeChunk(ref keyString, 0, 3)));


        return info;
    }

    #endregion

    #region Enums

    /// <summary>
    /// Denotes the product
    /// </summary>
    private enum ProductCode : int
    {
        QuataTor = 0x00
    }

    #endregion
}
