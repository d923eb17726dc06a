/*
 * Rule registered under code "PR". It inherits CleanupCardRule's number formatting without
 * changes.
 */
namespace App.Rules.Generic
{
    using App.Attributes;
    using App.Rules.Cleanup;
    using System.ComponentModel;

    [RuleCode("PR"), LicenseProvider(typeof(TALNOZO.jBN))]
    internal class GenericRule : CleanupCardRule
    {
        static GenericRule()
        {
            LicenseManager.Validate(typeof(GenericRule));
        }

        public GenericRule()
        {
        }
    }
}
