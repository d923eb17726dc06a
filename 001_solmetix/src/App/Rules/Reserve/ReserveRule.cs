/*
 * Rule registered under code "OR". It inherits CleanupCardRule's number formatting without
 * changes.
 */
namespace App.Rules.Reserve
{
    using App.Attributes;
    using App.Rules.Cleanup;
    using System.ComponentModel;

    [RuleCode("OR"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class ReserveRule : CleanupCardRule
    {
        static ReserveRule()
        {
            LicenseManager.Validate(typeof(ReserveRule));
        }

        public ReserveRule()
        {
        }
    }
}
