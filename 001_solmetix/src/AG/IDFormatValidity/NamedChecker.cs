/*
 * Pairs an ILicenseChecker with a display label in an immutable struct. The static constructor
 * runs LicenseManager.Validate before the type is first used, so a failed license check stops type
 * initialization.
 */
using System.ComponentModel;
using LicenseChecking;

namespace AG.IDFormatValidity
{
    internal struct NamedChecker
    {
        private readonly string label;

        private readonly ILicenseChecker value;

        static NamedChecker()
        {
            LicenseManager.Validate(typeof(NamedChecker));
        }

        public NamedChecker(ILicenseChecker value, string label)
        {
            this.value = value;
            this.label = label;
        }

        public string GetName()
        {
            return this.label;
        }

        public ILicenseChecker GetChecker()
        {
            return value;
        }
    }
}
