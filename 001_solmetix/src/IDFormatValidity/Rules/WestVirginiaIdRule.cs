/*
 * Accepts a West Virginia license number when it holds a capital letter followed by six digits,
 * and returns null when the rule does not apply. The type initializer has LicenseManager validate
 * the class before its first use.
 */
using System;
using System.ComponentModel;
using Metadata2;
using LicenseChecking;
using AG;
using AG.IDFormatValidity;
using AG.Functional;

namespace IDFormatValidity.Rules
{
    [LicenseProvider(typeof(TALNOZO.jBN))]
    [CountryRule("WV", "USA")]
    public class WestVirginiaIdRule : ILicenseChecker
    {
        static WestVirginiaIdRule()
        {
            LicenseManager.Validate(typeof(WestVirginiaIdRule));
        }

        public bool? Check(ISupportedFields e)
        {
            if (e == null)
            {
                return null;
            }

            var issueStateAbbr = e.IssuedBy.Return();
            if (!"wv".Equals(issueStateAbbr, StringComparison.InvariantCultureIgnoreCase))
            {
                return null;
            }

            var licenseNumber = e.LicenseNumber.Return();
            if (licenseNumber == null)
            {
                return null;
            }

            // The pattern is unanchored and case-sensitive, so "A123456" and "XA1234567" both pass
            // but "a123456" fails.
            return System.Text.RegularExpressions.Regex.Match(licenseNumber, @"[A-Z]\d{6}").Success;
        }

        public string GetDetailRes() { return ""; }
    }
}
