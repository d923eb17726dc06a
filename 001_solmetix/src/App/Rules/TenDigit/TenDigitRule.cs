/*
 * Rule with code "OH". It accepts a stripped card field of exactly ten characters and turns each
 * of its first two digit pairs into a letter.
 */
namespace App.Rules.TenDigit
{
    using AG;
    using App.Attributes;
    using App.Rules.Cleanup;
    using System.ComponentModel;

    [RuleCode("OH"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class TenDigitRule : CleanupCardRule
    {
        static TenDigitRule()
        {
            LicenseManager.Validate(typeof(TenDigitRule));
        }

        public TenDigitRule()
        {
        }

        public override bool TryNormalizeCard(IdentityCardPresenter card, ref string number)
        {
            number = this.StripSeparators(card.GetField(new string[] { @"اﻷب", "اﻷب" }));
            // Together with the next test, only a length of exactly 10 gets through. The stripped
            // field has already overwritten number either way.
            if (number.Length < 9)
            {
                return false;
            }
            if (number.Length != 10)
            {
                return false;
            }
            // For example, "0102345678" gives "A" + "B" + "345678", which is "AB345678". A pair
            // outside 01–26 stays as digits.
            number = base.NumberToLetter(number.Substring(0, 2)) + base.NumberToLetter(number.Substring(2, 2)) + number.Substring(4, number.Length - 4);
            return true;
        }
    }
}
