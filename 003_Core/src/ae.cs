using System.Collections.Generic;

/// <summary>
/// Texts of the Lantevex.ShapeChef.Core copies, by id (their callers are not built; values as in the built twins).
/// </summary>
internal static class ae
{
    private static readonly Dictionary<int, string> Texts = new Dictionary<int, string>
    {
        { 1665212001, "Updating the shape libraries of the account failed." },
        { 1665212141, "Provided license details are corrupted." },
        { 1665212114, "yyyy-MM-dd" },
        { 1665212099, "Trial start date is corrupted." },
        { 1665212058, "-" },
        { 1665208045, "ShapeChef.Local" },
        { 1665208030, "sccat" },
        { 1665208015, "ShapeChef.Online" },
        { 1665207992, "scocat" },
        { 1665208909, "ShapeChef.Download" },
    };

    public static string ov(int id)
    {
        return Texts[id];
    }
}
