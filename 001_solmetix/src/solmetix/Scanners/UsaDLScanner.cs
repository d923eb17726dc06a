using System;
using AG;
using LicenseChecking;
using Metadata2;

namespace solmetix.Scanners
{
    /// <summary>
    /// Base of the per-state licence-number scanners. Dl_State_field is the code of the scanner's
    /// CountryRule; the validator loads every CountryRule type as an ILicenseChecker, which reaches
    /// the scanner's own public Check and GetDetailRes.
    /// </summary>
    internal abstract class UsaDLScanner : ILicenseChecker
    {
        protected readonly string Dl_State_field;

        protected UsaDLScanner()
        {
            Dl_State_field = ((CountryRuleAttribute)Attribute.GetCustomAttribute(GetType(), typeof(CountryRuleAttribute))).Code;
        }

        bool? ILicenseChecker.Check(ISupportedFields isf)
        {
            return (bool?)GetType().GetMethod("Check").Invoke(this, new object[] { isf });
        }

        string ILicenseChecker.GetDetailRes()
        {
            return (string)GetType().GetMethod("GetDetailRes").Invoke(this, null);
        }
    }
}
