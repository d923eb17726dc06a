/*
 * Rule registered under code "NH". It inherits CleanupCardRule's number formatting with no
 * overrides.
 */
namespace App.Rules.Passthrough
{
    using App.Attributes;
    using App.Rules.Cleanup;
    using System.ComponentModel;

    [RuleCode("NH"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class PassthroughRule : CleanupCardRule
    {
        static PassthroughRule()
        {
            LicenseManager.Validate(typeof(PassthroughRule));
        }

        public PassthroughRule()
        {
        }
    }
}
