/*
 * Accepts a Missouri license number of nine digits, then an uppercase R or Z, then up to three
 * more digits. Check returns null for missing fields, a missing number, or an issuer other than
 * Missouri.
 */
using System;

using System.Text.RegularExpressions;
using AG;
using AG.Functional;
using LicenseChecking;
using Metadata2;

namespace IDFormatValidity.Rules {
	/// <summary>
	/// Check U.S. Missouri license validity.
	/// </summary>
	[CountryRule("MO", "USA")]
	public class MissouriIdRule : ILicenseChecker {

		public bool? Check(ISupportedFields fields) {
			//检查参数
			if (fields == null) {
				return null;
			}

			//检查发证机关 "Missouri"
		    var company = IDCardHelper.Return(FuncHelper.With(fields, f => f.IssuedBy), null);

			if (!("Missouri".Equals(company, StringComparison.InvariantCultureIgnoreCase))) {
				return null;
			}

			var licNo = IDCardHelper.Return(FuncHelper.With(fields, f => f.LicenseNumber), null);
			if (licNo == null){
				return null;
			}
		    // For example, 123456789R and 123456789Z123 pass, while 123456789 (no letter) and
		    // 123456789r (lowercase letter) fail.
		    return Regex.Match(licNo, @"^\d{9}(R|Z)\d{0,3}$").Success;
		}

        public string GetDetailRes()
        {
            return "";
        }
    }
}
