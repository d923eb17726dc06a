/*
 * Warns when the expiration date falls in a different month from the birth date. The result is
 * validated only when both dates hold values; otherwise it is returned unvalidated with IsValid
 * null. Results are tagged with field Expire and always marked as warnings. No weight is set.
 */
using AG.IDFormatValidity;
using LicenseAnalysis;

namespace AG.Checkers
{
    public class CompareBirthdateAndExpirationMonths : ILicenseAnalyzer
    {
        readonly bool _isWarning;

        public CompareBirthdateAndExpirationMonths()
        {
            // Every result from this checker is therefore a warning, never a hard error.
            _isWarning = true;
        }

        public LicenseAnalyzerResult Run(ISupportedFields front, string fullText, ValidationType validationType)
        {
            LicenseAnalyzerResult result;
            // Both field objects must be non-null. Only their inner date values may be empty.
            if (front.Birthdate.Value.HasValue && front.ExpirationDate.Value.HasValue)
            {
                // The months are compared as two-digit strings. For example, a birth date of
                // 1990-03-15 gives "03" and an expiration of 2028-04-15 gives "04", so the check
                // fails with AAMVA2-014.
                if (front.ExpirationDate.Value.Value.ToString("MM") != front.Birthdate.Value.Value.ToString("MM"))
                {
                    result = new LicenseAnalyzerResult
                    {
                        Validated = true,
                        IsValid = false,
                        Issues = new string[] { "Birthdate Month is different than the ExpirationDate Month" },
                        ErrorsCode = "AAMVA2-014",
                        TypeVerification = validationType,
                        Field = "Expire",
                        IsWarning = _isWarning
                    };

                    return result;
                }

                result = new LicenseAnalyzerResult
                {
                    Validated = true,
                    IsValid = true,
                    Issues = null
                    ,
                    ErrorsCode = string.Empty,
                    TypeVerification = validationType,
                    Field = "Expire",
                    IsWarning = _isWarning
                };
                return result;
            }

            // If either date is missing, nothing is compared.
            result = new LicenseAnalyzerResult
            {
                Validated = false,
                IsValid = null
                ,
                Issues = null,
                ErrorsCode = string.Empty,
                TypeVerification = validationType,
                Field = "Expire",
                IsWarning = _isWarning
            };
            return result;
        }
    }
}
