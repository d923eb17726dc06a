/*
 * Base class for card rules. Every Try* hook returns false and leaves the number untouched, and
 * ParseName returns null, until a subclass overrides it. NumberToLetter and StripSeparators are
 * the shared helpers overrides use to rebuild a number from a card field. Each hook takes the
 * number by ref, so an override can rewrite it. The bool result tells whether the rule applied.
 */
namespace App.Rules.Core
{
    using AG;
    using System;
    using System.ComponentModel;
    using System.Text.RegularExpressions;

    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal abstract class CardRuleBase
    {
        static CardRuleBase()
        {
            LicenseManager.Validate(typeof(CardRuleBase));
        }

        protected CardRuleBase()
        {
        }

        /// <summary>
        /// Maps a two-digit count of 1–26 to an uppercase letter through 64 + n: "01" gives "A",
        /// "05" gives "E" and "26" gives "Z". Anything else comes back unchanged: a single
        /// character, "00", "27", or text that does not parse. Because int.TryParse is used, a
        /// longer string such as "012" would also map, to "L".
        /// </summary>
        protected string NumberToLetter(string value)
        {
            int number;
            if (value.Length < 2)
            {
                return value;
            }
            if (int.TryParse(value, out number) && (number >= 1) && (number <= 26))
            {
                value = Convert.ToChar(number + 64).ToString();
                return value;
            }
            return value;
        }

        /// <summary>
        /// The default gives no name, so callers must handle null.
        /// </summary>
        public virtual App.Models.PersonName ParseName(string text)
        {
            return null;
        }

        /// <summary>
        /// The default hooks from here to TryParseTwoPart, plus the four- and five-part ones below,
        /// all report "not applied" and leave number as it was.
        /// </summary>
        public virtual bool TryMatchKeyword(IdentityCardPresenter card, ref string number)
        {
            return false;
        }

        public virtual bool TryCleanNumber(IdentityCardPresenter card, ref string number)
        {
            return false;
        }

        public virtual bool TryNormalizeCard(IdentityCardPresenter card, ref string number)
        {
            return false;
        }

        public virtual bool TryParseSevenPart(IdentityCardPresenter card, ref string number)
        {
            return false;
        }

        public virtual bool TryParseThreePart(IdentityCardPresenter card, ref string number)
        {
            return false;
        }

        public virtual bool TryParseSixPart(IdentityCardPresenter card, ref string number)
        {
            return false;
        }

        public virtual bool TryParseTwoPart(IdentityCardPresenter card, ref string number)
        {
            return false;
        }

        /// <summary>
        /// For example, "ab 12-X3" becomes "12X3". Lowercase letters and digits outside 0-9 (such
        /// as other-script digits) are removed as well.
        /// </summary>
        protected string StripSeparators(string text)
        {
            // Removes every run of characters that is not an uppercase or other letter or a digit,
            // including spaces.
            return Regex.Replace(text, "[^\\p{Lu}\\p{Lo}0-9]+", "");
        }

        public virtual bool TryParseFourPart(IdentityCardPresenter card, ref string number)
        {
            return false;
        }

        public virtual bool TryParseFivePart(IdentityCardPresenter card, ref string number)
        {
            return false;
        }
    }
}
