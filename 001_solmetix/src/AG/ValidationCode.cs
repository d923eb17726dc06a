/*
 * Carries the outcome of validating a code: an overall verdict, a warning flag, a PDF417 barcode
 * flag, and lists of errors, warnings and barcode parameters, each with a matching string of
 * codes. It only stores values, and whoever fills it sets each property.
 */
using System.ComponentModel;

namespace AG
{
    [LicenseProviderAttribute(typeof(TALNOZO.jBN))]
    public class ValidationCode
    {
        #region Поля и свойства

        /// <summary>
        /// Null means no verdict has been assigned yet, so readers must tell it apart from false.
        /// </summary>
        private bool? _isValid = null;
        public bool? IsValid
        {
            get
            {
                return _isValid;
            }
            set
            {
                _isValid = value;
            }
        }

        private bool _isWarning = false;
        public bool IsWarning
        {
            get
            {
                return _isWarning;
            }
            set
            {
                _isWarning = value;
            }
        }

        /// <summary>
        /// Starts true, so the barcode counts as fine unless something sets it to false.
        /// </summary>
        private bool _barcodePDF417IsWell = true;
        public bool BarcodePDF417IsWell
        {
            get
            {
                return _barcodePDF417IsWell;
            }
            set
            {
                _barcodePDF417IsWell = value;
            }
        }

        /// <summary>
        /// These arrays and the code strings below start null, because the constructor creates none
        /// of them, so readers must check for null before use.
        /// </summary>
        private string[] _errors;
        public string[] Errors
        {
            get
            {
                return _errors;
            }
            set
            {
                _errors = value;
            }
        }

        private string[] _warnings;
        public string[] Warnings
        {
            get
            {
                return _warnings;
            }
            set
            {
                _warnings = value;
            }
        }

        private string[] _barcodeParameters;
        public string[] BarcodeParameters
        {
            get
            {
                return _barcodeParameters;
            }
            set
            {
                _barcodeParameters = value;
            }
        }

        private string _errorsCodes;
        public string ErrorsCodes
        {
            get
            {
                return _errorsCodes;
            }
            set
            {
                _errorsCodes = value;
            }
        }

        private string _warningCodes;
        public string WarningCodes
        {
            get
            {
                return _warningCodes;
            }
            set
            {
                _warningCodes = value;
            }
        }

        private string _barcodecodeParametersCodes;
        public string BarcodecodeParametersCodes
        {
            get
            {
                return _barcodecodeParametersCodes;
            }
            set
            {
                _barcodecodeParametersCodes = value;
            }
        }

        #endregion Поля и свойства

        /// <summary>
        /// Same license check as in the other types: if it throws, the first use of ValidationCode
        /// fails.
        /// </summary>
        static ValidationCode()
        {
            LicenseManager.Validate(typeof(ValidationCode));
        }

        public ValidationCode()
        {
        }
    }
}
