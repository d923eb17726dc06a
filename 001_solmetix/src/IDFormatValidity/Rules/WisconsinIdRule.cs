/*
 * Checks a Wisconsin license number against the holder's data: a Soundex code of the encoded last
 * name, a three-digit field that sets the expected gender, and a two-digit birth year. Missing
 * fields give false rather than null, and null only means there is no input or the number is from
 * another state.
 */
using System;
using System.ComponentModel;
using System.Linq;
using AG.Functional;
using Metadata2;
using solmetix.Utilities;
using LicenseChecking;
using AG;
using AG.IDFormatValidity;

namespace IDFormatValidity.Rules
{
    [CountryRule("WI", "USA")]
    [LicenseProvider(typeof(TALNOZO.jBN))]
    public class WisconsinIdRule : ILicenseChecker
    {
        static WisconsinIdRule()
        {
            LicenseManager.Validate(typeof(WisconsinIdRule));
        }

        public bool? Check(ISupportedFields e)
        {
            if (e == null)
            {
                return null;
            }

            var issueStateAbbr = e.IssuedBy.Return();
            if (!"wi".Equals(issueStateAbbr, StringComparison.InvariantCultureIgnoreCase))
            {
                return null;
            }

            var dob = e.Birthdate.Return();
            var licenseNumber = e.LicenseNumber.Return();
            var gender = e.Gender.Return();

            if (!dob.HasValue || licenseNumber == null || gender == null)
            {
                return false;
            }

            var lastNameEnc = e.LastName.EncodedOrInferred().Return();
            if (lastNameEnc == null)
            {
                return false;
            }

            var soundexCode = lastNameEnc.ToSoundex();
            var lastNameEncSoundex = soundexCode.HasValue ? soundexCode.Value.ToString() : "";

            // Asterisks are dropped first, and the greedy \w+ leaves the last nine digits to the
            // named groups. For example, "S530123850415" gives lastname S530, ssn 123, year 85,
            // mon 04 and day 15.
            var matchRes = System.Text.RegularExpressions.Regex.Match(licenseNumber.Replace("*", ""), @"(?<lastname>\w+)(?<ssn>\d{3})(?<year>\d{2})(?<mon>\d{2})(?<day>\d{2})");
            if (!matchRes.Success)
            {
                return false;
            }

            var lastName = matchRes.Groups["lastname"].Value;
            // If the extension's code differs from the captured code, Soundex.Generate is used
            // instead and its result is the one compared.
            if (!lastNameEncSoundex.Equals(lastName))
            {
                lastNameEncSoundex = Soundex.Generate(lastNameEnc);
            }

            // A field of 500 or more expects gender "01", and anything lower expects "02", so 123
            // expects "02".
            var expGenderVal = int.Parse(matchRes.Groups["ssn"].Value) >= 500 ? "01" : "02";

            var expYear = matchRes.Groups["year"].Value;

            // Drops the year's first two characters, so a 1985 birth year must match "85".
            return lastNameEncSoundex == lastName &&
                   dob.Value.Year.ToString().Skip(2).ToArray().Apply(x => new String(x)) == expYear &&
                   gender == expGenderVal;
        }

        public string GetDetailRes() { return ""; }
    }
}
