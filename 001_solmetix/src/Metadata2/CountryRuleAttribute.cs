/*
 * Marks a type as a country rule checker with a rule code and country, which CheckIDFormat uses to
 * discover and create checkers.
 */
using StringPool;
using System;

namespace Metadata2
{
	internal class CountryRuleAttribute : Attribute
	{
		private readonly string code;

		private readonly string countryCode;

		public string Code => code;

		public string CountryCode => countryCode;

		public CountryRuleAttribute(string ruleCode, string country = "USA")
		{
			code = ruleCode;
			// The default "USA" applies only when the argument is omitted; an explicit null
			// becomes a fixed code.
			countryCode = ((country == null) ? ResourceStrings.TvA(3130) : country);
		}
	}
}
