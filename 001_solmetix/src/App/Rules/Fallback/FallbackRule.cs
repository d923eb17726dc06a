namespace App.Rules.Fallback
{
    using App.Attributes;
    using App.Rules.Cleanup;
    using Licensing2;
    using System.ComponentModel;

    /// <summary>
    /// Rule registered under code "OK"; it adds nothing to the cleanup behaviour it inherits.
    /// </summary>
    [RuleCode("OK"), LicenseProvider(typeof(HardwareLicenseProvider))]
    internal class FallbackRule : CleanupCardRule
    {
        static FallbackRule()
        {
            LicenseManager.Validate(typeof(FallbackRule));
        }

        public FallbackRule()
        {
        }
    }
}
