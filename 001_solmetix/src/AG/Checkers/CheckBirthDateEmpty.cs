/*
 * Reports whether a card's birth date is missing. Only cards parsed by the AAMVA PDF417 parser are
 * actually checked. For those, ExclusionLists can exempt the card by its issuer: an exempt card,
 * or one with a date present, gets a validated pass. A card whose birth date is empty gets a
 * validated failure with code CheckBirthDateEmpty. Every other input gets an unvalidated result.
 * All results carry field BirthDate and weight 85.
 */
using AG.IDFormatValidity;
using LicenseAnalysis;
using Lookup;

namespace AG.Checkers
{
    public class CheckBirthDateEmpty : ILicenseAnalyzer
    {
        /// <summary>
        /// Nothing assigns this field, so IsWarning stays false on every result.
        /// </summary>
        readonly bool _isWarning;
        readonly int _weight;

        public CheckBirthDateEmpty()
        {
            _weight = 85;
        }

        /// <summary>
        /// This overload reads nothing from its input and always returns a not-validated result
        /// with IsValid null.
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
                Field = "BirthDate",
                IsWarning = _isWarning,
                Weight = _weight
            };
        }

        public LicenseAnalyzerResult Run(IdentityCardPresenter front, string fullText, ValidationType validationType)
        {
            LicenseAnalyzerResult result;
            // Other parser types skip the check and fall through to the unvalidated result at the
            // end.
            if (front.ParserType == ParserType.AamvaPdf417)
            {
                // A null or empty issuer is passed as "", and a null document type as "". To fail,
                // the issuer must not be excluded, the Birthdate field object must exist, and its
                // value must be missing or print as empty. For example, an excluded issuer
                // short-circuits to the passing branch.
                if (ExclusionLists.IsAllowedValue("CheckBirthDateEmpty", string.IsNullOrEmpty(front.IssuedBy.Value) ? "" : front.IssuedBy.Value, front.DocumentType.Value ?? "") && front.Birthdate != null
                    && (!front.Birthdate.Value.HasValue || string.IsNullOrEmpty(front.Birthdate.Value.ToString())))
                {

                    result = new LicenseAnalyzerResult
                    {
                        Validated = true,
                        IsValid = false,
                        Issues = new string[] { "BirthDate is empty" }
                    ,
                        ErrorsCode = "CheckBirthDateEmpty",
                        Field = "BirthDate",
                        TypeVerification = validationType,
                        IsWarning = _isWarning,
                        Weight = _weight
                    };
                    return result;
                }
                else
                {
                    // This branch is reached when the issuer is excluded, the Birthdate field
                    // object is null, or a date is present.
                    result = new LicenseAnalyzerResult
                    {
                        Validated = true,
                        IsValid = true,
                        Issues = null
                    ,
                        ErrorsCode = string.Empty,
                        Field = "BirthDate",
                        TypeVerification = validationType,
                        IsWarning = _isWarning,
                        Weight = _weight

                    };
                    return result;
                }
            }

            // A non-AAMVA card is not validated, and IsValid stays null.
            result = new LicenseAnalyzerResult
            {
                Validated = false,
                IsValid = null
                ,
                Issues = null,
                ErrorsCode = string.Empty,
                TypeVerification = validationType,
                Field = "BirthDate",
                IsWarning = _isWarning,
                Weight = _weight
            };
            return result;
        }
    }
}
