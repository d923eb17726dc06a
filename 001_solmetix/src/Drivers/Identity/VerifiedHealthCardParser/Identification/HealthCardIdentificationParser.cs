/*
 * Parses a three-line health card block that starts with '@'. Parse splits the block into the
 * three protected segments and checks the first line's header with the IsType2 override. It then
 * runs the field extractors in a fixed order and returns CreateAamvaParserResult. The overrides
 * read only the first line, a '^'-separated record that begins with '%' and one of '>', '<' or
 * 'O'. Any exception is logged and turned into a null result.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using AG;
using System.Text.RegularExpressions;
namespace Drivers.Identity.VerifiedHealthCardParser.Identification
{
    /// <summary>
    /// Parser for Type 5-6 format Health Card Parser Class
    /// </summary>
    [LicenseProvider (typeof (TALNOZO.jBN))]
    [Drivers.Identity.VerifiedHealthCardParser.Attributes.HealthCardParser (@"Health Card", Priority = 1, Guid = "{388C5B41-3587-49DA-AFE3-FC24B2EBBDFB}")]
    internal sealed class HealthCardIdentificationParser : HealthCardParserBase, DocumentParsing.IDocumentParser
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
            // Called outside the try so the collections are always reset, which lets one instance
            // parse repeatedly.
            Initialize ();
            try {
                // The three lazy groups take the text after '@' up to the first newline, then the
                // next line, then the line after that. For example "@A\nB\nC" gives "A", "B" and
                // "C". Input without '@' or without two newlines returns null.
                var match = Regex.Match (input, @"@(.*?)\n(.*?)\n(.*?)(?=\n|$)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
                if (match.Success) {
                    _cardData = match.Groups [1].Value;
                    _personalDocumentData = match.Groups [2].Value;
                    _identificationData = match.Groups [3].Value;
                } else {
                    IdParser.IdCardParser.LogMessage (GetType ().FullName + @": Cannot parse the Input as this is not a valid type5-6 Front of Health Card");
                    return null;
                }
                // The override inspects only the first element of this array.
                if (!IsType2 (new [] {
                _cardData,
                _personalDocumentData,
                _identificationData
            })) {
                    IdParser.IdCardParser.LogMessage (GetType ().FullName + @": not a valid personal document data");
                    return null;
                }
                // Each extractor adds at most one key, and a repeated key would throw. The date
                // extractors also depend on Ubc gates, so some fields can be absent from both
                // collections.
                ParseFamilyName ();
                ParseLastName ();
                ParseCardSequenceNumber ();
                ParseBirthDate ();
                ParseStreetNumber ();
                ParseExpiryDate ();
                ParseTransactionDate ();
                return CreateAamvaParserResult ();
            } catch (Exception exception) {
                // Any failure, such as a duplicate key or an int.Parse FormatException inside an
                // extractor, ends here and returns null rather than propagating.
                ResetDebugIndentLevelOnException (Debug.IndentLevel, exception);
                IdParser.IdCardParser.LogMessage (string.Format (@"Exceptions in: {0} - {1}", GetType ().FullName, exception));
                return null;
            }
        }

        /// <summary>
        /// Determines whether the first line of the card data holds a type 5-6 header.
        /// </summary>
        /// <param name="type2Fields"></param>
        /// <returns>
        /// true if this is a type 5-6  barcode.
        /// </returns>
        protected override bool IsType2 (string[] type2Fields)
        {
            // Accepts either '%', one of '>', '<' or 'O', 'A' and digits anywhere in the line, or
            // "%AA", digits, "^^", digits and "^NNN" at the end. Both "%>A123^X" and
            // "%AA12^^34^NNN" match.
            return Regex.Match (type2Fields [0], @"%([><O])A(\d)+|%AA\d*\^\^\d*\^NNN$").Success;
        }

        /// <summary>
        /// Parses the family name.
        /// </summary>
        protected override void ParseFamilyName ()
        {
            // Skips '%', the marker, 'A' and one more character, then reads up to the first '^' or
            // '\'. "%OA1SMITH^JOHN^PAUL" stores "SMITH" under the oBd.YBA.lby(2448) key; a miss is
            // recorded under Nationality.
            var lastName = Regex.Match (_cardData, @"%[><O]A.(?<FamilyName>[^\\^]+)", RegexOptions.IgnoreCase);
            if (lastName.Success) {
                var parsedLN = lastName.Groups [@"FamilyName"].Value.Trim ();
                if (!string.IsNullOrEmpty (parsedLN)) {
                    _parsedData.Add (oBd.YBA.lby (2448), parsedLN);
                    return;
                }
            }
            AddMissingField (zS.FieldKeys.Nationality);
        }

        /// <summary>
        /// Parses the last name.
        /// </summary>
        protected override void ParseLastName ()
        {
            // Needs at least two more '^'-separated fields after the family name and stores the
            // first of them. "%OA1SMITH^JOHN^PAUL" stores "JOHN" under FullName, while
            // "%OA1SMITH^JOHN" does not match and the field is recorded as missing.
            var firstName = Regex.Match (_cardData, @"%[><O]A.[^\\^]+(?>\^(?<FirstName>[^^]+)\^(?<SecondName>[^^]+))", RegexOptions.IgnoreCase);
            if (firstName.Success) {
                var parsedFN = firstName.Groups [@"FirstName"].Value.Trim ();
                if (!string.IsNullOrEmpty (parsedFN)) {
                    _parsedData.Add (zS.FieldKeys.FullName, parsedFN.Replace (@" *'''$", "/"));
                    return;
                }
            }
            AddMissingField (zS.FieldKeys.FullName);
        }
        #endregion

        /// <summary>
        /// Validation of ExpiryDate.
        /// </summary>
        protected override void ParseExpiryDate ()
        {
            // Skipped when Ubc(564) is false. A numeric year goes through ToFourDigitYear with the
            // same 99..9999 guard as the base class. The day is passed through ValidateDaysInMonth
            // before the yyyyMMdd parse, and a failed parse records ExpirationDate as missing.
            if (oBd.YBA.Ubc (564)) {
                var expiryDate = Regex.Match (_cardData, @"%.[><O].\^.*?\^*\^*\^*\^*?\^*?\^((?<IssueYear>(19|20)?\d{2})(?<IssueMonth>1[9|7|8|9|][*]|[1-9]|0[1-9]|1[0-2])(?<IssueDay>0[1-9]|[1-9]|[12][0-9]|3[01](?>\d{2})|\*{2}))", RegexOptions.IgnoreCase);
                if (expiryDate.Success) {
                    DateTime parsedDate;
                    var expiryDateYear = expiryDate.Groups [oBd.YBA.lby (21380)].Value;
                    var expiryDateMonth = expiryDate.Groups [oBd.YBA.lby (15252)].Value;
                    var expiryDateDay = expiryDate.Groups [oBd.YBA.lby (11086)].Value;
                    int expiryDateYearTwoDigitFormat;
                    if (int.TryParse (expiryDateYear, out expiryDateYearTwoDigitFormat)) {
                        var gregorianCalendar = new GregorianCalendar ();
                        if (IdParser.IdCardParser.GetTwoDigitYearMax () >= 99 && IdParser.IdCardParser.GetTwoDigitYearMax () <= 9999)
                            gregorianCalendar.TwoDigitYearMax = IdParser.IdCardParser.GetTwoDigitYearMax ();
                        expiryDateYear = gregorianCalendar.ToFourDigitYear (expiryDateYearTwoDigitFormat).ToString ();
                    } else {
                        expiryDateYear = (int.Parse (expiryDateYear) > 30 ? oBd.YBA.lby (21390) : oBd.YBA.lby (11094)) + expiryDateYear;
                    }
                    expiryDateDay = DateTimeExtension.ValidateDaysInMonth (expiryDateYear, expiryDateMonth, expiryDateDay);
                    if (DateTimeExtension.TryParseExact (expiryDateYear + expiryDateMonth + expiryDateDay, @"yyyyMMdd", null, DateTimeStyles.None, out parsedDate)) {
                        _parsedData.Add (zS.FieldKeys.ExpirationDate, parsedDate.ToString (@"yyyyMMdd"));
                        return;
                    }
                }
                AddMissingField (zS.FieldKeys.ExpirationDate);
            }
        }

        /// <summary>
        /// Validation of BirthDate.
        /// </summary>
        protected override void ParseBirthDate ()
        {
            if (oBd.YBA.Ubc (568)) {
                // Skipped when Ubc(568) is false. The parts are read by names from oBd.YBA.lby and
                // concatenated. They must form a yyyyMMdd date, otherwise Birthdate is recorded as
                // missing.
                var match = Regex.Match (_cardData, @"%.[><O].\^.*?\^*\^*\^*\^*?\^*?\^(?<EffectiveDate>[^\^]+)");
                if (match.Success) {
                    var year = match.Groups [oBd.YBA.lby (15240)].Value;
                    DateTime birthDate;
                    var month = match.Groups [oBd.YBA.lby (11078)].Value;
                    var day = match.Groups [oBd.YBA.lby (11086)].Value;
                    if (DateTimeExtension.TryParseExact (year + month + day, @"yyyyMMdd", null, DateTimeStyles.None, out birthDate)) {
                        _parsedData.Add (zS.FieldKeys.Birthdate, birthDate.ToString (@"yyyyMMdd"));
                        return;
                    }
                }
                AddMissingField (zS.FieldKeys.Birthdate);
            }
        }

        /// <summary>
        /// Parses the card sequence number.
        /// </summary>
        protected override void ParseCardSequenceNumber ()
        {
            var match = Regex.Match (_cardData, @"%.[><O].\^.*?\^*\^*\^*\^*?\^*?\^(?<EffectiveDate>[^\^]+)");
            if (match.Success) {
                // The field is recorded as missing only when the pattern matched but the value is
                // empty. A failed match records nothing.
                var cardSequenceNumber = match.Groups [oBd.YBA.lby (21658)].Value;
                if (!string.IsNullOrEmpty (cardSequenceNumber)) {
                    _parsedData.Add (zS.FieldKeys.Gender, cardSequenceNumber);
                    return;
                }
                AddMissingField (zS.FieldKeys.Gender);
            }
        }

        /// <summary>
        /// Parses the transaction date.
        /// </summary>
        private void ParseTransactionDate ()
        {
            if (oBd.YBA.Ubc (572)) {
                // Both the pattern and the group names come from oBd.YBA.lby. The year gets one of
                // two prefixes depending on whether it is above 30: "45" takes oBd.YBA.lby(21390)
                // and "12" takes oBd.YBA.lby(11094). A non-numeric year throws FormatException,
                // which Parse catches.
                var transactionDate = Regex.Match (_cardData, oBd.YBA.lby (21668));
                if (transactionDate.Success) {
                    DateTime parsedDate;
                    var year = transactionDate.Groups [oBd.YBA.lby (22008)].Value;
                    var month = transactionDate.Groups [oBd.YBA.lby (22018)].Value;
                    var day = transactionDate.Groups [oBd.YBA.lby (22028)].Value;
                    year = (int.Parse (year) > 30 ? oBd.YBA.lby (21390) : oBd.YBA.lby (11094)) + year;
                    if (DateTimeExtension.TryParseExact (year + month + day, @"yyyyMMdd", null, DateTimeStyles.None, out parsedDate)) {
                        _parsedData.Add (zS.FieldKeys.IssueDate, parsedDate.ToString (@"yyyyMMdd"));
                        return;
                    }
                }
                AddMissingField (zS.FieldKeys.IssueDate);
            }
        }

        static HealthCardIdentificationParser ()
        {
            // Fails type initialization with a LicenseException when no license can be granted.
            LicenseManager.Validate (typeof (HealthCardIdentificationParser));
        }
    }
}
