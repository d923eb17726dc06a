/*
 * Returns null for null data or any issuer other than ND, compared case-insensitively. Otherwise
 * it returns false when there is no license number, and else whether the number is exactly nine
 * ASCII digits.
 */
using AG;
using System;
using AG.Functional;
using Metadata2;
using LicenseChecking;
using System.Text.RegularExpressions;

namespace App.Validation.Issuers
{
    /// <summary>
    /// Проверка номера лицензии на корректность
    /// </summary>
    [CountryRule("NH", "USA")]
    internal class RegexLicenseChecker : ILicenseChecker
    {
        public Boolean? Check(ISupportedFields data)
        {
            if (data == null) return null;

            //если штат: ND
            var c1 = data.With(d => d.IssuedBy);
            var id1 = c1.Return(null);
            if (!"ND".Equals(id1, StringComparison.InvariantCultureIgnoreCase))
            {
                return null;
            }

            //9 цифр
            var c2 = data.With(d => d.LicenseNumber);
            var id = c2.Return(null);
            if (id == null) return false;

            String pattern = @"^[0-9]{9}$";
            // Because of the ^ and $ anchors the whole number must match, so "12345678" and
            // "1234567890" both fail.
            return Regex.Match(id, pattern).Success;
        }

        public String GetDetailRes()
        {
            return "";
        }
    }
}
