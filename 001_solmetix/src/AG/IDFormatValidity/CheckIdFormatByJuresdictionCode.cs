/*
 * Checks the number against formats chosen by jurisdiction alone and reports failures as warnings,
 * with an issue message naming the jurisdiction.
 */
using AG;
using LicenseAnalysis;
using StringPool;

namespace AG.IDFormatValidity
{
	public class CheckIdFormatByJuresdictionCode : ILicenseAnalyzer
	{

		private readonly bool isWarning;

		private readonly int weight;

		public LicenseAnalyzerResult Run(ISupportedFields e, string l = null, ValidationType p = ValidationType.NotSet)
		{
			// As with the issuer-only analyzer, both codes must be present and different, or the
			// result is unvalidated with IsValid null.
			if (e.IssuedBy != null && e.JurisdictionCode != null && e.IssuedBy != e.JurisdictionCode)
			{
				bool? num = new CheckIDFormat().ValidateFormat(e, TypeCheckFormatNumber.OnlyJuresdictionCode, l);
				return new LicenseAnalyzerResult
				{
					Validated = num.HasValue,
					IsValid = num,
					Issues = ((num.HasValue && !num.Value) ? new string[1]
					{
						ResourceStrings.TvA(26442) + ((e.JurisdictionCode.Value != null) ? e.JurisdictionCode.Value : ResourceStrings.TvA(1862))
					} : null),
					ErrorsCode = ((num.HasValue && !num.Value) ? ResourceStrings.TvA(26566) : string.Empty),
					Field = ResourceStrings.TvA(2448),
					TypeVerification = p,
					IsWarning = isWarning,
					Weight = weight
				};
			}
			return new LicenseAnalyzerResult
			{
				Validated = false,
				IsValid = null,
				Issues = null,
				ErrorsCode = string.Empty,
				TypeVerification = p,
				Field = ResourceStrings.TvA(2448),
				IsWarning = isWarning,
				Weight = weight
			};
		}

		public CheckIdFormatByJuresdictionCode()
		{
			isWarning = true;
			weight = 85;
		}
	}
}
