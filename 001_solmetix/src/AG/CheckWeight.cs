/*
 * Checks, for US and Canadian jurisdictions only, that a card's kilogram and pound weight fields
 * are present and short enough. It also checks that the issuer is listed in the resource text for
 * the card's weight type. The AAMVA overload always returns an unvalidated result. The card
 * overload first fails either weight string longer than 8 characters with U_009. It then splits
 * the resource matching WeightType into lines and looks for the issuer in them,
 * case-insensitively. A hit is valid and a miss fails with C_001. An empty list or a missing field
 * falls through to the unvalidated result.
 */
using AG;
using System;
using System.Collections.Generic;
using System.Linq;
using LicenseAnalyzerResult = AG.IDFormatValidity.LicenseAnalyzerResult;

namespace AG
{
    /// <summary>
    /// Проверка на доступность и корректность веса владельца ID
    /// </summary>
    internal class CheckWeight : ILicenseAnalyzer
    {
        public LicenseAnalyzerResult Run(IAamvaDriverLicense obj, string jurisdictionId)
        {
            return new LicenseAnalyzerResult()
            {
                Validated = false,
                IsValid = null,
                Issues = null,
                ErrorsCode = string.Empty
            };
        }

        public LicenseAnalyzerResult Run(IdentityCardPresenter obj, string jurisdictionId)
        {
            if (jurisdictionId.ToUpper() == "US" || jurisdictionId.ToUpper() == "CA") // only US and Canada
            {
                // All three values must be present. A missing one gives the unvalidated result,
                // not a failure.
                if (obj.WeightKG.Value != null && obj.WeightLBS.Value != null && obj.IssuedBy.Value != null)
                {
                    // Only string length is tested, so "123456789" (9 characters) in either field
                    // fails, while any text of 8 or fewer characters passes this step.
                    if (obj.WeightKG.Value.Length > 8 || obj.WeightLBS.Value.Length > 8)
                        return new LicenseAnalyzerResult()
                        {
                            Validated = true,
                            IsValid = false,
                            Issues = new string[] { "The vehicle's weight (kilograms and pounds) is invalid" },
                            ErrorsCode = "U_009"
                        };

                    // Starting empty means a WeightType not handled by the switch leaves Count at
                    // 0, so the method ends unvalidated.
                    List<string> weightValues = new List<string>();
                    switch (obj.WeightType)
                    {
                        // Both CRLF and LF line breaks are accepted and blank lines are dropped,
                        // so a trailing newline adds no entry.
                        case WeightValueType.Empty: weightValues = AamvaParserResources.WeightValueTypeEmpty.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).ToList(); break;
                        case WeightValueType.ExactValue: weightValues = AamvaParserResources.WeightValueTypeExact.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).ToList(); break;
                        case WeightValueType.Range: weightValues = AamvaParserResources.WeightValueTypeRange.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).ToList(); break;
                    }
                    if (weightValues.Count > 0)
                    {
                        // This is a substring match on upper-cased text, so issuer "tx" matches
                        // any line containing "TX" anywhere in it.
                        if (weightValues.FindIndex(m => m.ToUpper().Contains(obj.IssuedBy.Value.ToUpper())) >= 0)
                            return new LicenseAnalyzerResult()
                            {
                                Validated = true,
                                IsValid = true,
                                Issues = null,
                                ErrorsCode = string.Empty
                            };
                        else
                            return new LicenseAnalyzerResult()
                            {
                                Validated = true,
                                IsValid = false,
                                Issues = new string[] { "The page of document with weights doesn't match the weight values pages" },
                                ErrorsCode = "C_001"
                            };
                    }
                }
            }

            // Reached when the jurisdiction is not US or CA, a value is missing, or no resource
            // lines were selected.
            return new LicenseAnalyzerResult()
            {
                Validated = false,
                IsValid = null,
                Issues = null,
                ErrorsCode = string.Empty
            };
        }
    }
}
