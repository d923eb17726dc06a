/*
 * Holds AAMVA version and barcode parameter data, and defines analyzers that each judge one part
 * of a decoded identity card. Each analyzer reports its verdict as a LicenseAnalyzerResult
 * carrying a field label, a weight and a warning flag. Validated false with IsValid null means the
 * analyzer could not decide. Validated true with IsValid true or false means it did, and a failure
 * adds an issue text and an error code. The AAMVA version analyzer reads per-state year lists and
 * a generic version list from NPI.BarcodeRegistry, and loads a state's list the first time it is
 * needed. The class and endorsement analyzers pass the code string to CheckerCodes, and every
 * class runs a license check in its static constructor.
 */
using System;
using System.ComponentModel;

namespace AG
{
    /// <summary>
    /// Sets the version of the AAMVA and the year of issue
    /// </summary>
    [System.ComponentModel.LicenseProvider(typeof(TALNOZO.jBN))]
    public class AAMVAVersion
    {
        private string version;
        private int yearOfIssue;

        /// <summary>
        /// The generic lookup compares this with the card's AAMVA version using ==, so the match is
        /// exact and case-sensitive.
        /// </summary>
        public string Version
        {
            get { return this.version; }
            set { this.version = value; }
        }

        /// <summary>
        /// Used as a lower bound: a card issued in a year earlier than this fails the generic
        /// version check.
        /// </summary>
        public int YearOfIssue
        {
            get { return this.yearOfIssue; }
            set { this.yearOfIssue = value; }
        }

        public AAMVAVersion()
        {
        }

        /// <summary>
        /// Runs once, before the first instance is created or a static member is used. If
        /// LicenseManager.Validate throws a LicenseException here, the type fails to initialize and
        /// every later use of it in the app domain throws TypeInitializationException.
        /// </summary>
        static AAMVAVersion()
        {
            //License Check
            System.ComponentModel.LicenseManager.Validate(typeof(AAMVAVersion));
        }
    }

    /// <summary>
    /// Barcode Parameters (Serie, Size, Rows, Columns)
    /// </summary>
    [System.ComponentModel.LicenseProvider(typeof(TALNOZO.jBN))]
    public class BarcodeParameters
    {
        /// <summary>
        /// Never null: the constructor sets it to empty and the setter replaces null with empty, so
        /// the uppercasing getter cannot hit a null string.
        /// </summary>
        private string serie;
        private int size;
        private int rows;
        private int columns;

        public string Serie
        {
            // Uppercases on each read while the stored text keeps its original case. For example,
            // after setting "ab1", Serie returns "AB1" but the field still holds "ab1".
            get { return this.serie.ToUpper(); }
            set { this.serie = string.IsNullOrEmpty(value) ? "" : value; }
        }

        public int Size
        {
            get { return this.size; }
            set { this.size = value; }
        }

        public int Rows
        {
            get { return this.rows; }
            set { this.rows = value; }
        }

        public int Columns
        {
            get { return this.columns; }
            set { this.columns = value; }
        }

        public BarcodeParameters()
        {
            this.serie = "";
        }

        /// <summary>
        /// Same license check as the other classes; a failure here makes BarcodeParameters unusable
        /// for the rest of the app domain.
        /// </summary>
        static BarcodeParameters()
        {
            //License Check
            System.ComponentModel.LicenseManager.Validate(typeof(BarcodeParameters));
        }
    }

    /// <summary>
    /// Analyzer: Driver license target by state: Checks if the AAMVA version is compatible with the issuance year of the card
    /// </summary>
    [System.ComponentModel.LicenseProvider(typeof(TALNOZO.jBN))]
    public class CheckAAMVAVersionForState : LicenseAnalysis.ILicenseAnalyzer
    {
        //weighing of this analyzer on Document Validation.
        readonly bool isWarning;
        readonly int weight;
        int reserved = 9;
        /// <summary>
        /// This overload ignores its inputs and always reports the check as not performed; the
        /// AAMVA version is only judged through the IdentityCardPresenter overload.
        /// </summary>
        public IDFormatValidity.LicenseAnalyzerResult Run(ISupportedFields supportedFields, string version, ValidationType validationType)
        {
            return new IDFormatValidity.LicenseAnalyzerResult
            {
                Validated = false,
                IsValid = null,
                Issues = null,
                ErrorsCode = string.Empty,
                TypeVerification = validationType,
                Field = "AAMVA VERSION",
                IsWarning = this.isWarning,
                Weight = weight
            };
        }

