using System.ComponentModel;

namespace MRZ.Parser.ReaderOnly
{
    /// <summary>
    /// These are the shared key names under which both parsers store fields. Changing a value
    /// changes the key that consumers of the result see. Where the AAMVA DL/ID standard has an
    /// element for the field, the key is its element id, which the presenter reads.
    /// </summary>
    [LicenseProvider(typeof(TALNOZO.jBN))]
    static class Tags
    {
        public static string DocumentCountryCode = "DCG";
        public static string DocumentTypeSubType = "DocumentTypeSubType";
        /// <summary>
        /// Holds the document number.
        /// </summary>
        public static string IssuerOrgCode = "DAQ";
        public static string Birthdate = "DBB";
        /// <summary>
        /// Holds the nationality.
        /// </summary>
        public static string IssuerOrg = "IssuerOrg";
        public static string DocExpiredDate = "DBA";
        public static string DocumentTypeSubTypeRus = "DocumentTypeSubTypeRus";
        public static string DocumentName = "DCS";
        public static string DocFirstName = "DAC";
        /// <summary>
        /// Holds the given names after the first.
        /// </summary>
        public static string Fullname = "DAD";
        public static string OptionalData = "OptionalData";

        static Tags()
        {
            LicenseManager.Validate(typeof(Tags));
        }
    }
}
