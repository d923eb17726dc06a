/*
 * Defines card rules for individual jurisdictions, each tagged with a RuleCode and checked against
 * its license provider in a static constructor the first time the type is used. Most derive from
 * CleanupCardRule; several derive instead from CardNameCleaner, whose TryMatchKeyword strips city,
 * jurisdiction and postal code text out of a name. The TryNormalizeCard overrides share one
 * pattern: fetch the card number under two pooled field keys, pass it through StripSeparators,
 * reject it by a per-jurisdiction length gate, then pass the first two characters through
 * NumberToLetter, with extra cases for Illinois and Minnesota. The Colorado rule fills name parts
 * for AamvaPdf417 cards from the full name when the dedicated field is empty, and the California
 * rule hands full names to NameSplitter, which splits them on delimiters or on spaces.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using AG;
using App.Attributes;
using App.Models;
using App.Rules.Cleanup;
using App.Rules.Core;

namespace JurisdictionAS
{
    /// <summary>
    /// Registered under code AS. It adds nothing to CleanupCardRule, so all card handling comes
    /// from the base class.
    /// </summary>
    [LicenseProvider(typeof(TALNOZO.jBN))]
    [RuleCode("AS")]
    internal class AsCardRule : CleanupCardRule
    {
        /// <summary>
        /// Runs once, before the type is first used. LicenseManager.Validate throws a
        /// LicenseException when no valid license is granted, which surfaces as a
        /// TypeInitializationException and leaves the type unusable for the rest of the application
        /// domain. Every rule class below repeats this pattern.
        /// </summary>
        static AsCardRule()
        {
            LicenseManager.Validate(typeof(AsCardRule));
        }
    }
}

namespace JurisdictionAZ
{
    /// <summary>
    /// Arizona rule that overrides only card-number normalization.
    /// </summary>
    [RuleCode("AZ")]
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal class AzCardRule : CleanupCardRule
    {
        /// <summary>
        /// Normalizes the card number for Arizona.
        /// </summary>
        /// <param name="card">Identity Card data</param>
        /// <param name="parsedField">Value to be updated</param>
        /// <returns>Success or Fail</returns>
        public override bool TryNormalizeCard(IdentityCardPresenter card, ref string parsedField)
        {
            // parsedField is assigned before any check, so a caller that gets false still receives
            // the stripped value rather than the original one.
            parsedField = StripSeparators(card.GetField(new string[] { StringPool.ResourceStrings.GetString(2448), StringPool.ResourceStrings.GetString(8698) }));
            // With the check below, only a stripped length of exactly 10 passes. A length of 9
            // clears this test but fails the next one, and 11 also fails the next one.
            if (parsedField.Length < 9)
            {
                return false;
            }

            if (parsedField.Length != 10)
            {
                return false;
            }

            // Worked example: for a 10-character value, the first 2 characters go through
            // NumberToLetter and the other 8 are appended unchanged. The length gate guarantees
            // that Substring(0, 2) has two characters to take.
            parsedField = NumberToLetter(parsedField.Substring(0, 2)) + parsedField.Substring(2, parsedField.Length - 2);
            return true;
        }

        static AzCardRule()
        {
            LicenseManager.Validate(typeof(AzCardRule));
        }
    }
}

namespace JurisdictionAR
{
    /// <summary>
    /// Arkansas code with no overrides; behaves exactly as CleanupCardRule.
    /// </summary>
    [RuleCode("AR")]
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal class ArCardRule : CleanupCardRule
    {
        static ArCardRule()
        {
            LicenseManager.Validate(typeof(ArCardRule));
        }
    }
}

namespace JurisdictionBC
{
    /// <summary>
    /// Derives from CardNameCleaner rather than CleanupCardRule, so TryMatchKeyword scrubs address
    /// text from names. It adds nothing else.
    /// </summary>
    [LicenseProvider(typeof(TALNOZO.jBN))]
    [RuleCode("BC")]
    internal class BcCardRule : CardNameCleaning.CardNameCleaner
    {
        static BcCardRule()
        {
            LicenseManager.Validate(typeof(BcCardRule));
        }
    }
}

namespace JurisdictionCA
{
    /// <summary>
    /// California rule that normalizes card numbers of at least 8 characters and sends full-name
    /// parsing through NameSplitter.
    /// </summary>
    [RuleCode("CA")]
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal class CaCardRule : CleanupCardRule
    {
        /// <summary>
        /// Normalizes the card number for California.
        /// </summary>
        /// <param name="card">Identity Card data</param>
        /// <param name="parsedField">Value to be updated</param>
        /// <returns>Success or Fail</returns>
        public override bool TryNormalizeCard(IdentityCardPresenter card, ref string parsedField)
        {
            parsedField = StripSeparators(card.GetField(new string[] { StringPool.ResourceStrings.GetString(2448), StringPool.ResourceStrings.GetString(8698) }));
            // There is no upper bound. A stripped length of 8 or more is converted, and 7 returns
            // false with parsedField left as the stripped value.
            if (parsedField.Length < 8)
            {
                return false;
            }

            parsedField = NumberToLetter(parsedField.Substring(0, 2)) + parsedField.Substring(2, parsedField.Length - 2);
            return true;
        }

        /// <summary>
        /// Replaces the base name parsing with NameSplitter.ParseFullName, so the comma,
        /// dollar-sign and at-sign splitting rules there apply to California names.
        /// </summary>
        public override PersonName ParseName(string name)
        {
            return NameParsing.NameSplitter.ParseFullName(name);
        }

        static CaCardRule()
        {
            LicenseManager.Validate(typeof(CaCardRule));
        }
    }
}

namespace CardNameCleaning
{
    /// <summary>
    /// Base for rules that scrub address text out of name fields. Derived rules inherit
    /// TryMatchKeyword and can call CleanName directly.
    /// </summary>
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal class CardNameCleaner : CardRuleBase
    {
        /// <summary>
        /// Always returns true and replaces the incoming parsedField with its cleaned form. A null
        /// parsedField makes CleanName throw instead of producing false.
        /// </summary>
        public override bool TryMatchKeyword(IdentityCardPresenter card, ref string parsedField)
        {
            parsedField = CleanName(card, parsedField);
            return true;
        }

        /// <summary>
        /// Removes the city, jurisdiction and postal code text from a name.
        /// </summary>
        /// <param name="card">Identity Card data</param>
        /// <param name="name">Name to clean</param>
        /// <returns>The cleaned name</returns>
        protected string CleanName(IdentityCardPresenter card, string name)
        {
            // The exception's parameter name comes from the string pool, like every other literal
            // here.
            if (name == null)
            {
                throw new ArgumentNullException(StringPool.ResourceStrings.GetString(10570));
            }

            // Removals go from longest to shortest: separator, city, separator, jurisdiction,
            // separator, postal code; then the same without the postal code; then separator and
            // city alone. Running the city-only removal first would break up the longer forms and
            // leave the jurisdiction and postal code in the name. Each Replace removes every
            // occurrence, and the final Trim strips IdentityCardPresenter.TrimChars from both
            // ends.
            return name.Replace(StringPool.ResourceStrings.GetString(3496) + card.City + StringPool.ResourceStrings.GetString(3496) + card.JurisdictionCode + StringPool.ResourceStrings.GetString(3496) + card.PostalCode, "")
                .Replace(StringPool.ResourceStrings.GetString(3496) + card.City + StringPool.ResourceStrings.GetString(3496) + card.JurisdictionCode, "")
                .Replace(StringPool.ResourceStrings.GetString(3496) + card.City, "")
                .Trim(IdentityCardPresenter.TrimChars);
        }

        static CardNameCleaner()
        {
            LicenseManager.Validate(typeof(CardNameCleaner));
        }
    }
}

namespace JurisdictionCO
{
    /// <summary>
    /// Colorado rule that accepts short card numbers. For AAMVA PDF417 cards, it fills name parts
    /// from the full name when their own field is empty.
    /// </summary>
    [RuleCode("CO")]
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal class CoCardRule : CleanupCardRule
    {
        /// <summary>
        /// Normalizes the card number for Colorado.
        /// </summary>
        /// <param name="card">Identity Card data</param>
        /// <param name="parsedField">Value to be updated</param>
        /// <returns>Success or Fail</returns>
        public override bool TryNormalizeCard(IdentityCardPresenter card, ref string parsedField)
        {
            parsedField = StripSeparators(card.GetField(new string[] { StringPool.ResourceStrings.GetString(2448), StringPool.ResourceStrings.GetString(8698) }));
            // With the check below, only stripped lengths 2 through 8 pass: a length of 1 fails
            // here, and 9 or more fails below. The lower bound also keeps Substring(0, 2) in
            // range.
            if (parsedField.Length < 2)
            {
                return false;
            }

            if (parsedField.Length >= 9)
            {
                return false;
            }

            parsedField = NumberToLetter(parsedField.Substring(0, 2)) + parsedField.Substring(2, parsedField.Length - 2);
            return true;
        }

        /// <summary>
        /// Cards from other parsers defer to the base rule. For AamvaPdf417 cards, a non-empty
        /// dedicated field wins, and the first piece of the full name is used only when that field
        /// is empty. The method returns true even if the value stays empty.
        /// </summary>
        public override bool TryParseThreePart(IdentityCardPresenter card, ref string parsedField)
        {
            if (card.ParserType != ParserType.AamvaPdf417)
            {
                return base.TryParseThreePart(card, ref parsedField);
            }

            string value = card.GetField(new string[] { StringPool.ResourceStrings.GetString(2390) }).Trim();
            string fullName = card.GetField(new string[] { StringPool.ResourceStrings.GetString(2436) }).Trim();
            // The full name is cleaned before it is tested for emptiness, so a name that
            // CleanFullName reduces to nothing skips the fallback.
            fullName = IdentityCardPresenter.CleanFullName(fullName);
            if (string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(fullName))
            {
                // Comma, dollar sign, at sign and space all count as breaks, and the split stops
                // at three pieces, with the third carrying the rest. Example: "DOE,JOHN MICHAEL"
                // gives ["DOE", "JOHN", "MICHAEL"], so the value becomes "DOE".
                string[] parts = fullName.Split(new char[] { ',', '$', '@', ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length != 0)
                {
                    value = parts[0].Trim(IdentityCardPresenter.TrimChars);
                }
            }

            parsedField = value;
            return true;
        }

        /// <summary>
        /// Same shape as TryParseThreePart, but it reads a different dedicated field and falls back
        /// to the last of up to three full-name pieces.
        /// </summary>
        public override bool TryParseFourPart(IdentityCardPresenter card, ref string parsedField)
        {
            if (card.ParserType != ParserType.AamvaPdf417)
            {
                return base.TryParseFourPart(card, ref parsedField);
            }

            string value = card.GetField(new string[] { StringPool.ResourceStrings.GetString(2370) }).Trim();
            string fullName = card.GetField(new string[] { StringPool.ResourceStrings.GetString(2436) }).Trim();
            // Unlike the three-part case, the cleaned full name is also trimmed of TrimChars here
            // and is not tested for emptiness. An empty full name splits into zero pieces and
            // leaves the value empty.
            fullName = IdentityCardPresenter.CleanFullName(fullName).Trim(IdentityCardPresenter.TrimChars);
            if (string.IsNullOrEmpty(value))
            {
                string[] parts = fullName.Split(new char[] { ',', '$', '@', ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length != 0)
                {
                    // Because the split stops at three pieces, the last piece can hold several
                    // words. "DOE JOHN MICHAEL LEE" gives ["DOE", "JOHN", "MICHAEL LEE"], so the
                    // value is "MICHAEL LEE". "DOE,JOHN" gives "JOHN".
                    value = parts[parts.Length - 1].Trim(IdentityCardPresenter.TrimChars);
                }
            }

            parsedField = value;
            return true;
        }

        /// <summary>
        /// Reads a third dedicated field and falls back to the middle piece of the full name.
        /// </summary>
        public override bool TryParseFivePart(IdentityCardPresenter card, ref string parsedField)
        {
            if (card.ParserType != ParserType.AamvaPdf417)
            {
                return base.TryParseFivePart(card, ref parsedField);
            }

            string value = card.GetField(new string[] { StringPool.ResourceStrings.GetString(2412) }).Trim();
            string fullName = card.GetField(new string[] { StringPool.ResourceStrings.GetString(2436) }).Trim();
            fullName = IdentityCardPresenter.CleanFullName(fullName).Trim(IdentityCardPresenter.TrimChars);
            if (string.IsNullOrEmpty(value))
            {
                string[] parts = fullName.Split(new char[] { ',', '$', '@', ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                // The middle piece is taken only when there are three pieces. "DOE,JOHN" leaves
                // the value empty, while "DOE,JOHN,MICHAEL" gives "JOHN".
                if (parts.Length > 2)
                {
                    value = parts[1].Trim(IdentityCardPresenter.TrimChars);
                }
            }

            parsedField = value;
            return true;
        }

        static CoCardRule()
        {
            LicenseManager.Validate(typeof(CoCardRule));
        }
    }
}

namespace JurisdictionCT
{
    /// <summary>
    /// Connecticut code with no overrides of its own.
    /// </summary>
    [RuleCode("CT")]
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal class CtCardRule : CleanupCardRule
    {
        static CtCardRule()
        {
            LicenseManager.Validate(typeof(CtCardRule));
        }
    }
}

namespace JurisdictionDE
{
    [RuleCode("DE")]
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal class DeCardRule : CleanupCardRule
    {
        static DeCardRule()
        {
            LicenseManager.Validate(typeof(DeCardRule));
        }
    }
}

namespace JurisdictionDC
{
    [RuleCode("DC")]
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal class DcCardRule : CleanupCardRule
    {
        static DcCardRule()
        {
            LicenseManager.Validate(typeof(DcCardRule));
        }
    }
}

namespace JurisdictionFL
{
    /// <summary>
    /// Florida rule that overrides only card-number normalization.
    /// </summary>
    [RuleCode("FL")]
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal class FlCardRule : CleanupCardRule
    {
        /// <summary>
        /// Normalizes the card number for Florida.
        /// </summary>
        /// <param name="card">Identity Card data</param>
        /// <param name="parsedField">Value to be updated</param>
        /// <returns>Success or Fail</returns>
        public override bool TryNormalizeCard(IdentityCardPresenter card, ref string parsedField)
        {
            parsedField = StripSeparators(card.GetField(new string[] { StringPool.ResourceStrings.GetString(2448), StringPool.ResourceStrings.GetString(8698) }));
            // At least 13 stripped characters are required, and longer values are not cut. A
            // 15-character value is converted with all 15 characters kept.
            if (parsedField.Length < 13)
            {
                return false;
            }

            parsedField = NumberToLetter(parsedField.Substring(0, 2)) + parsedField.Substring(2, parsedField.Length - 2);
            return true;
        }

        static FlCardRule()
        {
            LicenseManager.Validate(typeof(FlCardRule));
        }
    }
}

namespace JurisdictionGA
{
    [RuleCode("GA")]
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal class GaCardRule : CleanupCardRule
    {
        static GaCardRule()
        {
            LicenseManager.Validate(typeof(GaCardRule));
        }
    }
}

namespace JurisdictionGU
{
    [LicenseProvider(typeof(TALNOZO.jBN))]
    [RuleCode("GU")]
    internal class GuCardRule : CleanupCardRule
    {
        static GuCardRule()
        {
            LicenseManager.Validate(typeof(GuCardRule));
        }
    }
}

namespace JurisdictionHI
{
    /// <summary>
    /// Hawaii rule that overrides only card-number normalization.
    /// </summary>
    [RuleCode("HI")]
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal class HiCardRule : CleanupCardRule
    {
        /// <summary>
        /// Normalizes the card number for Hawaii.
        /// </summary>
        /// <param name="card">Identity Card data</param>
        /// <param name="parsedField">Value to be updated</param>
        /// <returns>Success or Fail</returns>
        public override bool TryNormalizeCard(IdentityCardPresenter card, ref string parsedField)
        {
            parsedField = StripSeparators(card.GetField(new string[] { StringPool.ResourceStrings.GetString(2448), StringPool.ResourceStrings.GetString(8698) }));
            // As for Arizona, the two checks together accept only a stripped length of exactly 10.
            if (parsedField.Length < 9)
            {
                return false;
            }

            if (parsedField.Length != 10)
            {
                return false;
            }

            parsedField = NumberToLetter(parsedField.Substring(0, 2)) + parsedField.Substring(2, parsedField.Length - 2);
            return true;
        }

        static HiCardRule()
        {
            LicenseManager.Validate(typeof(HiCardRule));
        }
    }
}

namespace JurisdictionID
{
    [RuleCode("ID")]
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal class IdCardRule : CleanupCardRule
    {
        static IdCardRule()
        {
            LicenseManager.Validate(typeof(IdCardRule));
        }
    }
}

namespace JurisdictionIL
{
    /// <summary>
    /// Illinois rule with a length floor and one pass-through case.
    /// </summary>
    [LicenseProvider(typeof(TALNOZO.jBN))]
    [RuleCode("IL")]
    internal class IlCardRule : CleanupCardRule
    {
        /// <summary>
        /// Normalizes the card number for Illinois.
        /// </summary>
        /// <param name="card">Identity Card data</param>
        /// <param name="parsedField">Value to be updated</param>
        /// <returns>Success or Fail</returns>
        public override bool TryNormalizeCard(IdentityCardPresenter card, ref string parsedField)
        {
            parsedField = StripSeparators(card.GetField(new string[] { StringPool.ResourceStrings.GetString(2448), StringPool.ResourceStrings.GetString(8698) }));
            // A length below 12 is rejected. At exactly 12, the value is returned as stripped if
            // it starts or ends with a letter. A 12-character value without a letter at either
            // end, and any longer value, goes through NumberToLetter.
            if (parsedField.Length < 12)
            {
                return false;
            }

            if (parsedField.Length == 12)
            {
                if (char.IsLetter(parsedField.First()) || char.IsLetter(parsedField.Last()))
                {
                    return true;
                }
            }

            parsedField = NumberToLetter(parsedField.Substring(0, 2)) + parsedField.Substring(2, parsedField.Length - 2);
            return true;
        }

        static IlCardRule()
        {
            LicenseManager.Validate(typeof(IlCardRule));
        }
    }
}

namespace JurisdictionIN
{
    /// <summary>
    /// Indiana rule that overrides only card-number normalization.
    /// </summary>
    [LicenseProvider(typeof(TALNOZO.jBN))]
    [RuleCode("IN")]
    internal class InCardRule : CleanupCardRule
    {
        /// <summary>
        /// Normalizes the card number for Indiana.
        /// </summary>
        /// <param name="card">Identity Card data</param>
        /// <param name="parsedField">Value to be updated</param>
        /// <returns>Success or Fail</returns>
        public override bool TryNormalizeCard(IdentityCardPresenter card, ref string parsedField)
        {
            parsedField = StripSeparators(card.GetField(new string[] { StringPool.ResourceStrings.GetString(2448), StringPool.ResourceStrings.GetString(8698) }));
            // Only a stripped length of exactly 11 passes: 10 clears this check but fails the next
            // one.
            if (parsedField.Length < 10)
            {
                return false;
            }

            if (parsedField.Length != 11)
            {
                return false;
            }

            parsedField = NumberToLetter(parsedField.Substring(0, 2)) + parsedField.Substring(2, parsedField.Length - 2);
            return true;
        }

        static InCardRule()
        {
            LicenseManager.Validate(typeof(InCardRule));
        }
    }
}

namespace JurisdictionIA
{
    [RuleCode("IA")]
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal class IaCardRule : CleanupCardRule
    {
        static IaCardRule()
        {
            LicenseManager.Validate(typeof(IaCardRule));
        }
    }
}

namespace JurisdictionKS
{
    /// <summary>
    /// Kansas rule that overrides only card-number normalization.
    /// </summary>
    [RuleCode("KS")]
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal class KsCardRule : CleanupCardRule
    {
        /// <summary>
        /// Normalizes the card number for Kansas.
        /// </summary>
        /// <param name="card">Identity Card data</param>
        /// <param name="parsedField">Value to be updated</param>
        /// <returns>Success or Fail</returns>
        public override bool TryNormalizeCard(IdentityCardPresenter card, ref string parsedField)
        {
            parsedField = StripSeparators(card.GetField(new string[] { StringPool.ResourceStrings.GetString(2448), StringPool.ResourceStrings.GetString(8698) }));
            // Together the two checks accept only a stripped length of exactly 10.
            if (parsedField.Length < 9)
            {
                return false;
            }

            if (parsedField.Length != 10)
            {
                return false;
            }

            parsedField = NumberToLetter(parsedField.Substring(0, 2)) + parsedField.Substring(2, parsedField.Length - 2);
            return true;
        }

        static KsCardRule()
        {
            LicenseManager.Validate(typeof(KsCardRule));
        }
    }
}

namespace JurisdictionKY
{
    /// <summary>
    /// Kentucky rule that overrides only card-number normalization.
    /// </summary>
    [LicenseProvider(typeof(TALNOZO.jBN))]
    [RuleCode("KY")]
    internal class KyCardRule : CleanupCardRule
    {
        /// <summary>
        /// Normalizes the card number for Kentucky.
        /// </summary>
        /// <param name="card">Identity Card data</param>
        /// <param name="parsedField">Value to be updated</param>
        /// <returns>Success or Fail</returns>
        public override bool TryNormalizeCard(IdentityCardPresenter card, ref string parsedField)
        {
            parsedField = StripSeparators(card.GetField(new string[] { StringPool.ResourceStrings.GetString(2448), StringPool.ResourceStrings.GetString(8698) }));
            // A stripped length of 9 or more is converted, with no upper bound.
            if (parsedField.Length < 9)
            {
                return false;
            }

            parsedField = NumberToLetter(parsedField.Substring(0, 2)) + parsedField.Substring(2, parsedField.Length - 2);
            return true;
        }

        static KyCardRule()
        {
            LicenseManager.Validate(typeof(KyCardRule));
        }
    }
}

namespace JurisdictionLB
{
    /// <summary>
    /// Combines the name scrubbing inherited from CardNameCleaner with its own card-number rule.
    /// </summary>
    [LicenseProvider(typeof(TALNOZO.jBN))]
    [RuleCode("LB")]
    internal class LbCardRule : CardNameCleaning.CardNameCleaner
    {
        public override bool TryNormalizeCard(IdentityCardPresenter card, ref string parsedField)
        {
            parsedField = StripSeparators(card.GetField(new string[] { StringPool.ResourceStrings.GetString(2448), StringPool.ResourceStrings.GetString(8698) }));
            // Requires at least 10 stripped characters, and longer values pass unchanged in
            // length.
            if (parsedField.Length < 10)
            {
                return false;
            }

            parsedField = NumberToLetter(parsedField.Substring(0, 2)) + parsedField.Substring(2, parsedField.Length - 2);
            return true;
        }

        static LbCardRule()
        {
            LicenseManager.Validate(typeof(LbCardRule));
        }
    }
}

namespace JurisdictionLA
{
    [RuleCode("LA")]
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal class LaCardRule : CleanupCardRule
    {
        static LaCardRule()
        {
            LicenseManager.Validate(typeof(LaCardRule));
        }
    }
}

namespace JurisdictionME
{
    [RuleCode("ME")]
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal class MeCardRule : CleanupCardRule
    {
        static MeCardRule()
        {
            LicenseManager.Validate(typeof(MeCardRule));
        }
    }
}

namespace JurisdictionMB
{
    /// <summary>
    /// Uses CardNameCleaner's name scrubbing and nothing else.
    /// </summary>
    [RuleCode("MB")]
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal class MbCardRule : CardNameCleaning.CardNameCleaner
    {
        static MbCardRule()
        {
            LicenseManager.Validate(typeof(MbCardRule));
        }
    }
}

namespace JurisdictionMD
{
    /// <summary>
    /// Maryland rule that overrides only card-number normalization.
    /// </summary>
    [RuleCode("MD")]
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal class MdCardRule : CleanupCardRule
    {
        /// <summary>
        /// Normalizes the card number for Maryland.
        /// </summary>
        /// <param name="card">Identity Card data</param>
        /// <param name="parsedField">Value to be updated</param>
        /// <returns>Success or Fail</returns>
        public override bool TryNormalizeCard(IdentityCardPresenter card, ref string parsedField)
        {
            parsedField = StripSeparators(card.GetField(new string[] { StringPool.ResourceStrings.GetString(2448), StringPool.ResourceStrings.GetString(8698) }));
            // Requires at least 13 stripped characters. The conversion below touches only the
            // first two.
            if (parsedField.Length < 13)
            {
                return false;
            }

            parsedField = NumberToLetter(parsedField.Substring(0, 2)) + parsedField.Substring(2, parsedField.Length - 2);
            return true;
        }

        static MdCardRule()
        {
            LicenseManager.Validate(typeof(MdCardRule));
        }
    }
}

namespace JurisdictionMA
{
    /// <summary>
    /// Massachusetts rule that overrides only card-number normalization.
    /// </summary>
    [LicenseProvider(typeof(TALNOZO.jBN))]
    [RuleCode("MA")]
    internal class MaCardRule : CleanupCardRule
    {
        /// <summary>
        /// Normalizes the card number for Massachusetts.
        /// </summary>
        /// <param name="card">Identity Card data</param>
        /// <param name="parsedField">Value to be updated</param>
        /// <returns>Success or Fail</returns>
        public override bool TryNormalizeCard(IdentityCardPresenter card, ref string parsedField)
        {
            parsedField = StripSeparators(card.GetField(new string[] { StringPool.ResourceStrings.GetString(2448), StringPool.ResourceStrings.GetString(8698) }));
            // Together the two checks accept only a stripped length of exactly 10.
            if (parsedField.Length < 9)
            {
                return false;
            }

            if (parsedField.Length != 10)
            {
                return false;
            }

            parsedField = NumberToLetter(parsedField.Substring(0, 2)) + parsedField.Substring(2, parsedField.Length - 2);
            return true;
        }

        static MaCardRule()
        {
            LicenseManager.Validate(typeof(MaCardRule));
        }
    }
}

namespace JurisdictionMI
{
    /// <summary>
    /// Michigan rule that overrides only card-number normalization.
    /// </summary>
    [RuleCode("MI")]
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal class MiCardRule : CleanupCardRule
    {
        /// <summary>
        /// Normalizes the card number for Michigan.
        /// </summary>
        /// <param name="card">Identity Card data</param>
        /// <param name="parsedField">Value to be updated</param>
        /// <returns>Success or Fail</returns>
        public override bool TryNormalizeCard(IdentityCardPresenter card, ref string parsedField)
        {
            parsedField = StripSeparators(card.GetField(new string[] { StringPool.ResourceStrings.GetString(2448), StringPool.ResourceStrings.GetString(8698) }));
            // Requires at least 13 stripped characters, and longer values are accepted as is.
            if (parsedField.Length < 13)
            {
                return false;
            }

            parsedField = NumberToLetter(parsedField.Substring(0, 2)) + parsedField.Substring(2, parsedField.Length - 2);
            return true;
        }

        static MiCardRule()
        {
            LicenseManager.Validate(typeof(MiCardRule));
        }
    }
}

namespace JurisdictionMN
{
    /// <summary>
    /// Minnesota rule that reorders long card numbers before converting them.
    /// </summary>
    [LicenseProvider(typeof(TALNOZO.jBN))]
    [RuleCode("MN")]
    internal class MnCardRule : CleanupCardRule
    {
        /// <summary>
        /// Normalizes the card number for Minnesota.
        /// </summary>
        /// <param name="card">Identity Card data</param>
        /// <param name="parsedField">Value to be updated</param>
        /// <returns>Success or Fail</returns>
        public override bool TryNormalizeCard(IdentityCardPresenter card, ref string parsedField)
        {
            parsedField = StripSeparators(card.GetField(new string[] { StringPool.ResourceStrings.GetString(2448), StringPool.ResourceStrings.GetString(8698) }));
            // Exactly 13 characters skip the reordering. Anything longer has its last two
            // characters moved to the front first. Example: "ABCDEFGHIJKLMNO" (15 characters)
            // becomes "NOABCDEFGHIJKLM", and then "NO" goes through NumberToLetter.
            if (parsedField.Length < 13)
            {
                return false;
            }

            if (parsedField.Length > 13)
            {
                parsedField = parsedField.Substring(parsedField.Length - 2, 2) + parsedField.Substring(0, parsedField.Length - 2);
            }

            parsedField = NumberToLetter(parsedField.Substring(0, 2)) + parsedField.Substring(2, parsedField.Length - 2);
            return true;
        }

        static MnCardRule()
        {
            LicenseManager.Validate(typeof(MnCardRule));
        }
    }
}

namespace JurisdictionMS
{
    [RuleCode("MS")]
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal class MsCardRule : CleanupCardRule
    {
        static MsCardRule()
        {
            LicenseManager.Validate(typeof(MsCardRule));
        }
    }
}

namespace JurisdictionMO
{
    [RuleCode("MO")]
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal class MoCardRule : CleanupCardRule
    {
        static MoCardRule()
        {
            LicenseManager.Validate(typeof(MoCardRule));
        }
    }
}

namespace JurisdictionMT
{
    [LicenseProvider(typeof(TALNOZO.jBN))]
    [RuleCode("MT")]
    internal class MtCardRule : CleanupCardRule
    {
        static MtCardRule()
        {
            LicenseManager.Validate(typeof(MtCardRule));
        }
    }
}

namespace NameParsing
{
    /// <summary>
    /// Splits a full name into first, middle and last name.
    /// </summary>
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal static class NameSplitter
    {
        /// <summary>
        /// Anchored, whole-string alternation of generational and degree suffixes, letting a single
        /// token be tested as a suffix.
        /// </summary>
        private const string SuffixPattern = "^(?<suffix>JR|SR|JR\\.|SR\\.|III|II|IV|MD|PHD|PH\\.D|M\\.D\\.|4TH|2ND|3RD|1ST|4TH|IV|5TH|6TH|7TH|VIII|VII|8TH|VI|9TH)$";

        /// <summary>
        /// fullName must not be null, because Split is called on it directly. The three getters
        /// each receive the same delimiter split and decide their case independently. Examples:
        /// "DOE,JOHN,MICHAEL" gives first JOHN, middle MICHAEL, last DOE. "DOE,JOHN MICHAEL" gives
        /// first JOHN, middle MICHAEL, last DOE. "JOHN MICHAEL DOE" gives first JOHN, middle
        /// MICHAEL, last DOE.
        /// </summary>
        public static PersonName ParseFullName(string fullName)
        {
            // Only comma, dollar sign and at sign split here, and spaces stay inside the pieces.
            // Two or more pieces means last-name-first delimited form; otherwise the name is read
            // as space-separated, first name first.
            string[] parts = fullName.Split(new char[] { ',', '$', '@' }, StringSplitOptions.RemoveEmptyEntries);
            string firstName = GetFirstName(parts, fullName);
            string middleName = GetMiddleName(parts, fullName);
            string lastName = GetLastName(parts, fullName);
            return new PersonName { FirstName = firstName, MiddleName = middleName, LastName = lastName };
        }

        /// <summary>
        /// With three or more delimited pieces, the second piece is returned whole, including any
        /// spaces inside it.
        /// </summary>
        private static string GetFirstName(string[] parts, string fullName)
        {
            if (parts.Length > 2)
            {
                return parts[1];
            }

            if (parts.Length > 1)
            {
                // With two delimited pieces, the first word of the second piece is the first name.
                // For example, "JOHN MICHAEL" yields "JOHN".
                parts = parts[1].Trim().Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                return parts[0];
            }

            if (string.IsNullOrEmpty(fullName))
            {
                return string.Empty;
            }

            // Space-separated form: the first word is the first name. Suffix removal is not
            // applied here, unlike the middle and last names.
            parts = fullName.Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            return parts[0];
        }

        private static string GetMiddleName(string[] parts, string fullName)
        {
            if (parts.Length > 2)
            {
                return parts[2];
            }

            if (parts.Length > 1)
            {
                // The split is limited to two pieces, so everything after the first word forms the
                // middle name. For example, "JOHN MICHAEL LEE" gives "MICHAEL LEE", and "JOHN"
                // alone gives empty.
                parts = parts[1].Trim().Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length > 1)
                {
                    return parts[parts.Length - 1];
                }

                return string.Empty;
            }

            if (string.IsNullOrEmpty(fullName))
            {
                return string.Empty;
            }

            // Suffixes are removed before counting words, so a trailing suffix does not count as a
            // name part. At most three pieces are kept, and a middle name exists only when all
            // three are present. For example, "JOHN DOE" gives empty.
            parts = RemoveSuffixes(fullName).Trim().Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length <= 2)
            {
                return string.Empty;
            }

            return parts[1];
        }

        /// <summary>
        /// In delimited form, the first piece is always the last name, whatever the other pieces
        /// hold.
        /// </summary>
        private static string GetLastName(string[] parts, string fullName)
        {
            if (parts.Length > 1)
            {
                return parts[0];
            }

            if (string.IsNullOrEmpty(fullName))
            {
                return string.Empty;
            }

            // After suffix removal, the third piece holds everything from the third word on, so
            // "JOHN MICHAEL DOE SMITH" gives "DOE SMITH". Two words give the second word, and a
            // single word gives an empty last name.
            parts = RemoveSuffixes(fullName).Trim().Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length > 2)
            {
                return parts[2];
            }

            if (parts.Length <= 1)
            {
                return string.Empty;
            }

            return parts[1];
        }

        /// <summary>
        /// This is a case-insensitive regex replacement whose pattern and replacement both come
        /// from the string pool. Within NameSplitter it runs only in the space-separated branches
        /// of GetMiddleName and GetLastName.
        /// </summary>
        internal static string RemoveSuffixes(string name)
        {
            name = Regex.Replace(name, StringPool.ResourceStrings.GetString(7190), StringPool.ResourceStrings.GetString(3496), RegexOptions.IgnoreCase);
            return name;
        }

        static NameSplitter()
        {
            LicenseManager.Validate(typeof(NameSplitter));
        }
    }
}

namespace JurisdictionNE
{
    /// <summary>
    /// Nebraska rule that overrides only card-number normalization.
    /// </summary>
    [RuleCode("NE")]
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal class NeCardRule : CleanupCardRule
    {
        /// <summary>
        /// Normalizes the card number for Nebraska.
        /// </summary>
        /// <param name="card">Identity Card data</param>
        /// <param name="parsedField">Value to be updated</param>
        /// <returns>Success or Fail</returns>
        public override bool TryNormalizeCard(IdentityCardPresenter card, ref string parsedField)
        {
            parsedField = StripSeparators(card.GetField(new string[] { StringPool.ResourceStrings.GetString(2448), StringPool.ResourceStrings.GetString(8698) }));
            // This is the lowest floor among the long-number rules: 4 or more stripped characters
            // are converted, and 3 or fewer return false.
            if (parsedField.Length < 4)
            {
                return false;
            }

            parsedField = NumberToLetter(parsedField.Substring(0, 2)) + parsedField.Substring(2, parsedField.Length - 2);
            return true;
        }

        static NeCardRule()
        {
            LicenseManager.Validate(typeof(NeCardRule));
        }
    }
}

namespace JurisdictionNV
{
    /// <summary>
    /// Nevada code with no overrides; CleanupCardRule supplies all behaviour.
    /// </summary>
    [LicenseProvider(typeof(TALNOZO.jBN))]
    [RuleCode("NV")]
    internal class NvCardRule : CleanupCardRule
    {
        static NvCardRule()
        {
            LicenseManager.Validate(typeof(NvCardRule));
        }
    }
}

namespace JurisdictionNB
{
    /// <summary>
    /// Inherits name scrubbing from CardNameCleaner and adds nothing.
    /// </summary>
    [LicenseProvider(typeof(TALNOZO.jBN))]
    [RuleCode("NB")]
    internal class NbCardRule : CardNameCleaning.CardNameCleaner
    {
        static NbCardRule()
        {
            LicenseManager.Validate(typeof(NbCardRule));
        }
    }
}

namespace JurisdictionNF
{
    /// <summary>
    /// Pairs CardNameCleaner's name scrubbing with a card-number rule identical to LbCardRule's.
    /// </summary>
    [LicenseProvider(typeof(TALNOZO.jBN))]
    [RuleCode("NF")]
    internal class NfCardRule : CardNameCleaning.CardNameCleaner
    {
        public override bool TryNormalizeCard(IdentityCardPresenter card, ref string parsedField)
        {
            parsedField = StripSeparators(card.GetField(new string[] { StringPool.ResourceStrings.GetString(2448), StringPool.ResourceStrings.GetString(8698) }));
            // Requires at least 10 stripped characters. On failure, parsedField still holds the
            // stripped value.
            if (parsedField.Length < 10)
            {
                return false;
            }

            parsedField = NumberToLetter(parsedField.Substring(0, 2)) + parsedField.Substring(2, parsedField.Length - 2);
            return true;
        }

        static NfCardRule()
        {
            LicenseManager.Validate(typeof(NfCardRule));
        }
    }
}
