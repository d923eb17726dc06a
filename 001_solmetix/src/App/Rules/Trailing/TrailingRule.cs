/*
 * Rule registered under code "SC". It inherits CleanupCardRule's number formatting without
 * changes.
 */
namespace App.Rules.Trailing
{
    using App.Attributes;
    using App.Rules.Cleanup;
    using System.ComponentModel;

    [RuleCode("SC"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class TrailingRule : CleanupCardRule
    {
        static TrailingRule()
        {
            LicenseManager.Validate(typeof(TrailingRule));
        }

        public TrailingRule()
        {
        }
    }
}
