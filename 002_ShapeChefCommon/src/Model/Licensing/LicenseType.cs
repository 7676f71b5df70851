/*
 * Kinds of license. None is -1, so default(LicenseType) is Normal, not None.
 */
namespace Lantevex.QuataTor.Common.Model.Licensing {

    public enum LicenseType {
        Normal,
        Upgrade,
        Review,
        Free,
        None = -1
    }

}
