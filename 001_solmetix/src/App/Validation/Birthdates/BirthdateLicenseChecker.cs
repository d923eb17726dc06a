/*
 * Checks a 15-character license number against the holder's surname and birth date. A missing
 * surname, birth date or number gives null, meaning not checked. Any other length gives false.
 */
using System;
using AG;
using Metadata2;
using LicenseChecking;

namespace App.Validation.Birthdates
{
    [CountryRule("NJ", "USA")]
    internal class BirthdateLicenseChecker : ILicenseChecker
    {
        public Boolean? Check(ISupportedFields data)
        {
            //Family Name
            if (String.IsNullOrEmpty(data.LastName.Value)) return null;
            //Birth Date
            if (!data.Birthdate.Value.HasValue) return null;

            if (String.IsNullOrEmpty(data.LicenseNumber.Value)) return null;
            //15 characters.
            if (data.LicenseNumber.Value.Length != 15) return false;
            // Two encodings of month and day are accepted: month plus 50 followed by the two-digit
            // day, or plain MMdd. For 7 March, temp is "5307" and the alternative is "0307".
            // Substring(10, 4) cannot run past the end because the length is exactly 15.
            var temp = String.Format("{0}{1:dd}", data.Birthdate.Value.Value.Month + 50, data.Birthdate.Value.Value);
            if (data.LicenseNumber.Value[0].Equals(data.LastName.Value[0]) &&
                (data.LicenseNumber.Value.Substring(10, 4).Equals(temp) ||
                data.LicenseNumber.Value.Substring(10, 4).Equals(data.Birthdate.Value.Value.ToString("MMdd")))
               )
                return true;
            return false;
        }

        public String GetDetailRes()
        {
            return "";
        }
    }
}
