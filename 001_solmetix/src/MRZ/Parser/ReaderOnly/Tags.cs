/*
 * Holds the key strings under which the MRZ parsers store fields in parsedValues, and the result
 * reports these same strings as its field names.
 */
using System.ComponentModel;

namespace MRZ.Parser.ReaderOnly
{
    [LicenseProvider(typeof(TALNOZO.jBN))]
    static class Tags
    {
        public static string DocumentCountryCode = "DocumentCountryCode";
        public static string DocumentTypeSubType = "DocumentTypeSubType";
        public static string IssuerOrgCode = "IssuerOrgCode";
        public static string Birthdate = "Birthdate";
        public static string IssuerOrg = "IssuerOrg";
        public static string DocExpiredDate = "DocExpiredDate";
        public static string DocumentTypeSubTypeRus = "DocumentTypeSubTypeRus";
        public static string DocumentName = "DocumentName";
        public static string DocFirstName = "DocumentFirstName";
        public static string Fullname = "Fullname";
        public static string OptionalData = "OptionalData";

        /// <summary>
        /// Because the class has an explicit static constructor, it runs before any key is first
        /// read, so a failed license check makes every key unusable.
        /// </summary>
        static Tags()
        {
            LicenseManager.Validate(typeof(Tags));
        }
    }
}
