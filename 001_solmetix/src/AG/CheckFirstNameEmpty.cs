/*
 * Checks that a first-name field is filled in, but only for AamvaPdf417-parsed cards whose issuer
 * and document type pass the "FirstNameEmpty" exclusion list, where CheckEmpty does the work. The
 * ISupportedFields overload never checks anything, and any other card gets a not-validated result
 * with a null IsValid.
 */
using System.ComponentModel;
using AG.IDFormatValidity;
using LicenseAnalysis;
using Lookup;

namespace AG
{
    [LicenseProvider(typeof(TALNOZO.jBN))]
    public class CheckFirstNameEmpty : ILicenseAnalyzer
    {
        /// <summary>
        /// isWarning is never assigned, so it keeps its default, false, on every result.
        /// </summary>
        private readonly bool isWarning;
        private readonly int weight;

        public LicenseAnalyzerResult Run(ISupportedFields analyzeableObject, string issuedBy, ValidationType validationType)
        {
            return new LicenseAnalyzerResult
            {
                Validated = false,
                IsValid = null,
                Issues = null,
                ErrorsCode = string.Empty,
                TypeVerification = validationType,
                IsWarning = isWarning
            };
        }

        public LicenseAnalyzerResult Run(IdentityCardPresenter analyzeableObject, string issuedBy,
            ValidationType validationType)
        {

            LicenseAnalyzerResult result;

            // A null or empty issuer and a null document type are passed as "", so the exclusion
            // lookup never receives null.
            if (analyzeableObject.ParserType == ParserType.AamvaPdf417
                && ExclusionLists.IsAllowedValue("FirstNameEmpty",
                    string.IsNullOrEmpty(analyzeableObject.IssuedBy.Value) ? "" : analyzeableObject.IssuedBy.Value,
                    analyzeableObject.DocumentType.Value ?? "")
                )
            {
                // This path reports LightVerification whatever validationType was passed, and uses
                // the constructor's weight of 85.
                return CheckEmpty.Check(analyzeableObject.FirstName, "FirstNameEmpty", "SolmeTixErrorFirstNameEmpty", ValidationType.LightVerification, weight);
            }

            // Unlike the delegated path, this result sets no Weight, so it keeps the type's
            // default.
            result = new LicenseAnalyzerResult
            {
                Validated = false,
                IsValid = null,
                Issues = null
            };

            result.ErrorsCode = string.Empty;
            result.Field = "FirstName";
            result.TypeVerification = validationType;
            result.IsWarning = isWarning;
            return result;
        }


        public CheckFirstNameEmpty()
        {
            weight = 85;
        }

        static CheckFirstNameEmpty()
        {
            // Runs once before the type is first used; a thrown license exception makes every
            // later use of the type fail.
            LicenseManager.Validate(typeof(CheckFirstNameEmpty));
        }
    }
}
