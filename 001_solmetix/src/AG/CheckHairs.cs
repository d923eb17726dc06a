/*
 * Checks a hair-color field when the issuer argument is CA or OR. The value is upper-cased and
 * split on commas, and each part must appear inside at least one token of a list split from a
 * message string on '|' and ' '. The first part with no match gives an invalid result, and if all
 * parts match the result is valid. A null value, another issuer or any exception gives a
 * not-validated result. Every result carries the constructor's warning flag and weight 5.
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
    public class CheckHairs : ILicenseAnalyzer
    {
        public LicenseAnalyzerResult Run(ISupportedFields analyzeableObject, string issuedBy,
            ValidationType validationType)
        {
            try
            {

                // A null issuedBy throws here and is caught, giving the not-validated result.
                if (issuedBy.ToUpper() == "CA" || issuedBy.ToUpper() == "OR")
                {
                    {
                        // Only null skips the check. An empty string splits into one empty part,
                        // and Contains("") is true for any token, so it passes whenever the list
                        // has any token.
                        if (analyzeableObject.HairColor.Value != null)
                        {
                            var haircolorsCodes = MessageStrings.Message27().Split(new[] { "|", " " }, StringSplitOptions.RemoveEmptyEntries).ToList();

                            // Parts are not trimmed. In "AB, CD" the second part is " CD", and
                            // since no token holds a space after splitting, it never matches and
                            // the value is invalid.
                            var haircolors = analyzeableObject.HairColor.Value.ToUpper().Split(new[] { ',' });
                            for (int i = 0; i < haircolors.Length; i++)
                            {
                                // This is a substring test, not equality: a part "B" matches any
                                // token that contains "B". The part is already upper-case, so only
                                // the token is upper-cased here.
                                if (haircolorsCodes.FindIndex(et => et.ToUpper().Contains(haircolors[i])) < 0)
                                {
                                    haircolorsCodes.Clear();
                                    return new LicenseAnalyzerResult
                                    {
                                        Validated = true,
                                        IsValid = false,
                                        Issues = new[] { "HairColor isn't valid" },
                                        ErrorsCode = "SolmeTixErrorHairColor",
                                        TypeVerification = validationType,
                                        Field = "HairColors",
                                        IsWarning = isWarning,
                                        Weight = weight
                                    };
                                }
                            }

                            // Reached only when the loop finds a token for every part.
                            haircolorsCodes.Clear();
                            return new LicenseAnalyzerResult
                            {
                                Validated = true,
                                IsValid = true,
                                Issues = null,
                                ErrorsCode = string.Empty,
                                TypeVerification = validationType,
                                Field = "HairColors",
                                IsWarning = isWarning,
                                Weight = weight
                            };
                        }
                    }
                }
            }
            catch (Exception ex) { }

            // Reached for another issuer, a null hair color, or a caught exception.
            return new LicenseAnalyzerResult
            {
                Validated = false,
                IsValid = null,
                Issues = null,
                ErrorsCode = string.Empty,
                TypeVerification = validationType,
                Field = "HairColors",
                IsWarning = isWarning,
                Weight = weight
            };
        }


        private readonly bool isWarning;
        private readonly int weight;

        public CheckHairs()
        {
            isWarning = true;
            weight = 5;
        }

        static CheckHairs()
        {
            LicenseManager.Validate(typeof(CheckHairs));
        }
    }
}
