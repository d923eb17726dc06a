/*
 * Card-name cleaner registered under code "PE". It adds nothing to the CardNameCleaner behaviour
 * it inherits.
 */
namespace App.Rules.AltSpare
{
    using App.Attributes;
    using CardNameCleaning;
    using System.ComponentModel;

    [RuleCode("PE"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class AltSpareRule : CardNameCleaner
    {
        static AltSpareRule()
        {
            LicenseManager.Validate(typeof(AltSpareRule));
        }

        public AltSpareRule()
        {
        }
    }
}