        /// <summary>
        /// Walks a decision tree and builds one result at its leaf. It reports not validated when
        /// the exclusion list rejects the issuer, when the issuer, issue date or version is null,
        /// when the issuer has no registry entry, or when the state has no record for the issue
        /// year. Otherwise the card passes if the state's list for that year holds the version. It
        /// also passes if the version is in the generic list with a YearOfIssue no later than the
        /// issue year. Every other case fails with _SUVERERROR.
        /// </summary>
        public IDFormatValidity.LicenseAnalyzerResult Run(IdentityCardPresenter fields, string version, ValidationType validationType)
        {
            IDFormatValidity.LicenseAnalyzerResult result;
            // A null issuer or document type is passed to the exclusion list as an empty string.
            // Whatever that lookup returns, a null issuer still ends in the not-validated branch
            // through the trailing test. The IssuedBy and DocumentType objects themselves are
            // dereferenced here, so they must not be null.
            if (Lookup.ExclusionLists.IsAllowedValue("_SUVERERROR", string.IsNullOrEmpty(fields.IssuedBy.Value) ? "" : fields.IssuedBy.Value, fields.DocumentType.Value ?? "") && fields.IssuedBy.Value != null)
            {
                // Both values are needed below: the issue year selects the per-year record, and
                // the version is searched for in it.
                if (fields.IssueDate.Value != null && fields.AAMVAVersion.Value != null)
                {
                    // A negative index means the issuer has no state entry, which leads to the
                    // not-validated result further down.
                    int i = NPI.BarcodeRegistry.getIndexState(fields.IssuedBy.Value); //Get position of the issuer
                    if (i >= 0)
                    {
                        // LoadAAMVAVersions is called only while the state's year list is empty.
                        // If a load leaves the list empty, it is tried again on the next card from
                        // that state.
                        if (NPI.BarcodeRegistry.States[i].ValidAAMVAVersionsPerYear.Count == 0) //If no AAMVA version are set yet
                            NPI.BarcodeRegistry.States[i].LoadAAMVAVersions();
                        //After checking that it isn't necessary to load the current settings, then it looks for an AAMVA version for the year of expedition of this card. 
                        ValidAAMVAPerYear aAMVALICENSYear = NPI.BarcodeRegistry.States[i].ValidAAMVAVersionsPerYear.Find(delegate(ValidAAMVAPerYear x) {return x.Year == fields.IssueDate.Value.Value.Year;}); 

                        if (aAMVALICENSYear != null) //Well there is a record of national AAMVA version as valid
                        {
                            // Exact membership test on the version string. A version not listed
                            // for this year gets a second chance through the generic list below.
                            if (aAMVALICENSYear.ListOfValidVersions.Contains(fields.AAMVAVersion.Value))
                            {
                                result = new IDFormatValidity.LicenseAnalyzerResult()
                                {
                                    Validated = true,
                                    IsValid = true,
                                    Issues = null,
                                    ErrorsCode = string.Empty,
                                    TypeVerification = validationType,
                                    Field = "AAMVA VERSION",
                                    IsWarning = this.isWarning,
                                    Weight = weight
                                };
                            }
                            else
                            {
                                // Searches the registry's generic AAMVAVersion list by exact
                                // Version text. Only the first match is used, so a second entry
                                // with the same Version and a different year is never considered.
                                AAMVAVersion Aamva = NPI.BarcodeRegistry.AAMVAVersions.Find(delegate(AAMVAVersion x) { return x.Version == fields.AAMVAVersion.Value; }); //Searching generics 
                                if (Aamva == null) //This version isn't valid
                                {
                                    result = new IDFormatValidity.LicenseAnalyzerResult()
                                    {
                                        Validated = true,
                                        IsValid = false,
                                        Issues = new string[] { "AAMVA VERSION INVALID FOR THIS STATE" },
                                        ErrorsCode = "_SUVERERROR",
                                        TypeVerification = validationType,
                                        Field = "AAMVA VERSION",
                                        IsWarning = this.isWarning,
                                        Weight = weight
                                    };
                                }
                                else //It's a valid version of AAMVA
                                {
                                    // A generic version passes if its year is on or before the
                                    // issue year. Example: a version with YearOfIssue 2013 passes
                                    // for a card issued in 2014, but fails for one issued in 2012.
                                    if (Aamva.YearOfIssue <= fields.IssueDate.Value.Value.Year) 
                                    {
                                        result = new IDFormatValidity.LicenseAnalyzerResult()
                                        {
                                            Validated = true,
                                            IsValid = true,
                                            Issues = null,
                                            ErrorsCode = string.Empty,
                                            TypeVerification = validationType,
                                            Field = "AAMVA VERSION",
                                            IsWarning = this.isWarning,
                                            Weight = weight
                                        };
                                    }
                                    else //Year of issuance of AAMVA not match with the year of expedition of the document.
                                    {
                                        // Uses the same issue text and _SUVERERROR code as an
                                        // unknown version, so the result alone does not show which
                                        // of the two cases occurred.
                                        result = new IDFormatValidity.LicenseAnalyzerResult()
                                        {   
                                            Validated = true,
                                            IsValid = false,
                                            Issues = new string[] { "AAMVA VERSION INVALID FOR THIS STATE" },
                                            ErrorsCode = "_SUVERERROR",
                                            TypeVerification = validationType,
                                            Field = "AAMVA VERSION",
                                            IsWarning = this.isWarning,
                                            Weight = weight
                                        };
                                    }
                                }
                            }
                        }
                        else //There isn't record of national AAMVA version as valid.
                        {
                            // With no rule for the issue year, the analyzer returns not validated
                            // instead of failing the card.
                            result = new IDFormatValidity.LicenseAnalyzerResult()
                            {   
                                Validated = false,
                                IsValid = null,
                                Issues = null,
                                ErrorsCode = string.Empty,
                                TypeVerification = validationType,
                                Field = "AAMVA VERSION",
                                IsWarning = this.isWarning,
                                Weight = weight
                            };
                        }
                    }
                    else
                    {
                        // getIndexState did not find the issuer among the registered states.
                        result = new IDFormatValidity.LicenseAnalyzerResult()
                        {
                            Validated = false,
                            IsValid = null,
                            Issues = null,
                            ErrorsCode = string.Empty,
                            TypeVerification = validationType,
                            Field = "AAMVA VERSION",
                            IsWarning = this.isWarning,
                            Weight = weight
                        };
                    }
                }
                else
                {
                    // The issue date or the AAMVA version is missing, so neither the year lookup
                    // nor the membership test can run.
                    result = new IDFormatValidity.LicenseAnalyzerResult()
                    {
                        Validated = false,
                        IsValid = null,
                        Issues = null,
                        ErrorsCode = string.Empty,
                        TypeVerification = validationType,
                        Field = "AAMVA VERSION",
                        IsWarning = this.isWarning,
                        Weight = weight
                    };
                }
            }
            else
            {
                // Reached when the exclusion list does not allow this issuer and document type, or
                // when the issuer is null.
                result = new IDFormatValidity.LicenseAnalyzerResult()
                {
                    Validated = false,
                    IsValid = null,
                    Issues = null,
                    ErrorsCode = string.Empty,
                    TypeVerification = validationType,
                    Field = "AAMVA VERSION",
                    IsWarning = this.isWarning,
                    Weight = weight
                };
            }

            return result;
        }

