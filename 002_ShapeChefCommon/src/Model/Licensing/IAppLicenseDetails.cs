namespace Lantevex.QuataTor.Common.Model.Licensing {

    public interface IAppLicenseDetails {

        // Properties
        string LicenseName { get; }
        string LicenseCode { get; }
        LicenseType LicenseType { get; }
        LicensedVersion Version { get; }
        int Quantity { get; }
        byte Duration { get; }
        bool IsExpired { get; }
        bool IsOld { get; }
        bool IsBlacklisted { get; }
        bool CanUpgrade { get; }
    }

}
