/*
 * Rule registered under code "OK". It inherits CleanupCardRule's number formatting without
 * changes.
 */
namespace App.Rules.Fallback
{
    using App.Attributes;
    using App.Rules.Cleanup;
    using System.ComponentModel;

    [RuleCode("OK"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class FallbackRule : CleanupCardRule
    {
        static FallbackRule()
        {
            LicenseManager.Validate(typeof(FallbackRule));
        }

        public FallbackRule()
        {
        }
    }
}
