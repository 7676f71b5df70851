using System.Collections.Generic;

/// <summary>
/// The texts of the licence and key code, by id; <see cref="od"/> and <see cref="GetString"/> share the ids.
/// </summary>
internal static class StringTable
{
    private static readonly Dictionary<int, string> Texts = new Dictionary<int, string>
    {
        { -260426273, "Key has invalid length" },
        { -260426253, "Checksum doesn't match key" },
        // Base32 alphabet of the licence codes; the original one is not known (RFC 4648 alphabet).
        { -260425956, "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567" },
        // Salt appended to the licence name before hashing; the original one is not known.
        { -260425821, "" },
        { -260427058, "publicExponent" },
        { -260426990, "exponent" },
        { -260427023, "p" },
        { -260427031, "P value" },
        { -260427109, "q" },
        { -260427117, "Q value" },
        { -260427123, "dP" },
        { -260427132, "DP value" },
        { -260427083, "dQ" },
        { -260427092, "DQ value" },
        { -260427171, "qInv" },
        { -260427190, "InverseQ value" },
        { -260427139, "Not a valid RSA " },
        { -260426912, "modulus" },
        { -260427005, "Not a valid RSA modulus" },
        { -260426963, "Not a valid RSA exponent" },
        { -260426933, "RSA" },
        { -260426943, "RSA engine not initialised" },
        { -260426866, "Not an RSA key" },
        { -260426831, "input too large for RSA cipher." },
        { -260426041, "value" },
        { -260425997, "Quantity must be between 0 and 4095." },
        { -260426101, "Duration must be between 0 and 127." },
        { -260426068, "Edition: {0}" },
        { -260426159, "Version: {0}" },
        { -260426170, "LicenseType: {0}" },
        { -260426129, "Quantity: {0}" },
        { -260426221, "CreateDate: {0}" },
        { -260426235, "Duration: {0}" },
        { -260426199, "Issuer: {0}" },
        { -260423947, "{0} {1}" },
        { -260424181, "library" },
    };

    public static string GetString(int id)
    {
        return Texts[id];
    }

    public static string od(int id)
    {
        return Texts[id];
    }
}
