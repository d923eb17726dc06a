/*
 * Checks that a gender field is filled in through the IdentityCardPresenter overload, and the
 * ISupportedFields overload always returns a not-validated result. The check runs only when the
 * issuer argument is CA or OR, the card was parsed as AamvaPdf417, its issuer value and document
 * type are present, and the "CheckSexEmpty" exclusion list allows that issuer and document type.
 * Within that, an NH card with AAMVA version 9 is skipped, a non-empty gender is valid and an
 * empty one invalid. Every result carries the warning flag and weight 5 from the constructor.
 */
using System;
using System.ComponentModel;
using AG.IDFormatValidity;
using LicenseAnalysis;
using Lookup;

namespace AG
{
    [LicenseProvider(typeof(TALNOZO.jBN))]
    public class CheckGender : ILicenseAnalyzer
    {
        private readonly bool isWarning;
        private readonly int weight;

        public LicenseAnalyzerResult Run(ISupportedFields analyzeableObject, string issuedBy,
            ValidationType validationType)
        {
            return new LicenseAnalyzerResult
            {
                Validated = false,
                IsValid = null,
                Issues = null,
                ErrorsCode = string.Empty,
                TypeVerification = validationType,
                IsWarning = isWarning,
                Weight = weight
            };
        }

        /// <summary>
        /// There is no try/catch, so a null issuedBy throws NullReferenceException from ToUpper
        /// straight to the caller.
        /// </summary>
        public LicenseAnalyzerResult Run(IdentityCardPresenter analyzeableObject, string issuedBy, ValidationType validationType)
        {
            // The conditions are evaluated left to right and stop at the first false one, so the
            // null checks run before the exclusion lookup reads those values.
            if ((issuedBy.ToUpper() == "CA" || issuedBy.ToUpper() == "OR")
                && analyzeableObject.ParserType == ParserType.AamvaPdf417
                && analyzeableObject.IssuedBy.Value != null
                && analyzeableObject.DocumentType != null
                && ExclusionLists.IsAllowedValue("CheckSexEmpty", analyzeableObject.IssuedBy.Value, analyzeableObject.DocumentType.Value))
            {
                // With the issuedBy argument limited to CA or OR, this fires only when the card
                // itself says NH. Leading zeros are trimmed, so "09" and "0009" give "9".
                if (analyzeableObject.IssuedBy.Value == "NH" && analyzeableObject.AAMVAVersion.Value.TrimStart(new[] { '0' }) == "9")
                {
                    // Returned as not validated, so the field neither passes nor fails for these
                    // cards.
                    return new LicenseAnalyzerResult
                    {
                        Validated = false,
                        IsValid = null,
                        Issues = null,
                        ErrorsCode = string.Empty,
                        TypeVerification = validationType,
                        IsWarning = isWarning,
                        Weight = weight
                    };
                }

                // Only null or "" fails; whitespace such as " " counts as filled in.
                if (!string.IsNullOrEmpty(analyzeableObject.Gender.Value))
                {
                    // The valid result leaves Issues unset rather than explicitly null.
                    return new LicenseAnalyzerResult
                    {
                        Validated = true,
                        IsValid = true,
                        ErrorsCode = string.Empty,
                        TypeVerification = validationType,
                        IsWarning = isWarning,
                        Weight = weight
                    };
                }
                else
                {
                    return new LicenseAnalyzerResult
                    {
                        Validated = true,
                        IsValid = false,
                        Issues = new[] { "Gender is empty" },
                        ErrorsCode = "SolmeTixErrorGenderEmpty",
                        TypeVerification = validationType,
                        IsWarning = isWarning,
                        Weight = weight
                    };

                }

            }

            // Reached whenever any condition in the guard above is false, for example an issuer
            // argument of "TX".
            return new LicenseAnalyzerResult
            {
                Validated = false,
                IsValid = null,
                Issues = null,
                ErrorsCode = string.Empty,
                TypeVerification = validationType,
                IsWarning = isWarning,
                Weight = weight
            };
        }


        public CheckGender()
        {
            // A missing gender counts as a warning with weight 5.
            isWarning = true;
            weight = 5;
        }

        static CheckGender()
        {
            // Runs once before the type is first used; a thrown license exception makes every
            // later use of the type fail.
            LicenseManager.Validate(typeof(CheckGender));
        }
    }
}
