/*
 * Rule with code "UT" that removes a leading "N" from the number and leaves the card itself
 * unread.
 */
namespace App.Rules.LeadingChar
{
    using AG;
    using App.Attributes;
    using App.Rules.Cleanup;
    using System;
    using System.ComponentModel;

    [RuleCode("UT"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class LeadingCharRule : CleanupCardRule
    {
        static LeadingCharRule()
        {
            LicenseManager.Validate(typeof(LeadingCharRule));
        }

        public LeadingCharRule()
        {
        }

        public override bool TryNormalizeCard(IdentityCardPresenter card, ref string number)
        {
            // StartsWith(string) compares using the current culture. A null number throws.
            if (!number.StartsWith("N"))
            {
                return false;
            }
            // For example, "N12345" becomes "12345", while numbers without the leading "N" are
            // left untouched and false is returned.
            number = number.Substring(1);
            return true;
        }
    }
}
