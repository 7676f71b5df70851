/*
 * Maps a shape library access-rights value to its localized display text.
 */
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;

internal static class AccessRightsFormatter
{
    public static string GetAccessRightsText(ShapeLibraryAccessRights accessRights)
    {
        switch (accessRights)
        {
            case ShapeLibraryAccessRights.Read:
                return Strings.AccessRightsReadOnly;

            case ShapeLibraryAccessRights.ReadWrite:
                return Strings.AccessRightsReadWrite;

            case ShapeLibraryAccessRights.Admin:
                return Strings.AccessRightsAdmin;

            // Any value other than Read, ReadWrite or Admin yields null, so callers must handle a
            // missing label.
            default:
                return null;
        }
    }
}
