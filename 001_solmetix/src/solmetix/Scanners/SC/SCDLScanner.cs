/*
 * Accepts a record from this scanner's state only when its license number is exactly nine digits;
 * another state gives null and a missing number gives false.
 */
using AG;
using AG.Functional;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

namespace solmetix.Scanners.SC
{
    [Metadata2.CountryRule("SC", "USA")]
    class SCDLScanner : UsaDLScanner
    {
        public bool? Check(ISupportedFields l)
        {
            if (l == null)
                return null;
            // The issuer match ignores case; a missing issuer gives null.
            var issued = IDCardHelper.Return(l.With(_ => _.IssuedBy), (string)null);
            if (!Dl_State_field.Equals(issued, System.StringComparison.InvariantCultureIgnoreCase))
                return null;
            var dl = IDCardHelper.Return(l.With(_ => _.LicenseNumber), (string)null);
            if (dl == null)
                return false;
            string pattern = @"^\d{9}$";
            return Regex.Match(dl, pattern).Success;
        }
        public string GetDetailRes() => "";
    }
}
