/*
 * Rule registered under code "PA". It inherits CleanupCardRule's number formatting without
 * changes.
 */
namespace App.Rules.Spare
{
    using App.Attributes;
    using App.Rules.Cleanup;
    using System.ComponentModel;

    [RuleCode("PA"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class SpareRule : CleanupCardRule
    {
        static SpareRule()
        {
            LicenseManager.Validate(typeof(SpareRule));
        }

        public SpareRule()
        {
        }
    }
}
