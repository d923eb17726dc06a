/*
 * Card-name cleaner registered under code "NT". It inherits CardNameCleaner's behaviour with no
 * overrides.
 */
namespace App.Rules.AlternatePlain
{
    using App.Attributes;
    using CardNameCleaning;
    using System.ComponentModel;

    [RuleCode("NT"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class AlternatePlainRule : CardNameCleaner
    {
        static AlternatePlainRule()
        {
            LicenseManager.Validate(typeof(AlternatePlainRule));
        }

        public AlternatePlainRule()
        {
        }
    }
}
