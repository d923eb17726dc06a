/*
 * Card-name cleaner registered under code "SK". It adds nothing to the CardNameCleaner behaviour
 * it inherits.
 */
namespace App.Rules.AltOther
{
    using App.Attributes;
    using CardNameCleaning;
    using System.ComponentModel;

    [RuleCode("SK"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class AltOtherRule : CardNameCleaner
    {
        static AltOtherRule()
        {
            LicenseManager.Validate(typeof(AltOtherRule));
        }

        public AltOtherRule()
        {
        }
    }
}
