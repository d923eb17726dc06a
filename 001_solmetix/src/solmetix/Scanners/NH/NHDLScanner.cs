/*
 * Checks that a record from this scanner's state has a license number shaped like 12-345-678901;
 * other states get null and a missing number gets false.
 */
using AG;
using AG.Functional;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

namespace solmetix.Scanners.NH
{
    [Metadata2.CountryRule("NH", "USA")]
    class NHDLScanner : UsaDLScanner
    {
        public bool? Check(ISupportedFields l)
        {
            if (l == null)
                return null;
            // The issuer match ignores case, and a missing issuer compares unequal, giving null.
            string state = IDCardHelper.Return(l.With(_ => _.IssuedBy), (string)null);
            if (!Dl_State_field.Equals(state, System.StringComparison.InvariantCultureIgnoreCase))
                return null;
            var dl = IDCardHelper.Return(l.With(_ => _.LicenseNumber), (string)null);
            if (dl == null)
                return false;
            string pattern = @"^\d{2}-\d{3}-\d{6}$";
            return Regex.Match(dl, pattern).Success;
        }
        public string GetDetailRes() => "";
    }
}
