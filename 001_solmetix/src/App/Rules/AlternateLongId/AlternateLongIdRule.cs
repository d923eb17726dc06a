/*
 * Card-name cleaner with code "ON". It rebuilds the number from a card field of at least 15
 * characters and turns a leading two-digit 01–26 into a letter.
 */
namespace App.Rules.AlternateLongId
{
    using AG;
    using App.Attributes;
    using CardNameCleaning;
    using System.ComponentModel;

    [RuleCode("ON"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class AlternateLongIdRule : CardNameCleaner
    {
        static AlternateLongIdRule()
        {
            LicenseManager.Validate(typeof(AlternateLongIdRule));
        }

        public AlternateLongIdRule()
        {
        }

        public override bool TryNormalizeCard(IdentityCardPresenter card, ref string number)
        {
            number = this.StripSeparators(card.GetField(new string[] { @"اﻷب", "اﻷب" }));
            // The incoming number is ignored and already replaced by the stripped field, so it
            // stays overwritten even when this returns false.
            if (number.Length < 15)
            {
                return false;
            }
            // For example, "01 2345-6789012345" strips to "0123456789012345", and "01" becomes
            // "A", giving "A23456789012345". A prefix outside 01–26 is kept as is.
            number = base.NumberToLetter(number.Substring(0, 2)) + number.Substring(2, number.Length - 2);
            return true;
        }
    }
}
