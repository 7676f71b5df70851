/*
 * Contract for app activation. ActivateFullVersion returns a bool for success and hands back
 * license details through its out parameter. IsActivatedChanged is the event tied to IsActivated.
 */
using System;

namespace Lantevex.QuataTor.Common.Model.Licensing {

    public interface IAppLicenseManager {

        // Events
        event EventHandler IsActivatedChanged;

        // Properties
        bool IsActivated { get; }
        IAppLicenseDetails LicenseDetails { get; }

        // Methods
        bool ActivateFullVersion(string licenseName, string licenseCode, out IAppLicenseDetails licenseDetails);
        void Deactivate(); 
    }

}
