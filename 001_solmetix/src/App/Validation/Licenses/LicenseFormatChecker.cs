/*
 * Validates license numbers issued by CT, compared case-insensitively, by their first character
 * only. It returns null for null data or any other issuer and false for a missing or empty number.
 * Otherwise it returns true only when the number starts with one of the listed letters.
 */
using AG;
using System;
using AG.Functional;
using Metadata2;
using LicenseChecking;

namespace App.Validation.Licenses
{
    [CountryRule("NE", "USA")]
    internal class LicenseFormatChecker : ILicenseChecker
    {
        public Boolean? Check(ISupportedFields data)
        {
            if (data != null)
            {
                var x = data.With(d => d.IssuedBy);
                var idIssuer = x.Return(null);
                if (!"CT".Equals(idIssuer, StringComparison.InvariantCultureIgnoreCase))
                {
                    return null;
                }
                var c = data.With(d => d.LicenseNumber);
                var idLicenseNumber = c.Return(null);
                if (String.IsNullOrEmpty(idLicenseNumber)) return false;

                char id = idLicenseNumber[0];
                // The match is case-sensitive, so "a123" fails, as does any number starting with a
                // digit or with a letter not listed, such as F.
                switch (id)
                {
                    case 'A':
                    case 'B':
                    case 'C':
                    case 'D':
                    case 'E':
                    case 'G':
                    case 'H':
                    case 'V':
                        return true;
                    default:
                        return false;
                }
            }

            return null;
        }

        public String GetDetailRes()
        {
            return "";
        }
    }
}
