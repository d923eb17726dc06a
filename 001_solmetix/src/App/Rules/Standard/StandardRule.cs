/*
 * Rule registered under code "ND". It inherits CleanupCardRule's number formatting without
 * changes.
 */
namespace App.Rules.Standard
{
    using App.Attributes;
    using App.Rules.Cleanup;
    using System.ComponentModel;

    [RuleCode("ND"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class StandardRule : CleanupCardRule
    {
        static StandardRule()
        {
            LicenseManager.Validate(typeof(StandardRule));
        }

        public StandardRule()
        {
        }
    }
}
