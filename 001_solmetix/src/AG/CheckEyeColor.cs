/*
 * Checks an eye-color field against a list of accepted codes, but only when the issuer argument is
 * CA or OR, compared case-insensitively. The list comes from a message string split on '|' and ' '
 * into tokens. A case-insensitive exact match gives a valid result, and no match gives an invalid
 * one with an error code. Every other path, including another issuer, an empty value or any
 * exception, yields a not-validated result with a null IsValid. All results carry the warning flag
 * and weight set in the constructor.
 */
using System;
using System.ComponentModel;
using System.Linq;
using AG.IDFormatValidity;
using LicenseAnalysis;
using Messages;

namespace AG
{
    [LicenseProvider(typeof(TALNOZO.jBN))]
    public class CheckEyeColor : ILicenseAnalyzer
    {
        /// <summary>
        /// A null issuedBy or analyzeableObject throws inside the try and is caught, so the caller
        /// still gets the not-validated result rather than an exception.
        /// </summary>
        public LicenseAnalyzerResult Run(ISupportedFields analyzeableObject, string issuedBy,
            ValidationType validationType)
        {
            try
            {
                if (issuedBy.ToUpper() == "CA" || issuedBy.ToUpper() == "OR")
                {
                    {
                        // Поле може бути порожнє, тому пусте поле не вважаємо невалідним і нічого не перевіряємо

                        if (!string.IsNullOrEmpty(analyzeableObject.EyeColor.Value))
                        {
                            // RemoveEmptyEntries drops the empty pieces that doubled separators
                            // would leave, so only real tokens are compared; the list form is
                            // needed for FindIndex.
                            var eyecolorsCodes = MessageStrings.Message26().Split(new[] { "|", " " }, StringSplitOptions.RemoveEmptyEntries).ToList();

                            // Both sides are upper-cased and compared whole, so a value "abc"
                            // matches a token "ABC" but not a token "ABCD".
                            if (eyecolorsCodes.FindIndex(et => et.ToUpper() == analyzeableObject.EyeColor.Value.ToUpper()) >= 0)
                            {
                                eyecolorsCodes.Clear();
                                return new LicenseAnalyzerResult
                                {
                                    Validated = true,
                                    IsValid = true,
                                    Issues = null,
                                    ErrorsCode = string.Empty,
                                    TypeVerification = validationType,
                                    Field = "EyeColor",
                                    IsWarning = isWarning,
                                    Weight = weight
                                };
                            }

                            eyecolorsCodes.Clear();
                            return new LicenseAnalyzerResult
                            {
                                Validated = true,
                                IsValid = false,
                                Issues = new[] { "EyeColor isn't valid" },
                                ErrorsCode = "SolmeTixErrorEyeColor",
                                TypeVerification = validationType,
                                Field = "EyeColor",
                                IsWarning = isWarning,
                                Weight = weight

                            };
                        }
                    }
                }

            }
            catch (Exception ex) { }

            // Reached for another issuer, a null or empty eye color, or a caught exception; a null
            // IsValid marks the field as unchecked rather than failed.
            return new LicenseAnalyzerResult
            {
                Validated = false,
                IsValid = null,
                Issues = null,
                ErrorsCode = string.Empty,
                TypeVerification = validationType,
                Field = "EyeColor",
                IsWarning = isWarning,
                Weight = weight
            };
        }


        private readonly bool isWarning;
        private readonly int weight;


        /// <summary>
        /// Every result is reported as a warning with weight 15.
        /// </summary>
        public CheckEyeColor()
        {
            isWarning = true;
            weight = 15;
        }

        /// <summary>
        /// Runs once, before the first instance is created or a static member is used; if
        /// LicenseManager.Validate throws, the type cannot initialize and each later use fails with
        /// TypeInitializationException.
        /// </summary>
        static CheckEyeColor()
        {
            LicenseManager.Validate(typeof(CheckEyeColor));
        }
    }
}
