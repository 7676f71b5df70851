/*
 * Checks a name and license key pair and turns a matching key into LicenseDetails; every rejection
 * in ParseLicense returns null. The pipeline runs in a fixed order: format checks, a check
 * character, Base32 decoding, a name-dependent transform, decryption padded to ten bytes, a
 * four-byte name hash match, then license creation from the last six bytes. The transform,
 * checksum, license factory and name encoding are overridable steps, which LegacyKeyValidator
 * replaces while this order stays the same.
 */
using System;

internal class LicenseValidator : KeyTextCodec
{
    public LicenseValidator()
    {
    }

    public LicenseDetails ParseLicense(string name, string key)
    {
        name = NormalizeKey(name);
        key = NormalizeKeyDashes(key);
        // The dash-normalized key is kept for SetLicenseCode before later steps strip and reshape
        // it.
        string originalKey = key;
        if (name.Length < 3)
        {
            return null;
        }

        key = key.Replace("-", string.Empty);
        // Dashes are removed first, so "SXXXX-XXXXX-..." must hold exactly 20 other characters.
        if (key.Length != 20)
        {
            return null;
        }

        if (key[0] != 'S')
        {
            return null;
        }

        // Dropping the leading 'S' leaves 19 characters: 18 data characters and one check
        // character at index 18.
        key = key.Remove(0, 1);
        if (!IsValidChecksum(key))
        {
            return null;
        }

        // The check character is removed after validation, leaving 18 characters for reordering
        // and Base32 decoding.
        key = key.Remove(18, 1);
        key = InterleaveFromMiddle(key);
        byte[] data;
        try
        {
            data = Base32Codec.DecodeBase32(key);
        }
        catch
        {
            return null;
        }

        data = TransformPayload(data, name);
        try
        {
            data = CipherHelper.DecryptBytes(data, CreateKeyPair());
            // Shorter results are zero-padded on the left; for 8 bytes, the data lands at offsets
            // 2 to 9.
            if (data.Length < 10)
            {
                data = PadLeft(data, 10);
            }
        }
        catch
        {
            return null;
        }

        // Longer results pass PadLeft unchanged and are rejected here.
        if (data.Length != 10)
        {
            return null;
        }

        byte[] nameHash = new byte[4];
        Array.Copy(data, 0, nameHash, 0, 4);
        byte[] expectedHash = EncodeText(name);
        // The first four decrypted bytes must match the bytes EncodeText derives from the
        // normalized name.
        if (!BytesEqual(nameHash, expectedHash))
        {
            return null;
        }
        
        byte[] payload = new byte[6];
        Array.Copy(data, 4, payload, 0, 6);
        LicenseDetails license = null;
        try
        {
            license = CreateLicense(payload);
            license.SetLicenseName(name);
            license.SetLicenseCode(originalKey);
        }
        catch
        {
        }

        return license;
    }

    protected virtual byte[] TransformPayload(byte[] payload, string name)
    {
        // The default transform XORs the decoded bytes with a checksum of the name.
        return CipherHelper.XorBytes(payload, Checksums.ComputeByteChecksum(name));
    }

    protected virtual bool IsValidChecksum(string key)
    {
        byte expected = Checksums.ComputeNibbleChecksum(key.Substring(0, 18));
        int actual = "a9buP51xjf3QEcnRwLD0Y4m82gvk1T0zsh5x6d9gmIKFbIon".IndexOf(key[18]);
        return expected == actual;
    }

    protected virtual LicenseDetails CreateLicense(byte[] data)
    {
        return new LicenseSerializer().__n4058a78749ee7deecc5ed45e(data);
    }

    private static KeyPair CreateKeyPair()
    {
        // Both values are fixed hex strings, so the key pair is the same for every call.
        BigNumber modulus = new BigNumber("3f2504e04f8911d39a0c0305e82c3301");
        BigNumber exponent = new BigNumber("ba2ac153b6e675a86993e09d5a53db08");
        return new KeyPair(false, modulus, exponent);
    }

    private static byte[] PadLeft(byte[] data, int length)
    {
        if (data.Length > length)
        {
            return data;
        }

        byte[] padded = new byte[length];
        Array.Copy(data, 0, padded, padded.Length - data.Length, data.Length);
        return padded;
    }

    /// <summary>
    /// Matching references, including two nulls, are equal; exactly one null is unequal.
    /// </summary>
    private static bool BytesEqual(byte[] first, byte[] second)
    {
        if (first == second)
        {
            return true;
        }

        if (first != null && second != null)
        {
            if (first.Length != second.Length)
            {
                return false;
            }
            for (int i = 0; i < first.Length; i++)
            {
                if (first[i] != second[i])
                {
                    return false;
                }
            }

            return true;
        }

        return false;
    }
}
