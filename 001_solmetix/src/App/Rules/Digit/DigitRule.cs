/*
 * Rule registered under code "VA". It inherits CleanupCardRule's number formatting without
 * changes.
 */
namespace App.Rules.Digit
{
    using App.Attributes;
    using App.Rules.Cleanup;
    using System.ComponentModel;

    [RuleCode("VA"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class DigitRule : CleanupCardRule
    {
        static DigitRule()
        {
            LicenseManager.Validate(typeof(DigitRule));
        }

        public DigitRule()
        {
        }
    }
}
