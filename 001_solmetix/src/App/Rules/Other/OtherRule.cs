/*
 * Rule registered under code "RI". It inherits CleanupCardRule's number formatting without
 * changes.
 */
namespace App.Rules.Other
{
    using App.Attributes;
    using App.Rules.Cleanup;
    using System.ComponentModel;

    [RuleCode("RI"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class OtherRule : CleanupCardRule
    {
        static OtherRule()
        {
            LicenseManager.Validate(typeof(OtherRule));
        }

        public OtherRule()
        {
        }
    }
}
