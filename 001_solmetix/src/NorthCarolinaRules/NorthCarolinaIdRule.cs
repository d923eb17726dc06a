/*
 * Accepts a North Carolina license number only when it is exactly twelve digits. The class is
 * internal to its assembly, and GetDetailRes always returns an empty string.
 */
using System;
using System.Text.RegularExpressions;
using Metadata2;
using AG;
using AG.Functional;
using LicenseChecking;

namespace NorthCarolinaRules {

    /// <summary>
    /// Check U.S. North Carolina license validity.
    /// </summary>
    [CountryRule("NC", "USA")]
    internal class NorthCarolinaIdRule : ILicenseChecker {

        public bool? Check(ISupportedFields fields) {
            //检查参数
            if (fields == null) {
                return null;
            }

            //检查发证机关 "North Carolina"
            var company = IDCardHelper.Return(FuncHelper.With(fields, f => f.IssuedBy), null);

            // The issuer comparison ignores case but needs the space, so an issuer of
            // NorthCarolina returns null.
            if (!("North Carolina".Equals(company, StringComparison.InvariantCultureIgnoreCase))) {
                return null;
            }

            var licNo = IDCardHelper.Return(FuncHelper.With(fields, f => f.LicenseNumber), null);
            // Unlike the other checks, a missing number after a matching issuer gives false rather
            // than null, so the number counts as invalid instead of unjudged.
            if (licNo == null) {
                return false;
            }
            var regex = @"^\d{12}$";
            return Regex.Match(licNo, regex).Success;
        }

        public string GetDetailRes()
        {
            return "";
        }
    }
}
