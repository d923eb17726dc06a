/*
 * Rule registered under code "NC". It inherits CleanupCardRule's number formatting without
 * changes.
 */
namespace App.Rules.Plain
{
    using App.Attributes;
    using App.Rules.Cleanup;
    using System.ComponentModel;

    [RuleCode("NC"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class PlainRule : CleanupCardRule
    {
        static PlainRule()
        {
            LicenseManager.Validate(typeof(PlainRule));
        }

        public PlainRule()
        {
        }
    }
}
