/*
 * Rule registered under code "VI". It inherits CleanupCardRule's number formatting unchanged.
 */
namespace App.Rules.Tail
{
    using App.Attributes;
    using App.Rules.Cleanup;
    using System.ComponentModel;

    [RuleCode("VI"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class TailRule : CleanupCardRule
    {
        static TailRule()
        {
            LicenseManager.Validate(typeof(TailRule));
        }

        public TailRule()
        {
        }
    }
}
