using cC0;
using Licensing.Core;
using System;
using System.ComponentModel;

namespace Nautilus
{
    /// <summary>
    /// Represents the status of the solmetix PDF417 license.
    /// </summary>
    [LicenseProvider(typeof(TALNOZO.jBN))]
    public class SolmetixLicenseStatus
    {
        private string licenseStatus;
        private DateTime expirationDate;
        private int statusCode;
        private bool licensed;
        private LicenseHost host;

        /// <summary>
        /// host must be non-null; the path, features code and features text all read from it.
        /// </summary>
        internal SolmetixLicenseStatus(LicenseHost lic)
        {
            this.host = lic;
        }

        /// <summary>
        /// Gets or sets a human readable string describing the license status.
        /// </summary>
        public string LicenseStatus
        {
            get { return licenseStatus; }
            set { licenseStatus = value; }
        }

        /// <summary>
        /// Gets or sets the date when the license will expire.
        /// </summary>
        public DateTime ExpirationDate
        {
            get { return expirationDate; }
            set { expirationDate = value; }
        }

        /// <summary>
        /// Gets or sets the status code for the license. A value of 0 means the license is valid. Any other value means there was a problem loading the license.
        /// </summary>
        public int StatusCode
        {
            get { return statusCode; }
            set { statusCode = value; }
        }

        /// <summary>
        /// Returns true if the solmetix component has been license. False otherwise.
        /// </summary>
        public bool Licensed
        {
            get { return licensed; }
            set { licensed = value; }
        }

        /// <summary>
        /// Gets the complete path to the solmetix license file.
        /// </summary>
        public string SolmetixLicensePath
        {
            // Throws NullReferenceException if the instance was built with a null host.
            get { return this.host.LicenseFilePath; }
        }

        /// <summary>
        /// Gets an integer value representing the features that are licensed. This can be used to programmatically determine which features are licensed.
        /// </summary>
        public int FeaturesCode
        {
            // Gives the raw numeric value of the edition enum, so it changes if the enum's values
            // are renumbered.
            get { return (int)this.host.Edition; }
        }

        /// <summary>
        /// Gets a text string describing which features are licensed. 
        /// </summary>
        /// <remarks>Note explicitly that the Wide Aspect Ratio PDF417 barcodes and the QRCode features are mutually exclusive.</remarks>
        public string Features
        {
            get
            {
                switch (this.host.Edition)
                {
                    case FeatureLevel.Pdf417AndQrCode:
                        return ("PDF417 and QRCode");
                    case FeatureLevel.Pdf417:
                        return ("PDF417");
                    case FeatureLevel.WideAspectPdf417:
                        return ("Wide Aspect Ratio PDF417");
                    case FeatureLevel.QrCode:
                        return ("QRCode");
                }

                // An edition with no case above is reported through a formatted string that
                // includes its value.
                return (string.Format(StringPool.ResourceStrings.TvA(40890), this.host.Edition));
            }
        }

        static SolmetixLicenseStatus()
        {
            LicenseManager.Validate(typeof(SolmetixLicenseStatus));
        }
    }
}
