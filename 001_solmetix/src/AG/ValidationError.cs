/*
 * Holds one finding from identity validation as plain get/set properties: a numeric code, a
 * description, optional details, the field it concerns, the kind of check, a warning flag and a
 * weight. BuildValidationResult creates one for each validated finding whose error code parses to
 * a nonzero integer.
 */
using System.ComponentModel;

namespace AG
{
    [LicenseProvider(typeof(TALNOZO.jBN))]
    public class ValidationError
    {
        int _Code;
        string _Description;
        string _Details;
        string _Field;
        ValidationType _TypeVerification;
        bool _isWarning;
        int _Wight;

        public int Code
        {
            get
            {
                return _Code;
            }
            set
            {
                _Code = value;
            }
        }
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                _Description = value;
            }
        }
        public string Details
        {
            get
            {
                return _Details;
            }
            set
            {
                _Details = value;
            }
        }
        public string Field
        {
            get
            {
                return _Field;
            }
            set
            {
                _Field = value;
            }
        }
        public ValidationType TypeVerification
        {
            get
            {
                return _TypeVerification;
            }
            set
            {
                _TypeVerification = value;
            }
        }
        public bool isWarning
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
        public int Wight
        {
            get
            {
                return _Wight;
            }
            set
            {
                _Wight = value;
            }
        }
        /// <summary>
        /// The text properties start as empty strings rather than null; Code and Wight start at 0
        /// and isWarning at false.
        /// </summary>
        public ValidationError()
        {
            _Description = "";
            _Details = "";
            _Field = "";
        }
        /// <summary>
        /// Runs once before the type is first used; LicenseManager.Validate throws when no valid
        /// license can be granted, so no instance can be made without one.
        /// </summary>
        static ValidationError()
        {
            LicenseManager.Validate(typeof(ValidationError));
        }
    }
}
