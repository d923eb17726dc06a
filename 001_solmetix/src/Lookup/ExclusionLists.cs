/*
 * Holds per-check exclusion lists that let empty-field checkers skip certain issuers and document
 * types. A static constructor fills every list once, splitting the text
 * MessageStrings.MessageByHash returns for each check name into non-empty lines. IsAllowedValue
 * selects the list by check name and answers true when the card is not listed, meaning the check
 * should run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Messages;

namespace Lookup
{
    static class ExclusionLists
    {
        /// <summary>
        /// There are fourteen lists, each holding exact-match lines. The document type list uses
        /// "country##type" entries.
        /// </summary>
        static List<string> _birthDate;
        static List<string> _lastName;
        static List<string> _licenseNumber;
        static List<string> _class;
        static List<string> _dateOfIssue;
        static List<string> _height;
        static List<string> _sex;
        static List<string> _weight;
        static List<string> _eyeColor;
        static List<string> _restriction;
        static List<string> _endorsement;
        static List<string> _hair;
        static List<string> _documentType;
        static List<string> _country;


        static ExclusionLists()
        {
            LoadExclusionLists();
        }

        /// <summary>
        /// Runs once, before the first IsAllowedValue.
        /// </summary>
        internal static void LoadExclusionLists()
        {
            // Splitting on both CR and LF with RemoveEmptyEntries leaves no blank entries,
            // whichever line endings the text uses. Calling this method again replaces every list.
            _class = MessageStrings.MessageByHash("CheckClassEmpty").Split(new string[] { "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries).ToList();
            _lastName = MessageStrings.MessageByHash("CheckLastNameEmpty").Split(new string[] { "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries).ToList();
            _birthDate = MessageStrings.MessageByHash("CheckBirthDateEmpty").Split(new string[] { "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries).ToList();
            _licenseNumber = MessageStrings.MessageByHash("CheckLicenseNumberEmpty").Split(new string[] { "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries).ToList();
            _dateOfIssue = MessageStrings.MessageByHash("CheckDateOfIssueEmpty").Split(new string[] { "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries).ToList();
            _height = MessageStrings.MessageByHash("CheckHeightEmpty").Split(new string[] { "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries).ToList();
            _sex = MessageStrings.MessageByHash("CheckSexEmpty").Split(new string[] { "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries).ToList();
            _weight = MessageStrings.MessageByHash("CheckWeightEmpty").Split(new string[] { "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries).ToList();
            _eyeColor = MessageStrings.MessageByHash("CheckEyeColorEmpty").Split(new string[] { "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries).ToList();
            _restriction = MessageStrings.MessageByHash("CheckRestrictionEmpty").Split(new string[] { "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries).ToList();
            _endorsement = MessageStrings.MessageByHash("CheckEndorsementEmpty").Split(new string[] { "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries).ToList();
            _hair = MessageStrings.MessageByHash("CheckHairEmpty").Split(new string[] { "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries).ToList();
            _country = MessageStrings.MessageByHash("CheckCountryEmpty").Split(new string[] { "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries).ToList();
            _documentType = MessageStrings.MessageByHash("CheckDocumentTypeEmpty").Split(new string[] { "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries).ToList();
            
        }

        /// <summary>
        /// Returns false only when the card is excluded for that check. For example, if _lastName
        /// contains "XX", IsAllowedValue("CheckLastNameEmpty", "XX", "D") returns false and the
        /// checker skips. Unknown check names return true.
        /// </summary>
        internal static bool IsAllowedValue(string checkName, string docCountry, string documentType)
        {
            switch (checkName)
            {
                case "CheckClassEmpty":
                    // Per-field checks match on docCountry alone and ignore documentType.
                    return IsNotInList(_class, docCountry);
                case "CheckLastNameEmpty":
                    return IsNotInList(_lastName, docCountry);
                case "CheckBirthDateEmpty":
                    return IsNotInList(_birthDate, docCountry);
                case "CheckLicenseNumberEmpty":
                    return IsNotInList(_licenseNumber, docCountry);
                case "CheckDateOfIssueEmpty":
                    return IsNotInList(_dateOfIssue, docCountry);
                case "CheckHeightEmpty":
                    return IsNotInList(_height, docCountry);
                case "CheckSexEmpty":
                    return IsNotInList(_sex, docCountry);
                case "CheckWeightEmpty":
                    return IsNotInList(_weight, docCountry);
                case "CheckEyeColorEmpty":
                    return IsNotInList(_eyeColor, docCountry);
                case "CheckRestrictionEmpty":
                    return IsNotInList(_restriction, docCountry);
                case "CheckEndorsementEmpty":
                    return IsNotInList(_endorsement, docCountry);
                case "CheckHairEmpty":
                    return IsNotInList(_hair, docCountry);
                
                case "IsBackValid":
                case "DocumentTypeCheck2":
                case "DocumentTypeCheck3":
                case "DocumentTypeCheck4":
                case "DocumentTypeCheck5":
                case "DocumentTypeCheck6":
                    // With a documentType of "D" and a docCountry of "AB", this looks for the line
                    // "AB##D". An empty documentType falls back to matching "AB" alone.
                    return IsNotInList(_documentType, docCountry, documentType);

                case "CheckCountryEmpty":
                    // The non-short-circuit & evaluates both lookups. The card must be absent from
                    // the country list and the document-type list.
                    return IsNotInList(_country, docCountry) & IsNotInList(_documentType, docCountry, documentType);

                default:
                    return true;
            }
        }

        /// <summary>
        /// A null list excludes nothing. Comparisons use String.Equals, which is ordinal and
        /// case-sensitive.
        /// </summary>
        internal static bool IsNotInList(List<string> incList, string docCountry, string docType = null)
        {
            if (incList == null)
                return true;

            if (string.IsNullOrEmpty(docType))
            {
                // A null docCountry is compared as "".
                return incList.FindIndex(e => e.Equals(docCountry ?? "")) < 0;
            }
            else
            {
                return incList.FindIndex(e => e.Equals(docCountry + "##" + docType)) < 0;
            }
        }
    }
}
