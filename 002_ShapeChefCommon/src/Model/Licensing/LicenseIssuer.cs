namespace Lantevex.QuataTor.Common.Model.Licensing {

    public enum LicenseIssuer {
        None
    }

}
