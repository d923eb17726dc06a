/*
 * Collects the outcome of one identity validation: lists of error, warning and barcode findings,
 * plus a ValidationCode summary. BuildValidationResult adds to the lists and fills the summary.
 * ValidateIdentity may instead replace the summary outright for its early return.
 */
using System.ComponentModel;
using System.Collections.Generic;

namespace AG
{
    [LicenseProvider(typeof(TALNOZO.jBN))]
    public class ValidationResult
    {
        System.Collections.Generic.List<ValidationError> _ValidationErrors;
        System.Collections.Generic.List<ValidationError> _ValidationWarnings;
        System.Collections.Generic.List<ValidationError> _ValidationBarcodePDF417Errors;
        ValidationCode _ValidationCode;

        public System.Collections.Generic.List<ValidationError> ValidationErrors
        {
            get
            {
                return _ValidationErrors;
            }
            set
            {
                _ValidationErrors = value;
            }
        }
        public System.Collections.Generic.List<ValidationError> ValidationWarnings
        {
            get
            {
                return _ValidationWarnings;
            }
            set
            {
                _ValidationWarnings = value;
            }
        }

        public System.Collections.Generic.List<ValidationError> ValidationBarcodePDF417Errors
        {
            get
            {
                return _ValidationBarcodePDF417Errors;
            }
            set
            {
                _ValidationBarcodePDF417Errors = value;
            }
        }

        public ValidationCode ValidationCode
        {
            get
            {
                return _ValidationCode;
            }
            set
            {
                _ValidationCode = value;
            }
        }
        /// <summary>
        /// Every list and the summary are created here, so callers can add to the lists and set
        /// ValidationCode members without null checks. An untouched result has three empty lists.
        /// </summary>
        public ValidationResult()
        {
            _ValidationErrors = new List<ValidationError>();
            _ValidationWarnings = new List<ValidationError>();
            _ValidationBarcodePDF417Errors = new List<ValidationError>();
            _ValidationCode = new ValidationCode();
        }
        /// <summary>
        /// Runs once before the type is first used; LicenseManager.Validate throws when no valid
        /// license can be granted.
        /// </summary>
        static ValidationResult()
        {
            LicenseManager.Validate(typeof(ValidationResult));
        }
    }
}
