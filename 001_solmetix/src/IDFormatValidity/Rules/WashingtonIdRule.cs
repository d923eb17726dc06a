/*
 * Judges whether a Washington license number has an accepted shape: null means the rule does not
 * apply, and true or false is the verdict. A number passes on a fixed pattern, or otherwise on a
 * prefix built from the holder's encoded names.
 */
using System;
using System.ComponentModel;
using AG.Functional;
using Metadata2;
using LicenseChecking;
using AG;
using AG.IDFormatValidity;

namespace IDFormatValidity.Rules
{
    [LicenseProvider(typeof(TALNOZO.jBN))]
    [CountryRule("WA", "USA")]
    public class WashingtonIdRule : ILicenseChecker
    {
        static WashingtonIdRule()
        {
            LicenseManager.Validate(typeof(WashingtonIdRule));
        }

        public bool? Check(ISupportedFields e)
        {
            if (e == null)
            {
                return null;
            }

            var issueStateAbbr = e.IssuedBy.Return();
            if (!"wa".Equals(issueStateAbbr, StringComparison.InvariantCultureIgnoreCase))
            {
                return null;
            }

            var licenceNum = e.LicenseNumber.Return();
            if (licenceNum == null)
            {
                return null;
            }

            // The pattern is unanchored, so a match anywhere in the number counts, e.g.
            // "A123000456012".
            var match = System.Text.RegularExpressions.Regex.Match(licenceNum, @"[A-Z]\d{3}000\d{3}0\w+");
            if (!match.Success)
            {
                // validate against the last name and first name. Not return Pass - because there
                //   might have more than one alphabet in the licence number in front.
                var firstNameEnc = e.LastName.EncodedOrInferred().Return();
                // firstNameEnc holds the last name's encoding and lastNameEnc holds the first
                // name's. When both exist, the prefix test alone decides the result.
                var lastNameEnc = e.FirstName.EncodedOrInferred().Return();
                if (firstNameEnc != null && lastNameEnc != null)
                {
                    if (firstNameEnc.Length < 5)
                    {
                        firstNameEnc = firstNameEnc.PadRight(5, '*');
                    }
                    // For example, "LEE" pads to "LEE**", and with "JOHN" the number must start
                    // with "LEE**J".
                    return licenceNum.StartsWith(string.Format("{0}{1}", firstNameEnc.Substring(0, 5), lastNameEnc[0]));
                }
            }

            return match.Success;
        }

        public string GetDetailRes() { return ""; }
    }
}
