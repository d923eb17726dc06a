namespace App.Rules.ExtraSix
{
    using App.Attributes;
    using App.Rules.Cleanup;
    using Licensing2;
    using System.ComponentModel;

    /// <summary>
    /// Rule registered under code "WY"; it adds nothing to the cleanup behaviour it inherits.
    /// </summary>
    [RuleCode("WY"), LicenseProvider(typeof(HardwareLicenseProvider))]
    internal class ExtraSixRule : CleanupCardRule
    {
        static ExtraSixRule()
        {
            LicenseManager.Validate(typeof(ExtraSixRule));
        }

        public ExtraSixRule()
        {
        }
    }
}
