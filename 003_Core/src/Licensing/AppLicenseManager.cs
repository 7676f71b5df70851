/*
 * Tracks whether the application holds an active license. On first access it reads the stored
 * license name and code from settings, decodes them and parses them with LicenseValidator.
 * IsActivated is true when parsed details exist and are not expired, old or blacklisted.
 * Activation parses a supplied name and code, rejects any that fail those checks, and saves
 * accepted ones in encoded form; deactivation stores empty values. IsActivatedChanged fires only
 * when the activated state actually flips.
 */
namespace Lantevex.QuataTor.Core.Licensing
{
    using System;
    
    using Lantevex.QuataTor.Common.Model.Licensing;
    using Lantevex.QuataTor.Common.Utilities;
    using Lantevex.QuataTor.Common.Utilities.Logging;
    using Lantevex.QuataTor.Data.Settings;
    
    ///<summary>
    /// Provides services for application license handling.
    ///</summary>
    public class AppLicenseManager : IAppLicenseManager
    {
        #region Fields

        ISettingsRepository settingsRepository;
        IAppLicenseDetails appLicenseDetails;
        /// <summary>
        /// Separate flag because null details is a valid loaded result meaning no license, so null
        /// alone cannot mark the load as done.
        /// </summary>
        bool appLicenseDetailsLoaded;

        #endregion

        #region Events

        ///<summary>
        /// Occurs when license state has been changed.
        ///</summary>
        public event EventHandler IsActivatedChanged;

        #endregion

        #region Constructors

        ///<summary>
        /// Creates new instance of the <see cref="AppLicenseManager"></see> class.
        ///</summary>
        public AppLicenseManager(ISettingsRepository settingsRepository)
        {
            if (settingsRepository == null)
            {
                throw new ArgumentNullException("settingsRepository");
            }
            this.settingsRepository = settingsRepository;
        }

        public AppLicenseManager() : this(new SettingsRepository()) {}

        #endregion

        #region IAppLicenseManager members

        public bool IsActivated
        {
            get
            {
                return LicenseDetails != null
                    && !LicenseDetails.IsExpired
                    && !LicenseDetails.IsOld
                    && !LicenseDetails.IsBlacklisted;
            }
        }

        public IAppLicenseDetails LicenseDetails
        {
            get
            {
                if (appLicenseDetailsLoaded == false)
                {
                    LoadActiveLicenseDetails();
                    appLicenseDetailsLoaded = true;
                }
                
                return appLicenseDetails;
            }
        }
        
        void UpdateAppLicenseDetails(IAppLicenseDetails newLicenseDetails)
        {
            // Same reference means the state cannot change, so nothing is compared or raised.
            if (newLicenseDetails == this.appLicenseDetails)
            {
                return;
            }
            
            // Reading IsActivated here loads stored details first if needed, so the comparison is
            // against the real previous state. Example: replacing one valid license with another
            // gives true both times and raises no event.
            var wasActivated = IsActivated;
            appLicenseDetails = newLicenseDetails;
            if (IsActivated != wasActivated)
            {
                OnLicenseStateChanged();
            }
        }
        
        public bool ActivateFullVersion(string licenseName, string licenseCode, out IAppLicenseDetails licenseDetails)
        {
            if (licenseName == null)
            {
                throw new ArgumentNullException("licenseName");
            }
            if (licenseCode == null)
            {
                throw new ArgumentNullException("licenseCode");
            }
            
            // The out value is set even when activation fails, so callers can see whether the
            // license was expired, old or blacklisted.
            licenseDetails = GetLicenseDetails(licenseName, licenseCode);
            if (licenseDetails != null)
            {
                if (licenseDetails.IsExpired)
                {
                    return false;
                }
                if (licenseDetails.IsOld)
                {
                    return false;
                }
                if (licenseDetails.IsBlacklisted)
                {
                    return false;
                }

                // In-memory state is updated and the event raised before the pair is persisted.
                UpdateAppLicenseDetails(licenseDetails);
                SetActiveLicense(licenseName, licenseCode);
                return true;
            }
            
            return false;
        }
        
        public void Deactivate()
        {
            if (LicenseDetails != null)
            {
                UpdateAppLicenseDetails(null);
                // Empty strings fail the IsNullOrEmpty checks on load, so the next load yields no
                // license.
                SetActiveLicense(string.Empty, string.Empty);
            }
        }
        #endregion

        #region Protected methods
        protected void OnLicenseStateChanged()
        {
            if (IsActivatedChanged != null)
            {
                IsActivatedChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Private methods
        private global::LicenseDetails GetLicenseDetails(string licenseName, string licenseCode)
        {
            var validator = new LicenseValidator();
            return validator.ParseLicense(licenseName, licenseCode);
        }

        private void LoadActiveLicenseDetails()
        {
            var activeLicense = settingsRepository.GetLicenseDetails();
            // Key holds the encoded name and Value the encoded code, as written by
            // SetActiveLicense.
            if (!string.IsNullOrEmpty(activeLicense.Key)
                && !string.IsNullOrEmpty(activeLicense.Value))
            {
                var name = string.Empty;
                var code = string.Empty;
                try
                {
                    // If decoding the code fails after the name succeeded, the decoded name is
                    // kept and the code stays empty; parsing still runs either way.
                    name = Utils.XorEncrypt(Utils.Base64Decode(activeLicense.Key), 0x2a);
                    code = Utils.XorEncrypt(Utils.Base64Decode(activeLicense.Value), 0x2a);
                }
                catch (FormatException ex)
                {
                    Logger.Error("Provided license details are corrupted.", ex);
                }
                appLicenseDetails = GetLicenseDetails(name, code);
            }
            else
            {
                appLicenseDetails = null;
            }
        }

        private void SetActiveLicense(string licenseName, string licenseCode)
        {
            // Normalized before encoding, so the stored pair is in normalized form rather than as
            // typed.
            licenseName = KeyTextCodec.NormalizeKey(licenseName);
            licenseCode = KeyTextCodec.NormalizeKeyDashes(licenseCode);

            // Stored as XOR with a fixed key, then Base64; LoadActiveLicenseDetails applies the
            // inverse steps in reverse order.
            licenseName = Utils.Base64Encode(Utils.XorEncrypt(licenseName, 0x2a));
            licenseCode = Utils.Base64Encode(Utils.XorEncrypt(licenseCode, 0x2a));
            settingsRepository.SaveLicenseDetails(licenseName, licenseCode);
        }
        #endregion
    }
}
