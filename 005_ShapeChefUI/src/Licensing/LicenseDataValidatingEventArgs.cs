/*
 * Carries the entered name and code from the form to validating handlers and carries their verdict
 * back. Name and code are fixed at construction because their setters are protected. IsValid,
 * IsExpired and LicenseDetails are public so that handlers can fill them in.
 */
using System;
using Lantevex.QuataTor.Common.Model.Licensing;

namespace Lantevex.QuataTor.UI.Licensing
{
    public class LicenseDataValidatingEventArgs : EventArgs
    {
        private string _licenseName;
        private string _licenseCode;
        private bool _isValid;
        private bool _isExpired;
        private IAppLicenseDetails _licenseDetails;

        /// <summary>
        /// Both flags start false and the details start null, so a handler that sets nothing
        /// produces a failed, non-expired result.
        /// </summary>
        public LicenseDataValidatingEventArgs(string licenseName, string licenseCode)
        {
            LicenseName = licenseName;
            LicenseCode = licenseCode;
            IsValid = false;
            IsExpired = false;
        }

        public string LicenseName
        {
            get { return _licenseName; }
            protected set { _licenseName = value; }
        }

        public string LicenseCode
        {
            get { return _licenseCode; }
            protected set { _licenseCode = value; }
        }

        public bool IsValid
        {
            get { return _isValid; }
            set { _isValid = value; }
        }

        public bool IsExpired
        {
            get { return _isExpired; }
            set { _isExpired = value; }
        }

        public IAppLicenseDetails LicenseDetails
        {
            get { return _licenseDetails; }
            set { _licenseDetails = value; }
        }
    }
}
