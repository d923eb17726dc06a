/*
 * Runs a fresh CheckIDFormat with the combined issuer and jurisdiction lookup and turns its
 * tri-state answer into a result: null means not validated, false adds one issue and an error
 * code, and true passes. isWarning is never assigned, so it stays false.
 */
using AG;
using LicenseAnalysis;
using StringPool;

namespace AG.IDFormatValidity
{
	public class CheckIdFormatByBoth : ILicenseAnalyzer
	{

		private readonly bool isWarning;

		private readonly int weight;

		public LicenseAnalyzerResult Run(ISupportedFields e, string l = null, ValidationType p = ValidationType.NotSet)
		{
			bool? num = new CheckIDFormat().ValidateFormat(e, TypeCheckFormatNumber.Both, l);
			LicenseAnalyzerResult result = new LicenseAnalyzerResult
			{
				Validated = num.HasValue,
				IsValid = num,
				Issues = ((num.HasValue && !num.Value) ? new string[1]
				{
					ResourceStrings.TvA(26386)
				} : null),
				ErrorsCode = ((num.HasValue && !num.Value) ? ResourceStrings.TvA(26422) : string.Empty),
				Field = ResourceStrings.TvA(2448)
			};
			result.TypeVerification = p;
			result.IsWarning = isWarning;
			result.Weight = weight;
			return result;
		}

		public CheckIdFormatByBoth()
		{
			weight = 85;
		}
	}
}
