/*
 * Parses a fixed-width health card record passed as rawData, whose first character is '@'. After
 * validation, each extractor copies a substring at a fixed offset. Most extractors catch their own
 * exceptions, so a record too short for a field marks only that field as missing, and a date that
 * fails to parse is simply left out. ParseLastName has no such guard, so a record shorter than 58
 * characters makes Parse log the error and return null.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using AG;
namespace Drivers.Identity.VerifiedHealthCardParser.PersonalDocument
{
    /// <summary>
    /// Parser for the personal document data of a Health Card
    /// </summary>
    [LicenseProvider (typeof (TALNOZO.jBN))]
    [Drivers.Identity.VerifiedHealthCardParser.Attributes.HealthCardParser (@"Health Card", Priority = 1, Guid = "{3F05EA55-033E-4AE6-8BF0-05DE24DF5E32}")]
    internal sealed class HealthCardPersonalDocumentParser : HealthCardParserBase, DocumentParsing.IDocumentParser
    {
        #region IParser member functions
        /// <summary>
        /// Parses the specified input.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="rawData"></param>
        /// <returns></returns>
        public ParserResult Parse (string input, string rawData)
        {
            // Resets the collections before validation, so a rejected input never leaves results
            // from an earlier call behind.
            Initialize ();
            try {
                // A null or empty rawData throws inside the check, and the catch below turns that
                // into a null result.
                if (!IsValidPersonalDocumentData (rawData)) {
                    IdParser.IdCardParser.LogMessage (GetType ().FullName + @": not a valid personal document data");
                    return null;
                }
                // All the offsets below index into rawData; input is not read.
                _cardData = rawData;
                ParseFamilyName ();
                ParseLastName ();
                ParseCardSequenceNumber ();
                ParseBirthDate ();
                ParseExpiryDate ();
                ParseTransactionDateFamily13 ();
                ParseLicenseNumber ();
                return CreateAamvaParserResult ();
            } catch (Exception exception) {
                ResetDebugIndentLevelOnException (Debug.IndentLevel, exception);
                IdParser.IdCardParser.LogMessage (string.Format (@"Exceptions in: {0} - {1}", GetType ().FullName, exception));
                return null;
            }
        }

        private bool IsValidPersonalDocumentData (string rawData)
        {
            // Characters 4-5 must equal oBd.YBA.lby(19606), compared ignoring case under the
            // current culture. Data shorter than six characters throws ArgumentOutOfRangeException
            // here, and Parse returns null.
            if (rawData [0] != '@') {
                IdParser.IdCardParser.LogMessage (GetType ().FullName + @": This is not a viable input it does not start with correct character");
                return false;
            }
            if (!oBd.YBA.lby (19606).Equals (rawData.Substring (4, 2), StringComparison.CurrentCultureIgnoreCase)) {
                IdParser.IdCardParser.LogMessage (GetType ().FullName + @": This is not a viable input, it does not contain a valid state abbreviation: " + rawData.Substring (4, 2) + @" please make sure it is one of the following: ");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Parses the family name.
        /// </summary>
        protected override void ParseFamilyName ()
        {
            try {
                // Characters 20-29 go under Nationality. Fewer than 30 characters throws
                // ArgumentOutOfRangeException, which is caught and recorded as missing.
                var lastName = _cardData.Substring (20, 10);
                _parsedData.Add (zS.FieldKeys.Nationality, lastName);
            } catch {
                AddMissingField (zS.FieldKeys.Nationality);
            }
        }

        protected override void ParseLicenseNumber ()
        {
            try {
                // Characters 1-2, right after the leading '@', go under CardNumber.
                var licenseNumber = _cardData.Substring (1, 2);
                if (!string.IsNullOrEmpty (licenseNumber)) {
                    _parsedData.Add (zS.FieldKeys.CardNumber, licenseNumber);
                }
            } catch {
                AddMissingField (zS.FieldKeys.CardNumber);
            }
        }

        /// <summary>
        /// Parses the last name.
        /// </summary>
        protected override void ParseLastName ()
        {
            // Characters 30-57. Trimming removes space and NUL padding, so "  JOHN DOE\0\0"
            // becomes "JOHN DOE", and an all-padding value is recorded as missing.
            var firstName = _cardData.Substring (30, 28).Trim (' ', '\0');
            if (!string.IsNullOrEmpty (firstName)) {
                _parsedData.Add (zS.FieldKeys.FullName, firstName.Replace (@" *'''$", "/"));
            } else
                AddMissingField (zS.FieldKeys.FullName);
        }

        /// <summary>
        /// Parses the card expiry date.
        /// </summary>
        protected override void ParseExpiryDate ()
        {
            try {
                // Characters 75-82 are read as yyyyMMdd, so "20301231" is stored as 20301231. A
                // value that fails to parse is neither stored nor marked missing; only data too
                // short for these offsets records the field as missing.
                var year = _cardData.Substring (75, 4);
                DateTime expDate;
                var month = _cardData.Substring (79, 2);
                var day = _cardData.Substring (81, 2);
                if (DateTimeExtension.TryParseExact (year + month + day, @"yyyyMMdd", null, DateTimeStyles.None, out expDate)) {
                    _parsedData.Add (zS.FieldKeys.ExpirationDate, expDate.ToString (@"yyyyMMdd"));
                }
            } catch {
                AddMissingField (zS.FieldKeys.ExpirationDate);
            }
        }

        /// <summary>
        /// Parses the birth date.
        /// </summary>
        protected override void ParseBirthDate ()
        {
            try {
                // Characters 58-65 are read as yyyyMMdd, following the same found, skipped or
                // missing rules as the expiry date.
                var year = _cardData.Substring (58, 4);
                DateTime birthDate;
                var month = _cardData.Substring (62, 2);
                var day = _cardData.Substring (64, 2);
                if (DateTimeExtension.TryParseExact (year + month + day, @"yyyyMMdd", null, DateTimeStyles.None, out birthDate)) {
                    _parsedData.Add (zS.FieldKeys.Birthdate, birthDate.ToString (@"yyyyMMdd"));
                }
            } catch {
                AddMissingField (zS.FieldKeys.Birthdate);
            }
        }

        /// <summary>
        /// Parses the card sequence number
        /// </summary>
        protected override void ParseCardSequenceNumber ()
        {
            try {
                // The single character at index 66 goes under the Gender key.
                var cardSequenceNumber = _cardData.Substring (66, 1);
                if (!string.IsNullOrEmpty (cardSequenceNumber)) {
                    _parsedData.Add (zS.FieldKeys.Gender, cardSequenceNumber);
                }
            } catch {
                AddMissingField (zS.FieldKeys.Gender);
            }
        }

        /// <summary>
        /// Parses the transction date.
        /// </summary>
        private void ParseTransactionDateFamily13 ()
        {
            try {
                // Characters 67-74 are read as yyyyMMdd and stored under IssueDate.
                var year = _cardData.Substring (67, 4);
                DateTime transDate;
                var month = _cardData.Substring (71, 2);
                var day = _cardData.Substring (73, 2);
                if (DateTimeExtension.TryParseExact (year + month + day, @"yyyyMMdd", null, DateTimeStyles.None, out transDate)) {
                    _parsedData.Add (zS.FieldKeys.IssueDate, transDate.ToString (@"yyyyMMdd"));
                }
            } catch {
                AddMissingField (zS.FieldKeys.IssueDate);
            }
        }

        static HealthCardPersonalDocumentParser ()
        {
            // Fails type initialization with a LicenseException when no license can be granted.
            LicenseManager.Validate (typeof (HealthCardPersonalDocumentParser));
        }
        #endregion
    }
}
