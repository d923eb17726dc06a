/*
 * Runs identity card data through a set of checkers and turns their results into one
 * ValidationResult. ValidateIdentity picks the checkers from the document type, the state and the
 * Verification flag, and runs each one. In verification mode it also appends parser and barcode
 * findings, and it adds a text check only when nothing failed. FilterResults then drops results
 * that one specific code overrides. BuildValidationResult sorts the remaining validated findings
 * into errors, warnings and barcode findings, joins and encrypts their codes, and sets the summary
 * flags.
 */
using AG.Checkers;
using AG.IDFormatValidity;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Licensing;
using VehicleChecks;
using LicensingChecks;
using StringPool;
using SELVARIA;

namespace ValidationOrchestration
{
    using AG;

    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal static class IdentityValidator
    {
        public static ValidationResult ValidateIdentity(IdentityCardPresenter Data, string State, bool Verification = false, string VerificationBarcodeParameters = "", BarcodeParameters BarcodeData = null)
        {
            var Result = new ValidationResult();

            // A card whose issuer equals this pooled value returns at once as valid, with empty
            // arrays and empty lists, and no checker runs.
            if (Data.IssuedBy.Value == ResourceStrings.TvA(4950))
            {
                Result.ValidationCode = new ValidationCode
                {
                    IsValid = true,
                    Errors = new string[0],
                    ErrorsCodes = string.Empty,
                    Warnings = new string[0],
                    BarcodeParameters = new string[0]
                };
                return Result;
            }

            List<LicenseAnalyzerResult> LicenseResults = null;
            // The full checker sets apply only to the two listed document types when State is not
            // empty; every other card gets the three-check set in the else branch.
            if ((Data.DocumentType.Value == ResourceStrings.TvA(3168) || Data.DocumentType.Value == ResourceStrings.TvA(3752)) && State != string.Empty)
            {
                // Without Verification only the light set runs. With it, CheckIdFormatByIssueBy
                // replaces CheckIdFormatByBoth and the strict checks are added.
                if (!Verification)
                {
                    LicenseResults = new List<LicenseAnalyzerResult>
                    {
                        new CheckIdFormatByBoth().Run(Data, State, ValidationType.LightVerification),
                        new ChekFormatPartsOfName().Run(Data, State, ValidationType.LightVerification),
                        new CheckFirstLastName().Run(Data, State, ValidationType.LightVerification),
                        new CheckImportantFields().Run(Data, State, ValidationType.LightVerification),
                        new CheckFirstNameEmpty().Run(Data, State, ValidationType.LightVerification),
                        new CheckLastNameEmpty().Run(Data, State, ValidationType.LightVerification),
                        new CheckLicenseNumberEmpty().Run(Data, State, ValidationType.LightVerification),
                        new CheckBirthDateEmpty().Run(Data, State, ValidationType.LightVerification)
                    };
                }
                else
                {
                    // Every checker runs whatever the earlier results. List order matters, because
                    // FilterResults removes only the first result found for a code.
                    LicenseResults = new List<LicenseAnalyzerResult>
                    {
                        new CheckIdFormatByIssueBy().Run(Data, State, ValidationType.LightVerification),
                        new ChekFormatPartsOfName().Run(Data, State, ValidationType.LightVerification),
                        new CheckFirstLastName().Run(Data, State, ValidationType.LightVerification),
                        new CheckImportantFields().Run(Data, State, ValidationType.LightVerification),
                        new CheckFirstNameEmpty().Run(Data, State, ValidationType.LightVerification),
                        new CheckLastNameEmpty().Run(Data, State, ValidationType.LightVerification),
                        new CheckLicenseNumberEmpty().Run(Data, State, ValidationType.LightVerification),
                        new CheckBirthDateEmpty().Run(Data, State, ValidationType.LightVerification),
                        new CheckIIN().RunCheckIIN(Data, State, ValidationType.StrictVerification),
                        new CheckDates().Run(Data, State, ValidationType.StrictVerification),
                        new CheckEyeColor().Run(Data, State, ValidationType.StrictVerification),
                        new CheckAAMVAVersionForState().Run(Data, State, ValidationType.StrictVerification),
                        new CheckHairs().Run(Data, State, ValidationType.StrictVerification),
                        new CheckHeight().Run(Data, State, ValidationType.StrictVerification),
                        new CheckPostalCode().Run(Data, State, ValidationType.StrictVerification),
                        new CheckGender().Run(Data, State, ValidationType.StrictVerification),
                        new LicenseWeightValidator().ValidateWeight(Data, State, ValidationType.StrictVerification),
                        new CheckClassificationCode().Run(Data, State, ValidationType.StrictVerification),
                        new CheckRestrictionCodes().Run(Data, State, ValidationType.StrictVerification),
                        new CheckEndorsementsCode().Run(Data, State, ValidationType.StrictVerification),
                        new VehicleClassChecker().RunVehicleClassCheck(Data, State, ValidationType.StrictVerification)
                    };

                    // The findings the parser left on the card, when there are any.
                    if (Data.ValidCodesAfterParse != null)
                    {
                        LicenseResults.AddRange(Data.ValidCodesAfterParse);
                    }

                    // CheckBarcodeParametrs can add several results, which come after all the
                    // others.
                    if (BarcodeData != null)
                    {
                        LicenseResults.AddRange(new CheckBarcodeParametrs().Run(Data, BarcodeData));
                    }
                }
            }
            else
            {
                LicenseResults = new List<LicenseAnalyzerResult>()
                {
                    new ChekFormatPartsOfName().Run(Data,State,ValidationType.LightVerification),
                    new CheckFirstLastName().Run(Data,State,ValidationType.LightVerification),
                    new CheckDates().Run(Data,State,ValidationType.StrictVerification)
                };
            }

            // IsValid is compared with false, so results with IsValid null (check not performed)
            // do not block the text check. For example, one failed checker out of twenty means
            // ExpectedTextChecker never runs.
            if (LicenseResults.FindAll(r => r.IsValid == false).Count == 0)
                LicenseResults.Add(new ExpectedTextChecker().AnalyzeLicenseText(Data));

            // Filtering must come before building, so removed results never reach the lists or the
            // code strings.
            LicenseResults = FilterResults(LicenseResults);
            Result = BuildValidationResult(LicenseResults);
             
            return Result;
        }
        /// <summary>
        /// Reads only results whose Validated flag is set. Each one's issue texts go to the error,
        /// warning or barcode message arrays, and its ErrorsCode is appended to the matching joined
        /// code string. A ValidationError object is added only when the code parses to a nonzero
        /// integer. The summary flags follow the object lists, not the message arrays, so an issue
        /// with an empty or non-numeric code shows in Errors without making IsValid false.
        /// </summary>
        static ValidationResult BuildValidationResult(List<LicenseAnalyzerResult> Validations)
        {
            var Result = new ValidationResult();
            Result.ValidationCode.IsValid = true;
            Result.ValidationCode.Errors = new string[0];
            Result.ValidationCode.ErrorsCodes = string.Empty;
            var GeneralErrors = new List<string>();
            var GeneralWarns = new List<string>();
            var GeneralBarcode = new List<string>();
            Result.ValidationCode.IsValid = true;
            string Details = "";
            foreach (var v in Validations.FindAll(r => r.Validated))
            {
                // Details is reset for each result, so details split from one result's issue never
                // carry into the next.
                Details = "";
                if (v.Validated)
                {
                    if (v.Issues != null)
                    {
                        // Only the first issue is split at the first occurrence of the marker. The
                        // text before it stays as the issue, and the rest, with the marker
                        // removed, becomes Details: for example, "A<m>B" leaves "A" with Details
                        // "B". The result's own Issues array is changed.
                        if (v.Issues[0].Contains(ResourceStrings.TvA(4958)))
                        {
                            int i = v.Issues[0].IndexOf(ResourceStrings.TvA(4958));
                            Details = v.Issues[0].Substring(i).Replace(ResourceStrings.TvA(4958), "");
                            v.Issues[0] = v.Issues[0].Substring(0, i);
                        }
                        // Warnings of type BarcodeParameters go to the barcode collections, other
                        // warnings to the warning collections, and non-warnings to the error
                        // collections.
                        if (v.IsWarning)
                        {
                            if(v.TypeVerification == ValidationType.BarcodeParameters)
                            {
                                GeneralBarcode.AddRange(v.Issues.ToList());
                                // A nonempty code is appended with the pooled separator in front
                                // of it, and an empty code adds nothing; Trim(',') is applied to
                                // the joined string before it is encrypted below.
                                Result.ValidationCode.BarcodecodeParametersCodes += (string.IsNullOrEmpty(v.ErrorsCode) ? "" : ResourceStrings.TvA(3582)) + v.ErrorsCode;
                            } else
                            {
                                GeneralWarns.AddRange(v.Issues.ToList());
                                Result.ValidationCode.WarningCodes += (string.IsNullOrEmpty(v.ErrorsCode) ? "" : ResourceStrings.TvA(3582)) + v.ErrorsCode;
                            }
                        }else
                        {
                            GeneralErrors.AddRange(v.Issues.ToList());
                            Result.ValidationCode.ErrorsCodes += (string.IsNullOrEmpty(v.ErrorsCode) ? "" : ResourceStrings.TvA(3582)) + v.ErrorsCode;
                        }
                    }

                    var resultExtract = 0;
                    // A code that is empty or not an integer, such as "", counts as 0 and creates
                    // no ValidationError, although its issue text was already collected above.
                    if (!int.TryParse(v.ErrorsCode, out resultExtract))
                    {
                        resultExtract = 0;
                    }

                    if (resultExtract != 0 && v.Issues != null)
                    {
                        if (v.IsWarning)
                        {
                            if (v.TypeVerification == ValidationType.BarcodeParameters)
                            {
                                Result.ValidationBarcodePDF417Errors.Add(new ValidationError {
                                    Code = resultExtract,
                                    Description = v.Issues != null ? v.Issues[0] : "",
                                    Field = v.Field,
                                    TypeVerification = v.TypeVerification,
                                    isWarning = v.IsWarning,
                                    Details = Details,
                                    Wight = v.Weight
                                });
                            }
                            else
                            {
                                Result.ValidationWarnings.Add(new ValidationError
                                {
                                    Code = resultExtract,
                                    Description = v.Issues != null ? v.Issues[0] : "",
                                    Field = v.Field,
                                    TypeVerification = v.TypeVerification,
                                    isWarning = v.IsWarning,
                                    Details = Details,
                                    Wight = v.Weight
                                });
                            }
                        } else
                        {
                            Result.ValidationErrors.Add(new ValidationError
                            {
                                Code = resultExtract,
                                Description = v.Issues != null ? v.Issues[0] : "",
                                Field = v.Field,
                                TypeVerification = v.TypeVerification,
                                isWarning = v.IsWarning,
                                Details = Details,
                                Wight = v.Weight
                            });
                        }
                    }
                }
            }

            // IsValid is true only when no non-warning result had a nonzero numeric code, since
            // the flags look only at the ValidationError lists.
            Result.ValidationCode.IsValid = Result.ValidationErrors.Count == 0;
            Result.ValidationCode.IsWarning = Result.ValidationWarnings.Count > 0;
            Result.ValidationCode.BarcodePDF417IsWell = Result.ValidationBarcodePDF417Errors.Count == 0;
            Result.ValidationCode.Errors = GeneralErrors.ToArray();
            Result.ValidationCode.Warnings = GeneralWarns.ToArray();
            Result.ValidationCode.BarcodeParameters = GeneralBarcode.ToArray();

            var ValidationsCodes = "";

            // Each nonempty code string is trimmed of commas at both ends and replaced by its
            // encrypted form. If encryption does not succeed, the field becomes an empty string;
            // an empty field is left as it is.
            if(!string.IsNullOrEmpty(Result.ValidationCode.ErrorsCodes))
            {
                ValidationsCodes = "";
                Result.ValidationCode.ErrorsCodes = Result.ValidationCode.ErrorsCodes.Trim(',');
                Encryption Encryptor = new Encryption();
                Encryptor.Encrypt(Result.ValidationCode.ErrorsCodes);
                if (Encryptor.Success)
                    ValidationsCodes = Encryptor.EncryptedString;
                Result.ValidationCode.ErrorsCodes = ValidationsCodes;
            }
            // Warning codes go through the same trim and encrypt steps, with a new Encryption
            // instance.
            if(!string.IsNullOrEmpty(Result.ValidationCode.WarningCodes))
            {
                ValidationsCodes = "";
                Result.ValidationCode.WarningCodes = Result.ValidationCode.WarningCodes.Trim(',');
                Encryption Encryptor = new Encryption();
                Encryptor.Encrypt(Result.ValidationCode.WarningCodes);
                if (Encryptor.Success)
                    ValidationsCodes = Encryptor.EncryptedString;
                Result.ValidationCode.WarningCodes = ValidationsCodes;
            }
            // Barcode parameter codes go through the same steps, and again an unsuccessful
            // encryption leaves an empty string.
            if (!string.IsNullOrEmpty(Result.ValidationCode.BarcodecodeParametersCodes))
            {
                ValidationsCodes = "";
                Result.ValidationCode.BarcodecodeParametersCodes = Result.ValidationCode.BarcodecodeParametersCodes.Trim(',');
                Encryption Encryptor = new Encryption();
                Encryptor.Encrypt(Result.ValidationCode.BarcodecodeParametersCodes);
                if (Encryptor.Success)
                    ValidationsCodes = Encryptor.EncryptedString;
                Result.ValidationCode.BarcodecodeParametersCodes = ValidationsCodes;
            }
            return Result;
        }

        /// <summary>
        /// When any result carries the first code, the first result with each of the two other
        /// codes is removed; later results with those codes stay. The list is changed in place and
        /// also returned.
        /// </summary>
        static List<LicenseAnalyzerResult> FilterResults(List<LicenseAnalyzerResult> Results)
        {
            int i = 0;
            if (Results.FindIndex(r => r.ErrorsCode == ResourceStrings.TvA(26422)) >= 0)
            {
                i = Results.FindIndex(r => r.ErrorsCode == ResourceStrings.TvA(26432));
                if (i >= 0)
                    Results.RemoveAt(i);
                i = Results.FindIndex(r => r.ErrorsCode == ResourceStrings.TvA(26566));
                if (i >= 0)
                    Results.RemoveAt(i);
            }
            return Results;
        }

        /// <summary>
        /// Runs once before the type is first used; LicenseManager.Validate throws when no valid
        /// license can be granted.
        /// </summary>
        static IdentityValidator()
        {
            LicenseManager.Validate(typeof(IdentityValidator));
        }
    }
}
