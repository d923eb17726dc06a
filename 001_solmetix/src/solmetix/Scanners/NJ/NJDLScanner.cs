/*
 * Checks a license number against the holder's last name and birth date; a missing name, birth
 * date or number gives null rather than false.
 */
using AG;
using System.Diagnostics.CodeAnalysis;

namespace solmetix.Scanners.NJ
{
    [Metadata2.CountryRule("NJ", "USA")]
    class NJDLScanner : UsaDLScanner
    {
        public bool? Check(ISupportedFields l)
        {
            if (string.IsNullOrEmpty(l.LastName.Value))
                return null;
            if (!l.Birthdate.Value.HasValue)
                return null;
            if (string.IsNullOrEmpty(l.LicenseNumber.Value))
                return null;
            // 15 characters
            if (l.LicenseNumber.Value.Length != 15)
                return false;
            // last name initial matches license number
            var birthforDL = string.Format("{0}{1:dd}", l.Birthdate.Value.Value.Month + 50, l.Birthdate.Value.Value);
            // Passes only if the first characters match exactly, case included, and characters
            // 10-13 hold either month plus 50 then day, or plain MMdd: born 7 March 1985 accepts
            // "5307" or "0307".
            if (l.LicenseNumber.Value[0].Equals(l.LastName.Value[0]))
            {
                if (l.LicenseNumber.Value.Substring(10, 4).Equals(birthforDL) || l.LicenseNumber.Value.Substring(10, 4).Equals(l.Birthdate.Value.Value.ToString("MMdd")))
                {
                    return true;
                }
            }
            return false;
        }
        public string GetDetailRes() => "";
    }
}
