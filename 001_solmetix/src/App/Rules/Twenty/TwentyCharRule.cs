/*
 * Rule with code "NY". It accepts a stripped card field of exactly twenty characters and maps a
 * leading 01–26 pair to a letter.
 */
namespace App.Rules.Twenty
{
    using AG;
    using App.Attributes;
    using App.Rules.Cleanup;
    using System.ComponentModel;

    [RuleCode("NY"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class TwentyCharRule : CleanupCardRule
    {
        static TwentyCharRule()
        {
            LicenseManager.Validate(typeof(TwentyCharRule));
        }

        public TwentyCharRule()
        {
        }

        public override bool TryNormalizeCard(IdentityCardPresenter card, ref string number)
        {
            number = this.StripSeparators(card.GetField(new string[] { @"اﻷب", "اﻷب" }));
            // With the next test, only exactly 20 characters are accepted, and number already
            // holds the stripped field on rejection.
            if (number.Length < 9)
            {
                return false;
            }
            if (number.Length != 20)
            {
                return false;
            }
            // For example, a field starting "03" followed by 18 more characters becomes "C" plus
            // those 18, 19 characters in all.
            number = base.NumberToLetter(number.Substring(0, 2)) + number.Substring(2, number.Length - 2);
            return true;
        }
    }
}