        /// <summary>
        /// Every result from this analyzer carries the warning flag and a weight of 20.
        /// </summary>
        public CheckAAMVAVersionForState()
        {
            this.isWarning = true;
            weight = 20;

        }

        /// <summary>
        /// License check; if it throws, this analyzer can never be constructed in the app domain.
        /// </summary>
        static CheckAAMVAVersionForState()
        {
            //License Check
            System.ComponentModel.LicenseManager.Validate(typeof(CheckAAMVAVersionForState));
        }
    }

    /// <summary>
    /// Analyzer: Driver license target by state: Checks if a value in IDS/PDS barcodes are within the pattern/structure
    /// </summary>
    [System.ComponentModel.LicenseProvider(typeof(TALNOZO.jBN))]
    public class CheckClassificationCode : LicenseAnalysis.ILicenseAnalyzer
    {
        //weighing of this analyzer on Document Validation.
        readonly bool isWarning;
        readonly int weight;

        /// <summary>
        /// Always reports not validated; the class code is only judged through the
        /// IdentityCardPresenter overload.
        /// </summary>
        public IDFormatValidity.LicenseAnalyzerResult Run(ISupportedFields supportedFields, string version, ValidationType validationType)
        {
            return new IDFormatValidity.LicenseAnalyzerResult
            {
                Validated = false,
                IsValid = null,
                Issues = null,
                ErrorsCode = string.Empty,
                TypeVerification = validationType,
                Field = "CLASS",
                IsWarning = this.isWarning,
                Weight = this.weight
            };
        }

