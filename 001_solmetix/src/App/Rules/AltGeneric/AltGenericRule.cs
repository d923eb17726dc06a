/*
 * Card-name cleaner registered under code "QC". It inherits all of its behaviour from
 * CardNameCleaner unchanged.
 */
namespace App.Rules.AltGeneric
{
    using App.Attributes;
    using CardNameCleaning;
    using System.ComponentModel;

    [RuleCode("QC"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class AltGenericRule : CardNameCleaner
    {
        static AltGenericRule()
        {
            LicenseManager.Validate(typeof(AltGenericRule));
        }

        public AltGenericRule()
        {
        }
    }
}
