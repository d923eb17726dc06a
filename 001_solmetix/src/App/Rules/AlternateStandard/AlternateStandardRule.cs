/*
 * Card-name cleaner registered under code "NS". It inherits CardNameCleaner's behaviour without
 * adding or overriding anything.
 */
namespace App.Rules.AlternateStandard
{
    using App.Attributes;
    using CardNameCleaning;
    using System.ComponentModel;

    [RuleCode("NS"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class AlternateStandardRule : CardNameCleaner
    {
        static AlternateStandardRule()
        {
            LicenseManager.Validate(typeof(AlternateStandardRule));
        }

        public AlternateStandardRule()
        {
        }
    }
}
