/*
 * Rule registered under code "DS". It inherits CleanupCardRule's number formatting unchanged.
 */
namespace App.Rules.Last
{
    using App.Attributes;
    using App.Rules.Cleanup;
    using System.ComponentModel;

    [RuleCode("DS"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class LastRule : CleanupCardRule
    {
        static LastRule()
        {
            LicenseManager.Validate(typeof(LastRule));
        }

        public LastRule()
        {
        }
    }
}
