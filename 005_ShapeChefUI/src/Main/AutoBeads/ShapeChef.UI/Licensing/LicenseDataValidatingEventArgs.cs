using System;

namespace Lantevex.ShapeChef.UI.Licensing
{
    public class LicenseDataValidatingEventArgs : EventArgs
    {
        private string _licenseName;
        private string _licenseCode;
        private bool _isValid;
        private bool _isExpired;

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
    }
}
