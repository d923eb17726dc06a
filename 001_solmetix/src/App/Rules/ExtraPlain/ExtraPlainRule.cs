/*
 * Rule registered under code "SD". It inherits CleanupCardRule's number formatting with no
 * overrides.
 */
namespace App.Rules.ExtraPlain
{
    using App.Attributes;
    using App.Rules.Cleanup;
    using System.ComponentModel;

    [RuleCode("SD"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class ExtraPlainRule : CleanupCardRule
    {
        static ExtraPlainRule()
        {
            LicenseManager.Validate(typeof(ExtraPlainRule));
        }

        public ExtraPlainRule()
        {
        }
    }
}