        /// <summary>
        /// Only AAMVA2003 and AAMVA2009 are judged, matched case-insensitively through ToUpper, and
        /// version must not be null because ToUpper is called on it. The card must be a
        /// DriverLicense with a class code and an issuer. The uppercased code and issuer go to
        /// CheckerCodes, whose verdict maps to pass, not validated, or fail with _CLASSERROR.
        /// </summary>
        public IDFormatValidity.LicenseAnalyzerResult Run(IdentityCardPresenter fields, string version, ValidationType validationType)
        {
            if (version.ToUpper() == "AAMVA2009" || version.ToUpper() == "AAMVA2003")
            {
                if (fields.DocumentType.Value != null)
                    try
                    {
                        // DocumentType must equal "DriverLicense" exactly, with case counted. Any
                        // other document type, or a missing code or issuer, falls through to the
                        // not-validated result at the end.
                        if (fields.DocumentType.Value == "DriverLicense" && fields.ClassificationCode.Value != null && fields.IssuedBy.Value != null)
                        {
                            string value = fields.ClassificationCode.Value.ToUpper();
                            // An empty code or the literal NONE means no class was recorded, and
                            // this is not treated as a failure. Because the value is uppercased
                            // first, none and None are skipped too.
                            if (!(value.Equals(string.Empty) || value.Equals("NONE")))
                            {

                                CheckerCodes C_Checker = new CheckerCodes();
                                // The code and the issuer are both uppercased before the check, so
                                // lower-case barcode text is judged the same as upper-case.
                                var resof = C_Checker.Check(value, fields.IssuedBy.Value.ToUpper(), TypeOfResource.ClassificationCode);
                                switch (resof)
                                {
                                    case ResultOfCheckCodes.CorrectCodes:
                                        return new IDFormatValidity.LicenseAnalyzerResult
                                        {
                                            Validated = true,
                                            IsValid = true,
                                            Issues = null,
                                            ErrorsCode = string.Empty,
                                            TypeVerification = validationType,
                                            Field = "CLASS",
                                            IsWarning = this.isWarning,
                                            Weight = this.weight

                                        };
                                    // The checker does not accept the issuer, so the class cannot
                                    // be judged and the result is not validated rather than
                                    // invalid.
                                    case ResultOfCheckCodes.WrongIssueBy:
                                        return new IDFormatValidity.LicenseAnalyzerResult
                                        {
                                            Validated = false,
                                            IsValid = null,
                                            Issues = null,
                                            ErrorsCode = string.Empty,
                                            TypeVerification = validationType,
                                            Field = "CLASS",
                                            IsWarning = this.isWarning,
                                            Weight = this.weight
                                        };
                                    case ResultOfCheckCodes.WrongCodes:
                                        return new IDFormatValidity.LicenseAnalyzerResult
                                        {
                                            Validated = true,
                                            IsValid = false,
                                            Issues = new string[] { "INVALID CLASS"},
                                            ErrorsCode = "_CLASSERROR",
                                            TypeVerification = validationType,
                                            Field = "CLASS",
                                            IsWarning = this.isWarning,
                                            Weight = this.weight
                                        };
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
            }


            // Shared fallback for other spec versions, missing inputs, an empty or NONE code, and
            // any verdict the switch does not handle. It also covers any exception thrown inside
            // the try, which the empty catch swallows.
            return new IDFormatValidity.LicenseAnalyzerResult
            {
                Validated = false,
                IsValid = null,
                Issues = null,
                ErrorsCode = string.Empty,
                TypeVerification = validationType,
                Field = "CLASS",
                IsWarning = this.isWarning,
                Weight = this.weight
            };
        }

        /// <summary>
        /// Every result carries the warning flag and a weight of 5.
        /// </summary>
        public CheckClassificationCode()
        {
            this.isWarning = true;

            this.weight = 5;
        }

        /// <summary>
        /// License check, run before first use of the analyzer.
        /// </summary>
        static CheckClassificationCode()
        {
            //License Check
            System.ComponentModel.LicenseManager.Validate(typeof(CheckClassificationCode));
        }
    }

    /// <summary>
    /// Analyzer: Driver license target by state: Checks the logic of the dates in IDS/PDS
    /// </summary>
    [System.ComponentModel.LicenseProvider(typeof(TALNOZO.jBN))]
    public class CheckDates : LicenseAnalysis.ILicenseAnalyzer
    {
        //weighing of this analyzer on Document Validation.
        readonly bool isWarning;
        /// <summary>
        /// The constructor sets this to 85. isWarning is never assigned, so it keeps the bool
        /// default of false and date results are not flagged as warnings.
        /// </summary>
        readonly int weight;

        /// <summary>
        /// Unlike the code analyzers, this one works on ISupportedFields and needs all three dates.
        /// For AAMVA2003 or AAMVA2009 it requires birth before issue and issue before expiration,
        /// both strictly. Example: birth 1990-04-02, issue 2021-06-10 and expiry 2029-04-02 pass.
        /// An expiry of 2021-06-10, equal to the issue date, fails with the
        /// issuance-after-expiration text.
        /// </summary>
        public IDFormatValidity.LicenseAnalyzerResult Run(ISupportedFields supportedFields, string version, ValidationType validationType)
        {
            // version must not be null because ToUpper is called on it; the match ignores case.
            if (version.ToUpper() == "AAMVA2009" || version.ToUpper() == "AAMVA2003")
            {
                if (supportedFields.ExpirationDate.Value != null && supportedFields.IssueDate.Value != null && supportedFields.Birthdate.Value != null)
                {
                    // The birth date is checked first, so a card with both faults reports only the
                    // birth-date issue.
                    if (supportedFields.Birthdate.Value < supportedFields.IssueDate.Value)
                    {
                        if (supportedFields.IssueDate.Value < supportedFields.ExpirationDate.Value)
                        {
                            return new IDFormatValidity.LicenseAnalyzerResult
                            {
                                Validated = true,
                                IsValid = true,
                                Issues = null,
                                ErrorsCode = string.Empty,
                                TypeVerification = validationType,
                                Field = "DATES",
                                IsWarning = this.isWarning,
                                Weight = this.weight
                            };
                        }
                        else
                        {
                            return new IDFormatValidity.LicenseAnalyzerResult
                            {
                                Validated = true,
                                IsValid = false,
                                Issues = new string[] { "DOCUMENT ISSUANCE DATE IS AFTER THE DOCUMENT EXPIRATION DATE" },
                                ErrorsCode = "_DTEERROR",
                                TypeVerification = validationType,
                                Field = "DATES",
                                IsWarning = this.isWarning,
                                Weight = this.weight
                            };
                        }
                    }
                    else
                    {
                        return new IDFormatValidity.LicenseAnalyzerResult
                        {
                            Validated = true,
                            IsValid = false,
                            Issues = new string[] { "DATE OF BIRTH IS AFTER DOCUMENT ISSUANCE DATE" },
                            ErrorsCode = "_DTEERROR",
                            TypeVerification = validationType,
                            Field = "DATES",
                            IsWarning = this.isWarning,
                            Weight = this.weight
                        };
                    }
                }
                else
                {
                    // At least one of the three dates is missing, so no order can be checked.
                    return new IDFormatValidity.LicenseAnalyzerResult
                    {
                        Validated = false,
                        IsValid = null,
                        Issues = null,
                        ErrorsCode = string.Empty,
                        TypeVerification = validationType,
                        Field = "DATES",
                        IsWarning = this.isWarning,
                        Weight = this.weight
                    };
                }
            }

            // Spec versions other than AAMVA2003 and AAMVA2009 are not judged.
            return new IDFormatValidity.LicenseAnalyzerResult
            {
                Validated = false,
                IsValid = null,
                Issues = null,
                ErrorsCode = string.Empty,
                TypeVerification = validationType,
                Field = "DATES",
                IsWarning = this.isWarning,
                Weight = this.weight
            };
        }

        public CheckDates()
        {
            this.weight = 85;
        }

        static CheckDates()
        {
            //License Check
            System.ComponentModel.LicenseManager.Validate(typeof(CheckDates));
        }
    }

    /// <summary>
    /// Analyzer: If a fields is null then fails this check, otherwise returns success.
    /// </summary>
    /// <remarks>Verifies if is there any empty field or not (License Verification)</remarks>
    [System.ComponentModel.LicenseProvider(typeof(TALNOZO.jBN))]
    public class CheckEmpty
    {
        /// <summary>
        /// Passes only when the field exists and its value is neither empty nor exactly "NONE"; the
        /// NONE test is case-sensitive, so "none" passes. The caller's label, error code, type and
        /// weight are copied into the result. Example: fieldName "LAST_NAME" on an empty value
        /// gives Issues "MISSING LAST_NAME" and Field "LASTNAME". A pass keeps Field "LAST_NAME".
        /// </summary>
        public static IDFormatValidity.LicenseAnalyzerResult Check(IDCardField<string> field, string fieldName, string erroCode, ValidationType type, int weight)
        {
            // Starts false, so a null field goes straight to the failure result with no further
            // test.
            bool valueIsOk = false;

            if (field != null)
            {
                if (field.Value != null)
                {
                    // String.ToString returns the string itself, so this tests the value for
                    // empty.
                    valueIsOk =
                        !string.IsNullOrEmpty(field.Value.ToString())
                        &&
                        !field.Value.Equals("NONE");
                }
                else
                {
                    valueIsOk = false;
                }
            }

            if (valueIsOk)
            {
                return new IDFormatValidity.LicenseAnalyzerResult//return success
                {
                    Validated = true,
                    IsValid = true,
                    Issues = null,
                    ErrorsCode = string.Empty,
                    Field = fieldName,
                    TypeVerification = type,
                    Weight = weight
                };
            }
            else
            {
                // Only this branch strips underscores from Field; the issue text keeps the label
                // as given.
                return new IDFormatValidity.LicenseAnalyzerResult//return failure
                {
                    Validated = true,
                    IsValid = false,
                    Issues = new string[] { "MISSING " + fieldName },
                    ErrorsCode = erroCode,
                    Field = fieldName.Replace("_", ""),
                    TypeVerification = type,
                    Weight=weight
                };
            }
        }

        public CheckEmpty()
        {
        }

        /// <summary>
        /// Check is static, so this constructor and its license check run on the first call to
        /// Check, even without an instance.
        /// </summary>
        static CheckEmpty()
        {
            //License Check
            System.ComponentModel.LicenseManager.Validate(typeof(CheckEmpty));
        }
    }

    /// <summary>
    /// Analyzer: Driver license target by state: Checks if a value in IDS/PDS barcodes are within the pattern/structure
    /// </summary>
    [System.ComponentModel.LicenseProvider(typeof(TALNOZO.jBN))]
    public class CheckEndorsementsCode : LicenseAnalysis.ILicenseAnalyzer
    {
        //weighing of this analyzer on Document Validation.
        readonly bool isWarning;
        readonly int weight;

        /// <summary>
        /// Always reports not validated; endorsements are only judged through the
        /// IdentityCardPresenter overload.
        /// </summary>
        public IDFormatValidity.LicenseAnalyzerResult Run(ISupportedFields supportedFields, string version, ValidationType validationType)
        {
            return new IDFormatValidity.LicenseAnalyzerResult
            {
                Validated = false,
                IsValid = null,
                Issues = null,
                ErrorsCode = string.Empty,
                TypeVerification = validationType,
                Field = "ENDORSEMENT",
                IsWarning = this.isWarning,
                Weight = this.weight

            };
        }

        /// <summary>
        /// Follows the class-code analyzer but uses EndorsementsCode,
        /// TypeOfResource.EndorsementCode and _ENDSERROR. It has the same spec filter,
        /// DriverLicense requirement, empty or NONE skip, and mapping of CheckerCodes verdicts.
        /// version must not be null.
        /// </summary>
        public IDFormatValidity.LicenseAnalyzerResult Run(IdentityCardPresenter fields, string version, ValidationType validationType)
        {
            if (version.ToUpper() == "AAMVA2009" || version.ToUpper() == "AAMVA2003")
            {
                if (fields.DocumentType.Value != null)
                    try
                    {
                        if (fields.DocumentType.Value == "DriverLicense" && fields.EndorsementsCode.Value != null && fields.IssuedBy.Value != null)
                        {
                            var value = fields.EndorsementsCode.Value.ToUpper();
                            // An empty value, or NONE in any case once uppercased, means no
                            // endorsements were recorded and is not a failure.
                            if (!(value.Equals(string.Empty) || value.Equals("NONE")))
                            {
                                CheckerCodes C_Checker = new CheckerCodes();
                                var resof = C_Checker.Check(value, fields.IssuedBy.Value.ToUpper(), TypeOfResource.EndorsementCode);
                                switch (resof)
                                {
                                    case ResultOfCheckCodes.CorrectCodes:
                                        return new IDFormatValidity.LicenseAnalyzerResult
                                        {
                                            Validated = true,
                                            IsValid = true,
                                            Issues = null,
                                            ErrorsCode = string.Empty,
                                            TypeVerification = validationType,
                                            Field = "ENDORSEMENT",
                                            IsWarning = this.isWarning,
                                            Weight = this.weight
                                        };
                                    // The checker cannot judge this issuer, so the endorsements
                                    // are left unvalidated rather than marked invalid.
                                    case ResultOfCheckCodes.WrongIssueBy:
                                        return new IDFormatValidity.LicenseAnalyzerResult
                                        {
                                            Validated = false,
                                            IsValid = null,
                                            Issues = null,
                                            ErrorsCode = string.Empty,
                                            TypeVerification = validationType,
                                            Field = "ENDORSEMENT",
                                            IsWarning = this.isWarning,
                                            Weight = this.weight
                                        };
                                    case ResultOfCheckCodes.WrongCodes:
                                        return new IDFormatValidity.LicenseAnalyzerResult
                                        {
                                            Validated = true,
                                            IsValid = false,
                                            Issues = new string[] { "INVALID ENDORSEMENTS" },
                                            ErrorsCode = "_ENDSERROR",
                                            TypeVerification = validationType,
                                            Field = "ENDORSEMENT",
                                            IsWarning = this.isWarning,
                                            Weight = this.weight
                                        };
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
            }


            // Reached for other spec versions, missing inputs, an empty or NONE code, unhandled
            // verdicts, and any exception swallowed by the empty catch.
            return new IDFormatValidity.LicenseAnalyzerResult
            {
                Validated = false,
                IsValid = null,
                Issues = null,
                ErrorsCode = string.Empty,
                TypeVerification = validationType,
                Field = "ENDORSEMENT",
                IsWarning = this.isWarning,
                Weight = this.weight

            };
        }

        /// <summary>
        /// Every result carries the warning flag and a weight of 5.
        /// </summary>
        public CheckEndorsementsCode()
        {
            this.isWarning = true;

            this.weight = 5;
        }

        /// <summary>
        /// License check, run before first use of the analyzer.
        /// </summary>
        static CheckEndorsementsCode()
        {
            //License Check
            System.ComponentModel.LicenseManager.Validate(typeof(CheckEndorsementsCode));
        }
    }
}
