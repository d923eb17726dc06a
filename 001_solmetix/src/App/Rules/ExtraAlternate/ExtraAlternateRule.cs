/*
 * Rule registered under code "TX". It inherits CleanupCardRule's number formatting unchanged and
 * adds no overrides.
 */
namespace App.Rules.ExtraAlternate
{
    using App.Attributes;
    using App.Rules.Cleanup;
    using System.ComponentModel;

    [RuleCode("TX"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class ExtraAlternateRule : CleanupCardRule
    {
        static ExtraAlternateRule()
        {
            LicenseManager.Validate(typeof(ExtraAlternateRule));
        }

        public ExtraAlternateRule()
        {
        }
    }
}
