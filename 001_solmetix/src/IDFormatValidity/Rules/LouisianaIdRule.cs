/*
 * Accepts a Louisiana license number only when it is exactly nine digits. Check returns null when
 * fields or the number is missing, or when the issuer is not Louisiana (compared ignoring case).
 * GetDetailRes always returns an empty string.
 */
using System;
using System.Text.RegularExpressions;
using AG;
using AG.Functional;
using LicenseChecking;
using Metadata2;

namespace IDFormatValidity.Rules
{
    /// <summary>
    /// Check U.S. Lousiana license validity.
    /// </summary>
    [CountryRule("LA", "USA")]
    public class LouisianaIdRule : ILicenseChecker
    {
        public bool? Check(ISupportedFields fields)
        {
            //检查参数
            if(fields == null)
            {
                return null;
            }

            //检查发证机关 "Louisiana"
            var company = IDCardHelper.Return(FuncHelper.With(fields, f => f.IssuedBy), null);

            if (!("louisiana".Equals(company,StringComparison.InvariantCultureIgnoreCase)))
            {
                return null;
            }

            //检查驾照号码以9位数字组成
            var licNo = IDCardHelper.Return(FuncHelper.With(fields, f => f.LicenseNumber), null);
            if(licNo == null)
            {
                return null;
            }
            // In .NET, \d also matches non-ASCII Unicode digits. For example, 123456789 passes and
            // 12345678 fails.
            return Regex.Match(licNo, @"^\d{9}$").Success;
        }

        public string GetDetailRes()
        {
            return "";
        }
    }
}
