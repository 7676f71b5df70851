/*
 * Licensed editions. None is -1, so a default-initialised value is Professional.
 */
namespace Lantevex.QuataTor.Common.Model.Licensing {

    public enum LicensedEdition {
        Professional,
        None = -1
    }

}
