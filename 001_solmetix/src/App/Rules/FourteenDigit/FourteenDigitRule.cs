/*
 * Rule with code "WI". It rebuilds the number from a card field of at least 14 characters after
 * stripping, mapping a leading 01–26 to a letter.
 */
namespace App.Rules.FourteenDigit
{
    using AG;
    using App.Attributes;
    using App.Rules.Cleanup;
    using System.ComponentModel;

    [RuleCode("WI"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class FourteenDigitRule : CleanupCardRule
    {
        static FourteenDigitRule()
        {
            LicenseManager.Validate(typeof(FourteenDigitRule));
        }

        public FourteenDigitRule()
        {
        }

        public override bool TryNormalizeCard(IdentityCardPresenter card, ref string number)
        {
            number = this.StripSeparators(card.GetField(new string[] { @"اﻷب", "اﻷب" }));
            // The number is overwritten with the stripped field before this check, so a short
            // field still replaces it.
            if (number.Length < 14)
            {
                return false;
            }
            // For example, "26123456789012" gives "Z123456789012".
            number = base.NumberToLetter(number.Substring(0, 2)) + number.Substring(2, number.Length - 2);
            return true;
        }
    }
}
