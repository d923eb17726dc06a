/*
 * Builds a single record from seven card fields and looks it up, line by line, in the text
 * returned by MessageStrings.Message38. An exact match is reported as a DataManipulation failure,
 * and no match as a pass, both with weight 100. If anything throws, the result is marked
 * unvalidated and still gets IsValid true.
 */
using AG;
using AG.IDFormatValidity;
using System;
using System.Linq;
using Messages;


namespace Licensing
{
    class ExpectedTextChecker
    {
        readonly bool _isWarning;
        readonly int _weight;

        public ExpectedTextChecker()
        {
            _weight = 100;
        }

        public LicenseAnalyzerResult AnalyzeLicenseText(IdentityCardPresenter front)
        {

            try
            {
                // Each field is embedded through its string conversion, joined by semicolons. The
                // key always contains six semicolons, so it never matches the empty entries
                // produced by splitting CRLF line endings.
                var toAppend = $"{front.LicenseNumber};{front.FullName};{front.IssueDate};{front.ExpirationDate};{front.Address1};{front.Birthdate};{front.DocumentType}";
                var base64 = MessageStrings.Message38().Split('\n', '\r').ToList();
                // The match is exact and case-sensitive.
                var indexResult = base64.FindIndex(e => e.Equals(toAppend));

                if (indexResult >= 0)
                {
                    return new LicenseAnalyzerResult
                    {
                        Validated = true,
                        IsValid = false,
                        Issues = new string[] { "License number is found on bad results list" },
                        ErrorsCode = "DataManipulation",
                        TypeVerification = ValidationType.LightVerification,
                        Field = "",
                        IsWarning = _isWarning,
                        Weight = _weight,
                    };
                }

                //If everything fine return valid result
                return new LicenseAnalyzerResult
                {
                    Validated = true,
                    IsValid = true,
                    Issues = null
                    ,
                    ErrorsCode = string.Empty,
                    TypeVerification = ValidationType.LightVerification,
                    Field = "",
                    IsWarning = _isWarning,
                    Weight = _weight,
                };
            }
            catch
            {
                //Return an unvalidated result if the check fails
                return new LicenseAnalyzerResult
                {
                    Validated = false,
                    IsValid = true,
                    Issues = null
                    ,
                    ErrorsCode = string.Empty,
                    TypeVerification = ValidationType.LightVerification,
                    Field = "",
                    IsWarning = _isWarning,
                    Weight = _weight

                };
            }



        }
    }
}
