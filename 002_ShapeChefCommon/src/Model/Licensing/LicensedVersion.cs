namespace Lantevex.QuataTor.Common.Model.Licensing {

    public enum LicensedVersion {
        None = -1,
        Latest,
        ThisVersion
    }

}
