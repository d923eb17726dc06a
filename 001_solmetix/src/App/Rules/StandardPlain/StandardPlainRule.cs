/*
 * Rule registered under code "WV". It inherits CleanupCardRule's number formatting with no
 * overrides.
 */
namespace App.Rules.StandardPlain
{
    using App.Attributes;
    using App.Rules.Cleanup;
    using System.ComponentModel;

    [RuleCode("WV"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class StandardPlainRule : CleanupCardRule
    {
        static StandardPlainRule()
        {
            LicenseManager.Validate(typeof(StandardPlainRule));
        }

        public StandardPlainRule()
        {
        }
    }
}
