/*
 * Accepts a Massachusetts license number made of one ASCII letter followed by eight digits, such
 * as S12345678 or a12345678. Check gives null for missing fields, a missing number, or an issuer
 * other than Massachusetts (compared ignoring case). GetDetailRes always returns an empty string.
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
    /// Check U.S. Massachusetts license validity.
    /// </summary>
    [CountryRule("MA", "USA")]
    public class MassachusettsIdRule : ILicenseChecker
    {
        public bool? Check(ISupportedFields fields)
        {
            //检查参数
            if(fields == null)
            {
                return null;
            }

            //检查发证机关 "MASSACHUSETTS"
            var company = IDCardHelper.Return(FuncHelper.With(fields, f => f.IssuedBy), null);

            if (!("Massachusetts".Equals(company, StringComparison.InvariantCultureIgnoreCase)))
            {
                return null;
            }

            //检查驾照号码以1位字母和8位数字组成
            var licNo = IDCardHelper.Return(FuncHelper.With(fields, f => f.LicenseNumber), null);
            if(licNo == null)
            {
                return null;
            }
            // The pattern is anchored at both ends, so any extra character, such as a ninth digit,
            // makes the match fail.
            return Regex.Match(licNo, @"^[a-zA-Z]\d{8}$").Success;
        }

        public string GetDetailRes()
        {
            return "";
        }

    }
}
