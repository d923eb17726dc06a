/*
 * Rule with code "NJ". Like the CleanupCardRule variants, it formats numbers, and it also rebuilds
 * the number from a card field of at least 15 characters.
 */
namespace App.Rules.LongId
{
    using AG;
    using App.Attributes;
    using App.Rules.Cleanup;
    using System.ComponentModel;

    [RuleCode("NJ"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class LongIdRule : CleanupCardRule
    {
        static LongIdRule()
        {
            LicenseManager.Validate(typeof(LongIdRule));
        }

        public LongIdRule()
        {
        }

        public override bool TryNormalizeCard(IdentityCardPresenter card, ref string number)
        {
            number = this.StripSeparators(card.GetField(new string[] { @"اﻷب", "اﻷب" }));
            // The stripped field has already replaced number, even when this check rejects it.
            if (number.Length < 15)
            {
                return false;
            }
            // For example, "12345678901234567" gives "L345678901234567", since "12" maps to "L".
            number = base.NumberToLetter(number.Substring(0, 2)) + number.Substring(2, number.Length - 2);
            return true;
        }
    }
}
