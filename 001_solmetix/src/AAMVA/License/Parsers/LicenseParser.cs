using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using AG;

namespace AAMVA.License.Parsers
{
    /// <summary>
    /// Base of the AAMVA DL/ID 2000 licence parsers. Header holds track 1 (jurisdiction, city,
    /// name, address), Zone1 track 2 (licence number, expiry, birth date), Zone2 track 3 (postal
    /// code, class, sex, height, eyes). Each Get method adds its field to Data or names it missing;
    /// the Fields keys are AAMVA element ids, which name the groups of the track patterns.
    /// </summary>
    abstract class LicenseParser
    {
        protected string Header;
        protected string Zone1;
        protected string Zone2;
        protected Dictionary<string, string> Data;
        private List<string> missing;

        /// <summary>
        /// Where the licence data starts in a damaged ANSI line; 0 for a clean one.
        /// </summary>
        protected int DamageStartIndex;

        protected void Start()
        {
            Data = new Dictionary<string, string>();
            missing = new List<string>();
            Header = Zone1 = Zone2 = string.Empty;
        }

        protected ParserResult End()
        {
            if (Data.Count == 0) return null;
            return new ParserResult(new IdentityCardPresenter(Data, ""), Data.Keys.ToArray(), missing.ToArray());
        }

        protected void FieldMissing(string key)
        {
            missing.Add(key);
        }

        protected static void WriteExceptionStackTrace(int indentLevel, Exception ex)
        {
            Debug.IndentLevel = indentLevel;
            Debug.WriteLine(ex.StackTrace);
        }

        /// <summary>
        /// Three lines, the second starting with ';' and the AAMVA IIN prefix "636".
        /// </summary>
        protected virtual bool IsValid(string[] parts)
        {
            if (parts.Length < 3 || !parts[1].StartsWith(";636"))
            {
                ParserSettings.LogWarning($"{GetType().FullName}.IsValid() fails, incorrect items [{parts.Length}]");
                return false;
            }
            return true;
        }

        private void Take(string key, string value)
        {
            if (!string.IsNullOrEmpty(value)) Data.Add(key, value); else FieldMissing(key);
        }

        private void Take(string zone, string pattern, string key)
        {
            Take(key, FieldValueValidator.Find(zone, pattern, key));
        }

        protected virtual void GetDocument() { Take(Zone1, FieldValueValidator.Track2Regex, Fields.Document); }
        protected virtual void GetFirstName() { Take(Header, FieldValueValidator.Track1Regex, Fields.FirstName); }
        protected virtual void GetMiddleName() { Take(Header, FieldValueValidator.Track1Regex, Fields.MiddleName); }
        protected virtual void GetLastName() { Take(Header, FieldValueValidator.Track1Regex, Fields.LastName); }
        protected virtual void GetAddressStreet1() { Take(Header, FieldValueValidator.Track1Regex, Fields.AddressStreet1); }
        protected virtual void GetAddressCity() { Take(Header, FieldValueValidator.Track1Regex, Fields.AddressCity); }
        protected virtual void GetAddressState() { Take(Header, FieldValueValidator.Track1Regex, Fields.AddressState); }
        protected virtual void GetDateOfBirth() { Take(Zone1, FieldValueValidator.Track2Regex, Fields.DateOfBirth); }
        protected virtual void GetExpireDate() { Take(Fields.ExpireDate, FieldValueValidator.ExpirationDate(Zone1, ParserSettings.GetTwoDigitYearMax())); }
        protected virtual void GetAddressPostalCode() { Take(Zone2, FieldValueValidator.Track3Regex, Fields.AddressPostalCode); }
        protected virtual void GetJurisdictionVehicleClass() { Take(Zone2, FieldValueValidator.Track3Regex, Fields.JurisdictionVehicleClass); }
        protected virtual void GetSex() { Take(Zone2, FieldValueValidator.Track3Regex, Fields.Sex); }
        protected virtual void GetHeight() { Take(Zone2, FieldValueValidator.Track3Regex, Fields.Height); }
        protected virtual void GetEyeColor() { Take(Zone2, FieldValueValidator.Track3Regex, Fields.EyeColor); }

        /// <summary>
        /// The tracks carry no second address line, issue date or class description.
        /// </summary>
        protected virtual void GetAddressStreet2() { FieldMissing(Fields.AddressStreet2); }
        protected virtual void GetIssueDate() { FieldMissing(Fields.IssueDate); }
        protected virtual void GetJurisdictionVehicleClassDescription() { FieldMissing(Fields.JurisdictionVehicleClassDescription); }
    }
}
