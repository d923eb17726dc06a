/*
 * For issuer SC, compared case-insensitively, it reports whether the license number consists only
 * of ASCII digits. Null data or any other issuer gives null, and a missing number gives false.
 */
using AG;
using System;
using AG.Functional;
using Metadata2;
using LicenseChecking;
using System.Text.RegularExpressions;

namespace App.Validation.Patterns
{
    /// <summary>
    /// Проверка номера удостоверения на корректность
    /// </summary>
    [CountryRule("SC", "USA")]
    internal class IssuerPatternChecker : ILicenseChecker
    {
        public Boolean? Check(ISupportedFields data)
        {
            if (data == null) return null;

            //если штат: SC - South Carolina
            var c1 = data.With(d => d.IssuedBy);
            var id1 = c1.Return(null);
            if (!"SC".Equals(id1, StringComparison.InvariantCultureIgnoreCase))
            {
                return null;
            }

            //должно содержать только цифры
            var c2 = data.With(d => d.LicenseNumber);
            var id = c2.Return(null);
            if (id == null) return false;

            // The + needs at least one digit, so an empty number fails, as does any number with
            // spaces, letters or hyphens.
            String pattern = @"^[0-9]+$";
            return Regex.Match(id, pattern).Success;
        }

        public String GetDetailRes()
        {
            return "";
        }
    }
}
