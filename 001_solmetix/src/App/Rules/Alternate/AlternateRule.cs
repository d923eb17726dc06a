/*
 * Card-name cleaner registered under code "NU". It adds nothing to the CardNameCleaner behaviour
 * it inherits.
 */
namespace App.Rules.Alternate
{
    using App.Attributes;
    using CardNameCleaning;
    using System.ComponentModel;

    [RuleCode("NU"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class AlternateRule : CardNameCleaner
    {
        static AlternateRule()
        {
            LicenseManager.Validate(typeof(AlternateRule));
        }

        public AlternateRule()
        {
        }
    }
}
