/*
 * Checks that a license number contains a two-part pattern built around a value derived from the
 * holder's birth month.
 */
using AG;
using AG.Functional;
using LicenseChecking;
using Metadata2;
using StringPool;
using System;
using System.Text.RegularExpressions;

namespace Rules
{
	[CountryRule("CT", "USA")]
	internal class MonthYearCheck : ILicenseChecker
	{
		public bool? Check(ISupportedFields e)
		{
			if (e == null)
			{
				return null;
			}
			string text = IDCardHelper.Return(FuncHelper.With(e, (ISupportedFields f) => f.IssuedBy), (string)null);
			// For any other issuer the rule does not apply and gives no verdict.
			if (!ResourceStrings.TvA(26576).Equals(text, StringComparison.InvariantCultureIgnoreCase))
			{
				return null;
			}
			DateTime? dateTime = IDCardHelper.Return(FuncHelper.With(e, (ISupportedFields f) => f.Birthdate), default(DateTime?));
			string text2 = IDCardHelper.Return(FuncHelper.With(e, (ISupportedFields f) => f.LicenseNumber), (string)null);
			// Once the issuer matches, a missing birthdate or number counts as a failure, not as
			// no verdict.
			if (!dateTime.HasValue || text2 == null)
			{
				return false;
			}
			int month = dateTime.Value.Month;
			// Odd birth years keep the month and even years add 12, so March 1991 gives 3 and
			// March 1990 gives 15.
			int num = ((dateTime.Value.Year % 2 != 0) ? month : (12 + month));
			string text3 = num.ToString(ResourceStrings.TvA(26584));
			string pattern = string.Concat(ResourceStrings.TvA(26592), text3, ResourceStrings.TvA(26598));
			bool value = Regex.Match(text2, pattern).Success;
			return new bool?(value);
		}

		public string GetDetailRes()
		{
			return "";
		}
	}
}
