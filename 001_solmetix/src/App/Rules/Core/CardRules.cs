namespace App.Rules.Core
{
    using AG;
    using AG.Functional;
    using App.Attributes;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// Finds the rule of the card's issuer, the class carrying its code in RuleCode, and lets it
    /// correct the fields it knows.
    /// </summary>
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal static class CardRules
    {
        private delegate bool Rule(IdentityCardPresenter card, ref string value);

        private static Dictionary<string, CardRuleBase> rules;

        static CardRules()
        {
            LicenseManager.Validate(typeof(CardRules));
        }

        public static void Apply(IdentityCardPresenter card)
        {
            if (rules == null)
            {
                rules = typeof(CardRules).Assembly.GetTypes()
                    .Where(type => type.IsDefined(typeof(RuleCodeAttribute), false))
                    .ToDictionary(type => type.GetCustomAttribute<RuleCodeAttribute>().Code, type => (CardRuleBase)Activator.CreateInstance(type));
            }
            CardRuleBase rule;
            if (card.IssuedBy.Value == null || !rules.TryGetValue(card.IssuedBy.Value, out rule))
            {
                return;
            }
            // The rule's own reading of the full name gives the name parts the card did not carry.
            var name = card.FullName.Value == null ? null : rule.ParseName(card.FullName.Value);
            if (name != null)
            {
                card.LastName = FromName(card.LastName, name.LastName);
                card.FirstName = FromName(card.FirstName, name.FirstName);
                card.MiddleName = FromName(card.MiddleName, name.MiddleName);
            }
            card.LicenseNumber = Correct(card, rule.TryNormalizeCard, card.LicenseNumber);
            card.LastName = Correct(card, rule.TryParseThreePart, card.LastName);
            card.FirstName = Correct(card, rule.TryParseFourPart, card.FirstName);
            card.MiddleName = Correct(card, rule.TryParseFivePart, card.MiddleName);
            card.Address1 = Correct(card, rule.TryMatchKeyword, card.Address1);
        }

        private static IDCardField<string> FromName(IDCardField<string> field, string value)
        {
            return field.IsEncoded || value == null ? field : IDCardHelper.AsInferred(value);
        }

        /// <summary>
        /// A field the card gives takes the rule's value when the rule applies and finds one;
        /// otherwise it stays as parsed.
        /// </summary>
        private static IDCardField<string> Correct(IdentityCardPresenter card, Rule rule, IDCardField<string> field)
        {
            string value = field.Value;
            return value != null && rule(card, ref value) && !string.IsNullOrEmpty(value) && value != field.Value ? IDCardHelper.AsInferred(value) : field;
        }
    }
}
