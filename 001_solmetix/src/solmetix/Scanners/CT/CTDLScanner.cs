/*
 * Checks a license number against the holder's birth month: null means the record is not for this
 * state, false means data is missing or the number does not fit.
 */
using AG;
using AG.Functional;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

namespace solmetix.Scanners.CT
{
    [Metadata2.CountryRule("CT", "USA")]
    class CTDLScanner : UsaDLScanner
    {
        public bool? Check(ISupportedFields l)
        {
            if (l == null)
                return null;
            var i = IDCardHelper.Return(l.With(_ => _.IssuedBy), (string)null);
            if (!Dl_State_field.Equals(i, StringComparison.InvariantCultureIgnoreCase))
                return null;
            var d = IDCardHelper.Return(l.With(_ => _.Birthdate), null);
            var c = IDCardHelper.Return(l.With(_ => _.LicenseNumber), null);
            if (d == null || c == null)
                return false;
            var m = d.Value.Month;
            // Even birth years add 12 to the month, so March 1990 gives "15" and March 1991 gives
            // "03"; the number must be two digits, that code, then five digits.
            var mm = (d.Value.Year % 2 != 0 ? m : 12 + m).ToString("00");
            var pattern = $"^[0-9]{{2}}{mm}[0-9]{{5}}$";
            return Regex.Match(c, pattern).Success;
        }
        public string GetDetailRes() => "";
    }
}
