/*
 * Attribute carrying a name, exposed as JC, and a country code that is "USA" when omitted or
 * passed as null. The static constructor validates the license before the type is first used.
 */
using System;
using System.ComponentModel;

namespace KtR
{
    [LicenseProviderAttribute(typeof(TALNOZO.jBN))]
    internal class FtN : Attribute
    {
        private readonly string name;

        private readonly string countryCode;

        static FtN()
        {
            LicenseManager.Validate(typeof(FtN));
        }

        public string JC
        {
            get { return name; }
        }

        public string CountryCode
        {
            get { return countryCode; }
        }

        public FtN(string name, string countryCode = "USA")
        {
            this.name = name;
            this.countryCode = countryCode ?? "USA";
        }
    }
}
