/*
 * Card rule whose only override cleans the number into formatted digit form. Many coded rules
 * derive from it to get this behaviour.
 */
namespace App.Rules.Cleanup
{
    using AG;
    using App.Extensions;
    using App.Rules.Core;
    using System.ComponentModel;

    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal class CleanupCardRule : CardRuleBase
    {
        static CleanupCardRule()
        {
            LicenseManager.Validate(typeof(CleanupCardRule));
        }

        public CleanupCardRule()
        {
        }

        public override bool TryCleanNumber(IdentityCardPresenter card, ref string number)
        {
            // Always reports success. Empty or whitespace numbers pass through unchanged, and
            // fewer than four digits makes FormatIdNumber throw.
            number = number.FormatIdNumber();
            return true;
        }
    }
}
