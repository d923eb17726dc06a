/*
 * Card-name cleaner registered under code "YT". It inherits CardNameCleaner's behaviour without
 * any overrides.
 */
namespace App.Rules.AlternateExtra
{
    using App.Attributes;
    using CardNameCleaning;
    using System.ComponentModel;

    [RuleCode("YT"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class AlternateExtraRule : CardNameCleaner
    {
        static AlternateExtraRule()
        {
            LicenseManager.Validate(typeof(AlternateExtraRule));
        }

        public AlternateExtraRule()
        {
        }
    }
}
