/*
 * Rule registered under code "WY". It inherits CleanupCardRule's number formatting without
 * changes.
 */
namespace App.Rules.ExtraSix
{
    using App.Attributes;
    using App.Rules.Cleanup;
    using System.ComponentModel;

    [RuleCode("WY"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class ExtraSixRule : CleanupCardRule
    {
        static ExtraSixRule()
        {
            LicenseManager.Validate(typeof(ExtraSixRule));
        }

        public ExtraSixRule()
        {
        }
    }
}
