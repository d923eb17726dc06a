/*
 * Rule with code "VT" that formats the number like CleanupCardRule but derives directly from
 * CardRuleBase.
 */
namespace App.Rules.CleanupAlt
{
    using AG;
    using App.Attributes;
    using App.Extensions;
    using App.Rules.Core;
    using System.ComponentModel;

    [RuleCode("VT"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class CleanupAltRule : CardRuleBase
    {
        static CleanupAltRule()
        {
            LicenseManager.Validate(typeof(CleanupAltRule));
        }

        public CleanupAltRule()
        {
        }

        public override bool TryCleanNumber(IdentityCardPresenter card, ref string number)
        {
            // Always returns true. A number with fewer than four digits makes FormatIdNumber
            // throw.
            number = number.FormatIdNumber();
            return true;
        }
    }
}
