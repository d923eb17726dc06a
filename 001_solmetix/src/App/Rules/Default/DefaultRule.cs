/*
 * Rule registered under code "NM". It inherits CleanupCardRule's number formatting unchanged.
 */
namespace App.Rules.Default
{
    using App.Attributes;
    using App.Rules.Cleanup;
    using System.ComponentModel;

    [RuleCode("NM"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class DefaultRule : CleanupCardRule
    {
        static DefaultRule()
        {
            LicenseManager.Validate(typeof(DefaultRule));
        }

        public DefaultRule()
        {
        }
    }
}
