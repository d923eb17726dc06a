/*
 * Checks AAMVA PDF417 cards for an empty license number, unless ExclusionLists exempts their
 * issuer. The emptiness test itself is handed to CheckEmpty.Check with weight 85. Every other case
 * returns an unvalidated result with weight 0.
 */
using AG.IDFormatValidity;
using LicenseAnalysis;
using Lookup;

namespace AG.Checkers
{
    public class CheckLicenseNumberEmpty : ILicenseAnalyzer
    {
        readonly bool _isWarning;
        readonly int _weight;

        public CheckLicenseNumberEmpty()
        {
            _weight = 85;
        }

        /// <summary>
        /// This overload never inspects the card, and it leaves Field unset.
        /// </summary>
        public LicenseAnalyzerResult Run(ISupportedFields front, string fullText, ValidationType validationType)
        {
            return new LicenseAnalyzerResult
            {
                Validated = false,
                IsValid = null
                ,
                Issues = null,
                ErrorsCode = string.Empty,
                TypeVerification = validationType,
                IsWarning = _isWarning,
                Weight = 0
            };
        }

        public LicenseAnalyzerResult Run(IdentityCardPresenter front, string fullText, ValidationType validationType)
        {
            // This partial result is completed further down only when the check is not delegated.
            var result = new LicenseAnalyzerResult
            {
                Validated = false,
                IsValid = null
                ,
                Issues = null
            };

            if (front.ParserType == ParserType.AamvaPdf417)
                if (ExclusionLists.IsAllowedValue("CheckLicenseNumberEmpty", string.IsNullOrEmpty(front.IssuedBy.Value) ? "" : front.IssuedBy.Value, front.DocumentType.Value ?? ""))
                {
                    // The call hard-codes LightVerification instead of forwarding validationType.
                    return CheckEmpty.Check(front.LicenseNumber, "LicenseNumber", "CheckLicenseNumberEmpty", ValidationType.LightVerification, _weight);
                }

            // Reached for non-AAMVA parser types or excluded issuers. Weight 0 means the outcome
            // counts for nothing.
            result.ErrorsCode = string.Empty;
            result.TypeVerification = validationType;
            result.Field = "LicenseNumber";
            result.IsWarning = _isWarning;
            result.Weight = 0;

            return result;
        }
    }
}
