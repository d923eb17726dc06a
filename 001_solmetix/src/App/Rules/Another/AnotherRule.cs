/*
 * Rule registered under code "WA". It reuses CleanupCardRule's digit formatting of the number
 * unchanged.
 */
namespace App.Rules.Another
{
    using App.Attributes;
    using App.Rules.Cleanup;
    using System.ComponentModel;

    [RuleCode("WA"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class AnotherRule : CleanupCardRule
    {
        static AnotherRule()
        {
            LicenseManager.Validate(typeof(AnotherRule));
        }

        public AnotherRule()
        {
        }
    }
}
