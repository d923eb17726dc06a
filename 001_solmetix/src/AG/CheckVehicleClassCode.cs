/*
 * Decides, for US and Canadian jurisdictions only, whether a driver license's vehicle class code
 * fits the authority that issued it. The AAMVA overload always returns an unvalidated result. The
 * card overload goes on only when the document type is "Driver License" and both the class code
 * and the issuer are present. It skips the values NONE and NON_COMMERCIAL, then asks
 * CheckerCodes.Check about the upper-cased code and issuer. Each of the three handled outcomes
 * maps to its own result. Any other outcome, a failed precondition or a caught exception ends in
 * the shared result with Validated false and IsValid null.
 */
using AG;
using System;
using System.ComponentModel;
using LicenseAnalyzerResult = AG.IDFormatValidity.LicenseAnalyzerResult;

namespace AG
{
    /// <summary>
    /// Проверка на наличие класса ТС и соответствию его кода COMMON характеристикам.
    /// </summary>
    internal class CheckVehicleClassCode : ILicenseAnalyzer
    {
        public LicenseAnalyzerResult Run(IAamvaDriverLicense obj, string jurisdictionId)
        {
            // Validated false with IsValid null means the check was not applied, which is distinct
            // from a check that failed.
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
            // ToUpper runs outside the try, so a null jurisdictionId throws here rather than being
            // caught below; "us" and "ca" match like "US" and "CA".
            if (jurisdictionId.ToUpper() == "US" || jurisdictionId.ToUpper() == "CA") // only US and Canada
            {
                if (obj.DocumentType.Value != null)
                {
                    try
                    {
                        // The comparison is exact and case-sensitive, so "driver license" does not
                        // pass and gets the unvalidated result.
                        if (obj.DocumentType.Value == "Driver License")
                        {
                            if (obj.VehicleClassCode.Value != null)
                            {
                                if (obj.IssuedBy.Value != null)
                                {
                                    // Upper-casing here lets the next test skip "none" or
                                    // "Non_Commercial" as well.
                                    string vehicleClassCode = obj.VehicleClassCode.Value.ToUpper();

                                    // These two values count as nothing to check, so they fall
                                    // through to the unvalidated result instead of being reported
                                    // as errors.
                                    if (!vehicleClassCode.Equals("NONE") && !vehicleClassCode.Equals("NON_COMMERCIAL"))
                                    {
                                        CheckerCodes checkerCodes = new CheckerCodes();
                                        // The issuer is upper-cased too. An outcome other than the
                                        // three cases below leaves the switch and reaches the
                                        // final unvalidated result.
                                        switch (checkerCodes.Check(vehicleClassCode, obj.IssuedBy.Value.ToUpper(), TypeOfResource.VehicleClassCode))
                                        {
                                            case ResultOfCheckCodes.CorrectCodes:
                                                {
                                                    // The code and issuer combination was accepted, so
                                                    // the check is applied and passes with no issues.
                                                    LicenseAnalyzerResult result = default(LicenseAnalyzerResult);
                                                    result.Validated = true;
                                                    result.IsValid = true;
                                                    result.Issues = null;
                                                    result.ErrorsCode = string.Empty;
                                                    return result;
                                                }
                                            // This outcome and the WrongCodes one both fail the
                                            // check but carry different issue texts and error
                                            // codes, U_016 here and L_002 below.
                                            case ResultOfCheckCodes.WrongIssueBy:
                                                {
                                                    LicenseAnalyzerResult result = default(LicenseAnalyzerResult);
                                                    result.Validated = true;
                                                    result.IsValid = false;
                                                    result.Issues = new string[] { "The combination of the jurisdiction and the vehicle class code is wrong" };
                                                    result.ErrorsCode = "U_016";
                                                    return result;
                                                }
                                            case ResultOfCheckCodes.WrongCodes:
                                                {
                                                    LicenseAnalyzerResult result = default(LicenseAnalyzerResult);
                                                    result.Validated = true;
                                                    result.IsValid = false;
                                                    result.Issues = new string[] { "The vehicle class code doesn't match the jurisdiction" };
                                                    result.ErrorsCode = "L_002";
                                                    return result;
                                                }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // Shared fallback for a jurisdiction other than US or CA, a non-license document, a
            // missing value, a skipped code, an unhandled outcome, or any exception swallowed by
            // the catch above.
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
