/*
 * Checks that the first, last and, when present, middle name of an ID record match configured
 * patterns, and reports one pass or fail result for the name field. Run builds four regular
 * expressions from pooled resource strings. It applies a format test to every name part and then a
 * two-stage character test. Either way, the result carries the weight of 20 set in the
 * constructor. A static constructor checks the license before the type is first used.
 */
using System.Text.RegularExpressions;
using System.ComponentModel;
using StringPool;
using LicenseAnalysis;

namespace AG
{
    [LicenseProvider(typeof(TALNOZO.jBN))]
    public class ChekFormatPartsOfName : ILicenseAnalyzer
    {
        /// <summary>
        /// This field is not assigned in this class, so it keeps the default false, and every
        /// result from Run is reported as non-warning.
        /// </summary>
        readonly bool NotMasterVia;
        readonly int BadValue;

        public IDFormatValidity.LicenseAnalyzerResult Run(ISupportedFields idFrame, string State = "USA", ValidationType TypeVerification = ValidationType.NotSet)
        {
            // Null or empty values become "", so the regex tests never see null. FirstName and
            // LastName themselves must exist, while MiddleName may be absent.
            var FirstName = string.IsNullOrEmpty(idFrame.FirstName.Value) ? "" : idFrame.FirstName.Value;
            var LastName = string.IsNullOrEmpty(idFrame.LastName.Value) ? "" : idFrame.LastName.Value;
            var MiddleName = idFrame.MiddleName != null ? string.IsNullOrEmpty(idFrame.MiddleName.Value) ? "" : idFrame.MiddleName.Value : "";
            var FormatRegexToUSA = new Regex(ResourceStrings.TvA(4776), RegexOptions.ExplicitCapture);
            var FormatRegexToCAN = new Regex(ResourceStrings.TvA(4818), RegexOptions.ExplicitCapture);
            var ValidCaractersFirstLastName = new Regex(ResourceStrings.TvA(4862), RegexOptions.ExplicitCapture);
            var ValidCaractersMiddleName = new Regex(ResourceStrings.TvA(4870));

            // An empty middle name passes, because only a nonempty one is tested, and it is tested
            // against the second format pattern rather than the first.
            var FirstAndLastNameAreCorrect = FormatRegexToUSA.IsMatch(FirstName) && FormatRegexToUSA.IsMatch(LastName) && (!string.IsNullOrEmpty(MiddleName) ? FormatRegexToCAN.IsMatch(MiddleName) : true);

            var IsValidCaracters = true;
            if (FirstAndLastNameAreCorrect)
            {
                // The character test runs only when some name part matches the first character
                // pattern; if none does, IsValidCaracters stays true. When one does, at least one
                // part must then match the second pattern, or the name fails.
                if (ValidCaractersFirstLastName.IsMatch(FirstName) || ValidCaractersFirstLastName.IsMatch(LastName) || (!string.IsNullOrEmpty(MiddleName) ? ValidCaractersFirstLastName.IsMatch(MiddleName) : false))
                {
                    IsValidCaracters = ValidCaractersMiddleName.IsMatch(FirstName) || ValidCaractersMiddleName.IsMatch(LastName) || (!string.IsNullOrEmpty(MiddleName) ? ValidCaractersMiddleName.IsMatch(MiddleName) : false);
                }
            }

            if (FirstAndLastNameAreCorrect && IsValidCaracters)
            {
                // A pass still reports Weight 20, the same as a failure, since both use BadValue.
                return new IDFormatValidity.LicenseAnalyzerResult
                {
                    Validated = true,
                    IsValid = true,
                    Issues = null,
                    ErrorsCode = string.Empty,
                    Field = ResourceStrings.TvA(2436),
                    TypeVerification = TypeVerification,
                    IsWarning = NotMasterVia,
                    Weight = BadValue
                };
            }

            // Failing either test gives this result, with one issue message and an error code;
            // Validated is true in both outcomes.
            return new IDFormatValidity.LicenseAnalyzerResult
            {
                IsValid = false,
                Issues = new[] { ResourceStrings.TvA(4902) },
                Validated = true,
                ErrorsCode = ResourceStrings.TvA(4940),
                Field = ResourceStrings.TvA(2436),
                TypeVerification = TypeVerification,
                IsWarning = NotMasterVia,
                Weight = BadValue
            };
        }

        public ChekFormatPartsOfName()
        {
            BadValue = 20;
        }
        /// <summary>
        /// Runs once before the type is first used; LicenseManager.Validate throws a
        /// LicenseException when no valid license can be granted.
        /// </summary>
        static ChekFormatPartsOfName()
        {
            LicenseManager.Validate(typeof(ChekFormatPartsOfName));
        }
    }
}
