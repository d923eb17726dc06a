/*
 * Rule registered under code "TN". It inherits CleanupCardRule's number formatting with no
 * overrides.
 */
namespace App.Rules.ExtraStandard
{
    using App.Attributes;
    using App.Rules.Cleanup;
    using System.ComponentModel;

    [RuleCode("TN"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class ExtraStandardRule : CleanupCardRule
    {
        static ExtraStandardRule()
        {
            LicenseManager.Validate(typeof(ExtraStandardRule));
        }

        public ExtraStandardRule()
        {
        }
    }
}
