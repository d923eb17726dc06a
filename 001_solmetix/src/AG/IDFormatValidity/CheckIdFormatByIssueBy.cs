/*
 * Checks the number against formats chosen by issuer alone, reporting failure with one issue and
 * an error code, and weight 85 with isWarning left false.
 */
using AG;
using LicenseAnalysis;
using StringPool;

namespace AG.IDFormatValidity
{
	public class CheckIdFormatByIssueBy : ILicenseAnalyzer
	{

		private readonly bool isWarning;

		private readonly int weight;

		public LicenseAnalyzerResult Run(ISupportedFields e, string l = null, ValidationType p = ValidationType.NotSet)
		{
			// The lookup runs only when issuer and jurisdiction are both present and differ;
			// otherwise the result is unvalidated, with IsValid null and no issues.
			if (e.IssuedBy != null && e.JurisdictionCode != null && e.IssuedBy != e.JurisdictionCode)
			{
				bool? num = new CheckIDFormat().ValidateFormat(e, TypeCheckFormatNumber.OnlyIssueBy, l);
				return new LicenseAnalyzerResult
				{
					Validated = num.HasValue,
					IsValid = num,
					Issues = ((num.HasValue && !num.Value) ? new string[1]
					{
						ResourceStrings.TvA(26386)
					} : null),
					ErrorsCode = ((num.HasValue && !num.Value) ? ResourceStrings.TvA(26432) : string.Empty),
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

		public CheckIdFormatByIssueBy()
		{
			weight = 85;
		}
	}
}
