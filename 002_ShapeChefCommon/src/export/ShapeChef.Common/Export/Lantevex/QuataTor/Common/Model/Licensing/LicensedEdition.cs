namespace Lantevex.QuataTor.Common.Model.Licensing {

    public enum LicensedEdition {
        Professional
    }

}
