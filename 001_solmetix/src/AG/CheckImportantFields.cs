/*
 * Checks whether an identity card presenter holds any principal license data and reports the
 * outcome as a LicenseAnalyzerResult. Both Run overloads build the same result shape, copying in
 * the validation type, the warning flag and the weight. The ISupportedFields overload always
 * returns an unvalidated result. The IdentityCardPresenter overload first filters by country, then
 * tests the fields through HasValue. The static constructor validates the component license before
 * any instance exists, and the instance constructor fixes the weight.
 */
using System;
using System.ComponentModel;
using AG.IDFormatValidity;
using LicenseAnalysis;

namespace AG
{
    // <summary>
    //     Rule for license validation that works with the principal data of the license.

    //     Only licenses from the supported jurisdictions are checked; for any other one
    //     (or when no jurisdiction is given) the result is not validated.

    //     Returns IsValid = true when at least one of the principal fields holds a value.
    //     Returns IsValid = false, with an issue and an error code, when all of them are missing.
    // </summary>
    [LicenseProvider(typeof(TALNOZO.jBN))]
    public class CheckImportantFields : ILicenseAnalyzer
    {
        #region Properties

        /// <summary>
        /// Both values are copied into every result and, being readonly, stay fixed after
        /// construction.
        /// </summary>
        private readonly bool _warning;
        private readonly int _weight;

        #endregion

        #region ILicenseAnalyzer Members

        /// <summary>
        /// Whatever the input, this overload returns Validated = false and IsValid = null, so a
        /// caller never gets a pass or fail from it.
        /// </summary>
        public LicenseAnalyzerResult Run(ISupportedFields license, string country, ValidationType validationType)
        {
            return new LicenseAnalyzerResult
            {
                Validated = false,
                IsValid = null,
                Issues = null,
                ErrorsCode = string.Empty,
                TypeVerification = validationType,
                IsWarning = _warning,
                Weight = _weight
            };
        }

        public LicenseAnalyzerResult Run(IdentityCardPresenter license, string country,
            ValidationType validationType)
        {
            // This returns early for a null or empty country, before ToUpper would be called on
            // it.
            if (string.IsNullOrEmpty(country))
                return new LicenseAnalyzerResult
                {
                    Validated = false,
                    IsValid = null,
                    Issues = null,
                    ErrorsCode = string.Empty,
                    TypeVerification = validationType,
                    IsWarning = _warning,
                    Weight = _weight
                };

            // Upper-casing the country lets mixed-case input match. A country equal to neither
            // resource string comes back unvalidated.
            if (!(country.ToUpper() == StringPool.ResourceStrings.TvA(3130)) &&
                !(country.ToUpper() == StringPool.ResourceStrings.TvA(3140)))
                return new LicenseAnalyzerResult
                {
                    Validated = false,
                    IsValid = null,
                    Issues = null,
                    ErrorsCode = string.Empty,
                    TypeVerification = validationType,
                    IsWarning = _warning,
                    Weight = _weight
                };

            // The || chain short-circuits, so evaluation stops at the first field found and the
            // later fields are not read. Dates count as present whenever their ToString text is
            // non-empty, without the placeholder test in HasValue.
            bool anyFieldPresent =
                HasValue(license.VehicleClassCode.Value) ||
                HasValue(license.RestrictionCode.Value) ||
                HasValue(license.EndorsementsCode.Value) ||
                !string.IsNullOrEmpty(license.ExpirationDate.Value.ToString()) ||
                HasValue(license.LastName.Value) ||
                HasValue(license.FirstName.Value) ||
                HasValue(license.MiddleName.Value) ||
                !string.IsNullOrEmpty(license.IssueDate.Value.ToString()) ||
                !string.IsNullOrEmpty(license.Birthdate.Value.ToString()) ||
                HasValue(license.Gender.Value) ||
                HasValue(license.EyeColor.Value) ||
                HasValue(license.Height.Value) ||
                HasValue(license.Address1.Value) ||
                HasValue(license.Address2.Value) ||
                HasValue(license.City.Value) ||
                HasValue(license.LicenseNumber.Value);

            // Only the case where every field is missing fails, and it carries one issue and an
            // error code from the resource pool.
            if (!anyFieldPresent)
                return new LicenseAnalyzerResult
                {
                    Validated = true,
                    IsValid = false,
                    Issues = new[] { StringPool.ResourceStrings.TvA(4218) },
                    ErrorsCode = StringPool.ResourceStrings.TvA(4268),
                    TypeVerification = validationType,
                    IsWarning = _warning,
                    Weight = _weight
                };

            return new LicenseAnalyzerResult
            {
                Validated = true,
                IsValid = true,
                Issues = null,
                ErrorsCode = string.Empty,
                TypeVerification = validationType,
                IsWarning = _warning,
                Weight = _weight
            };
        }

        #endregion

        #region Helpers

        /// <summary>
        /// This returns false for null, for empty, and for any value whose upper-cased form equals
        /// resource string 3176, so that value counts as missing in any casing.
        /// </summary>
        private static bool HasValue(string value)
        {
            return !string.IsNullOrEmpty(value) && !(value.ToUpper() == StringPool.ResourceStrings.TvA(3176));
        }

        #endregion

        #region Constructors

        /// <summary>
        /// This runs once before the type is first used. LicenseManager.Validate throws when no
        /// license is granted, which surfaces as a TypeInitializationException and blocks every
        /// instance.
        /// </summary>
        static CheckImportantFields()
        {
            LicenseManager.Validate(typeof(CheckImportantFields));
        }

        public CheckImportantFields()
        {
            // Every result carries weight 85. Because _warning keeps its default, IsWarning is
            // always false.
            _weight = 85;
        }

        #endregion
    }
}
