/*
 * Checks AAMVA PDF417 cards for an empty last name, unless ExclusionLists exempts their issuer.
 * The emptiness test itself is handed to CheckEmpty.Check with weight 85. Every other case returns
 * an unvalidated result with weight 0.
 */
using AG.IDFormatValidity;
using System.Security.Cryptography;
using LicenseAnalysis;
using Lookup;

namespace AG.Checkers
{
    public class CheckLastNameEmpty : ILicenseAnalyzer
    {
        readonly bool _isWarning;
        readonly int _weight;

        public CheckLastNameEmpty()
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
            // This partial result is completed further down only on the path that does not
            // delegate.
            var result = new LicenseAnalyzerResult
            {
                Validated = false,
                IsValid = null
                ,
                Issues = null
            };

            if (front.ParserType == ParserType.AamvaPdf417)
                if (ExclusionLists.IsAllowedValue("CheckLastNameEmpty", string.IsNullOrEmpty(front.IssuedBy.Value) ? "" : front.IssuedBy.Value, front.DocumentType.Value ?? ""))
                {
                    // The call always passes LightVerification, whatever validationType the caller
                    // gave, so the caller's value is not used on this path.
                    return CheckEmpty.Check(front.LastName, "LastName", "CheckLastNameEmpty", ValidationType.LightVerification, _weight);
                }

            // Reached for non-AAMVA parser types or excluded issuers. Weight 0 means the outcome
            // counts for nothing.
            result.ErrorsCode = string.Empty;
            result.TypeVerification = validationType;
            result.Field = "LastName";
            result.IsWarning = _isWarning;
            result.Weight = 0;

            return result;
        }
    }
}
