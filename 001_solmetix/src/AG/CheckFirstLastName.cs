/*
 * Screens an ID card's first, last and middle names for placeholder values such as "NULL" or
 * "TEST". Run returns an unvalidated result when both first and last names are empty. It returns a
 * failed result when any checked name matches the list, and a passed result otherwise. Each result
 * carries the weight set in the constructor and the isWarning flag.
 */
using System.Collections.Generic;
using AG.IDFormatValidity;
using AG.Functional;
using LicenseAnalysis;

namespace AG
{
    public class CheckFirstLastName : ILicenseAnalyzer
    {
        bool isWarning = false;
        int weight;
        /// <summary>
        /// Проверяет ФИО на ошибочные варианты значений
        /// </summary>
        public LicenseAnalyzerResult Run(ISupportedFields IdCard, string countryCode = "USA", ValidationType typeVerification = ValidationType.NotSet)
        {

            // Both names must be empty to skip the check; if only one is empty, the other is still
            // tested.
            if (string.IsNullOrEmpty(IdCard.FirstName.Value) && string.IsNullOrEmpty(IdCard.LastName.Value))
                return new LicenseAnalyzerResult
                {
                    Validated = false,
                    IsValid = null,
                    Issues = null,
                    ErrorsCode = string.Empty,
                    TypeVerification = typeVerification,
                    IsWarning = isWarning,
                    Weight = this.weight
                };

            // Список нехороших значений undefined xx test
            var incorectValues = new List<string> { "UNDEFINED", "NONE", "NULL", "XX", "TEST", "NA", "NOT APPLICABLE" };
            bool firstF = false, lastF = false, middleF = false;

            // A name matches only when its whole trimmed, upper-cased value equals a list entry: "
            // test " matches "TEST", but "TESTER" does not. Find returns null on no match.
            firstF = incorectValues.Find(e => e == IDCardHelper.Return(IdCard.FirstName)?.Trim().ToUpper()) != null;
            lastF = incorectValues.Find(e => e == IDCardHelper.Return(IdCard.LastName)?.Trim().ToUpper()) != null;
            // A middle name of "none" in any case is exempt here, so it never flags, although
            // "NONE" flags a first or last name.
            if (IdCard.MiddleName != null && !string.IsNullOrEmpty(IdCard.MiddleName.Value) && IdCard.MiddleName.Value.Trim().ToUpper() != "NONE")
                middleF = incorectValues.Find(e => e == IDCardHelper.Return(IdCard.MiddleName)?.Trim().ToUpper()) != null;


            if (lastF || firstF || middleF)
                return new LicenseAnalyzerResult
                {
                    IsValid = false,
                    Issues = new string[] { $"Some names ( first name/last name/middle name ) contain suspicious values." },
                    Validated = true,
                    ErrorsCode = ErrorCodeList.Get(ErrorCode.SuspiciousValues),
                    Field = FieldKeyList.PersonalNumber,
                    TypeVerification = typeVerification,
                    IsWarning = isWarning,
                    Weight = this.weight
                };

            return new LicenseAnalyzerResult
            {
                Validated = true,
                IsValid = true,
                Issues = null,
                ErrorsCode = string.Empty,
                Field = FieldKeyList.PersonalNumber,
                TypeVerification = typeVerification,
                IsWarning = isWarning,
                Weight = this.weight
            };
        }

        public CheckFirstLastName()
        {
            // Every result from Run reports this weight of 40.
            weight = 40;
        }
    }
}
