/*
 * Warns when the expiration date falls in a different month from the issue date. The result is
 * validated only when both dates hold values; otherwise it is unvalidated with IsValid null.
 * Results use field Expire and always carry the warning flag. No weight is set.
 */
using AG.IDFormatValidity;
using LicenseAnalysis;

namespace AG.Checkers
{
    public class CompareIsseuAndExpirationMonths : ILicenseAnalyzer
    {
        readonly bool _isWarning;

        public CompareIsseuAndExpirationMonths()
        {
            // Mismatches are reported as warnings, not errors.
            _isWarning = true;
        }

        public LicenseAnalyzerResult Run(ISupportedFields front, string fullText, ValidationType validationType)
        {
            LicenseAnalyzerResult result;
            // The IssueDate and ExpirationDate objects themselves are dereferenced without a null
            // check.
            if (front.IssueDate.Value.HasValue && front.ExpirationDate.Value.HasValue)
            {
                // Only the month numbers are compared; years and days are ignored. An issue date
                // of 2020-06-10 with an expiration of 2028-06-01 passes, while the same issue date
                // with an expiration of 2028-07-10 fails with AAMVA2-008.
                if (front.ExpirationDate.Value.Value.Month != front.IssueDate.Value.Value.Month)
                {
                    result = new LicenseAnalyzerResult
                    {
                        Validated = true,
                        IsValid = false,
                        Issues = new string[] { "Issue Month is different than the ExpirationDate" },
                        ErrorsCode = "AAMVA2-008",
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
