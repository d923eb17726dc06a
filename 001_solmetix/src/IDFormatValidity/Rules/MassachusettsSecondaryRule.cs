/*
 * A second Massachusetts check, registered under the same MA and USA codes, that narrows the
 * accepted form to a capital S followed by eight digits. It returns null in the same cases as
 * MassachusettsIdRule, and GetDetailRes always returns an empty string.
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
    public class MassachusettsSecondaryRule : ILicenseChecker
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

            //检查驾照号码
            var licNo = IDCardHelper.Return(FuncHelper.With(fields, f => f.LicenseNumber), null);
            if(licNo == null)
            {
                return null;
            }

            // The S is matched case-sensitively, so s12345678 fails here while MassachusettsIdRule
            // accepts it.
            return Regex.Match(licNo,@"^S\d{8}$").Success;
        }

        public string GetDetailRes()
        {
            return "";
        }

    }
}
