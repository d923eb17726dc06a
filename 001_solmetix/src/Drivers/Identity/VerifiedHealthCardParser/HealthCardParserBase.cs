/*
 * Holds the shared state and default field extractors that the concrete health card parsers build
 * on. A derived parser calls Initialize, fills the three protected text segments, then runs Parse*
 * methods in its own order. Most Parse* methods either add one entry to _parsedData or record the
 * key in _missingFields, and a few can return having done neither. CreateAamvaParserResult then
 * packs both collections into an AG.ParserResult. The static constructor runs license validation
 * for the type before its first use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using AG;
using System.Text.RegularExpressions;
namespace Drivers.Identity.VerifiedHealthCardParser
{
    /// <summary>
    /// Parser base for Verified Health Card
    /// </summary>
    [LicenseProvider (typeof (TALNOZO.jBN))]
    abstract class HealthCardParserBase
    {
        /// <summary>
        /// Keys of fields that a Parse* method looked for but could not extract. Initialize
        /// replaces it, so it stays null until Initialize has run, and it accepts duplicate keys.
        /// </summary>
        protected List <string> _missingFields;
        /// <summary>
        /// The three text segments the regex-based extractors read. The constructor sets them to
        /// empty strings so Regex.Match never receives null; derived parsers overwrite them before
        /// extracting.
        /// </summary>
        protected string _cardData;
        protected string _personalDocumentData;
        protected string _identificationData;
        /// <summary>
        /// Extracted values by field key. Dictionary.Add throws ArgumentException on a key that is
        /// already present, so within one Initialize cycle each key can be added only once, and two
        /// extractors writing the same key throw.
        /// </summary>
        protected Dictionary <string, string> _parsedData;
        /// <summary>
        /// Save the current IndentLevel, allows the Debug listeners to get correct information
        /// after a parser exception
        /// </summary>
        /// <param  name="IndentLevel">The value to be saved</param>
        /// <param  name="Exception">The exception thrown</param>
        protected static void ResetDebugIndentLevelOnException (int IndentLevel, Exception Exception)
        {
                // Puts Debug.IndentLevel back to the given value, so Debug output written after a
                // failed parse is indented as it was before.
                Debug.IndentLevel = IndentLevel;
        }

        protected virtual void Initialize ()
        {
            // Fresh collections for every parse, so values from an earlier call on the same
            // instance neither carry over nor cause duplicate-key failures. Any Parse* or
            // AddMissingField call made before this throws NullReferenceException.
            _parsedData = new Dictionary <string, string> ();
            _missingFields = new List <string> ();
        }

        /// <summary>
        /// Adds the missing fields to the _missingFields collection.
        /// </summary>
        /// <param name="field">The dl field.</param>
        protected virtual void AddMissingField (string field)
        {
            _missingFields.Add (field);
        }

        /// <summary>
        /// Check whether the barcode data is made by scanning the type2 format barcode or not
        /// </summary>
        /// <param  name="type2Fields">String array type2Fields</param>
        /// <returns>
        /// On Success, returns true
        /// </returns>
        protected virtual bool IsType2 (string[] type2Fields)
        {
            // Accepts when the second element starts with "%B"; for example { "x", "%B12" } gives
            // true. An array shorter than two elements, or a second string shorter than two
            // characters, throws IndexOutOfRangeException.
            if (type2Fields [1][0] != '%')
                 return false;
            if (type2Fields [1][1] != 'B')
                return false;
            return true;
        }

        /// <summary>
        /// Parses the last name.
        /// </summary>
        protected virtual void ParseLastName ()
        {
            // Takes everything before the first comma, so "SMITH ,JOHN" matches "SMITH " and is
            // trimmed to "SMITH". A string that starts with a comma does not match, and the field
            // is recorded as missing.
            var lastNameMatch = Regex.Match (_cardData, @"^(?<LastName>[^,]+)");
            if (lastNameMatch.Success) {
                var parsedLN = lastNameMatch.Groups [@"LastName"].Value.Trim ();
                if (!string.IsNullOrEmpty (parsedLN)) {
                    _parsedData.Add (zS.FieldKeys.FullName, parsedLN.Replace (@" *'''$", "/"));
                    return;
                }
            }
            AddMissingField (zS.FieldKeys.FullName);
        }

        /// <summary>
        /// Parses the name of the first.
        /// </summary>
        protected void ParseFirstName (string[] options)
        {
            // When Ubc(544) is true, nothing is added or recorded. Otherwise options[0], [1] and
            // [2] fill the LastName, FirstName and MiddleName keys. Only the first two are
            // reported as missing when absent. The replacement turns any spaces followed by '-',
            // '\' or an apostrophe into a single space, so "ANNE-MARIE" becomes "ANNE MARIE".
            if (oBd.YBA.Ubc (544))
                return;
            if (options.Length != 0)
                _parsedData.Add (zS.FieldKeys.LastName, Regex.Replace (options [0], @" *(-|\\|')", " "));
            else
                AddMissingField (zS.FieldKeys.LastName);
            if (options.Length > 1)
                _parsedData.Add (zS.FieldKeys.FirstName, Regex.Replace (options [1], @" *(-|\\|')", " "));
            else
                AddMissingField (zS.FieldKeys.FirstName);
            if (options.Length > 2)
                _parsedData.Add (zS.FieldKeys.MiddleName, Regex.Replace (options [2], @" *(-|\\|')", " "));
        }

        /// <summary>
        /// Parses the expiry date.
        /// </summary>
        protected virtual void ParseExpiryDate ()
        {
            // Everything is skipped when Ubc(548) is false. Groups are numbered by opening
            // parenthesis, so group 2 is the block after the first two digits (it includes the
            // optional 19/20 that forms group 3), and group 4 is the month-range alternation. The
            // variables take those groups exactly as named here.
            if (oBd.YBA.Ubc (548)) {
                var expiryDate = Regex.Match (_personalDocumentData, @"(\d{2})((?<=\d\d)(19|20)?\d{2})([1-9]|0[1-9]|1[0-2])(0[1-9]|[1-9]|[12][0-9]|3[01])");
                if (expiryDate.Success) {
                    DateTime parsedDate;
                    var expiryDateYear = expiryDate.Groups [1].Value;
                    var expiryDateMonth = expiryDate.Groups [2].Value;
                    var expiryDateCentury = expiryDate.Groups [3].Value;
                    var expiryDateDay = expiryDate.Groups [4].Value;
                    // Group 2 is always digits, so int.Parse cannot throw here. A zero or a value
                    // above 12 returns without recording the field as found or missing; for
                    // example, a group 2 value of "2030" leaves ExpirationDate absent from both
                    // collections.
                    if (int.Parse (expiryDateMonth) == 0 || int.Parse (expiryDateYear) == 0 || int.Parse (expiryDateMonth) > 12)
                        return;
                    int parsedExpiryDateYear;
                    // The two-digit group always parses. ToFourDigitYear maps it through
                    // TwoDigitYearMax: with a maximum of 2049, "49" becomes 2049 and "50" becomes
                    // 1950. The configured maximum is applied only inside 99..9999, the range the
                    // GregorianCalendar setter accepts; any other value keeps the calendar default
                    // instead of throwing.
                    if (int.TryParse (expiryDateYear, out parsedExpiryDateYear)) {
                        var gregorianCalendar = new GregorianCalendar ();
                        if (IdParser.IdCardParser.GetTwoDigitYearMax () >= 99 && IdParser.IdCardParser.GetTwoDigitYearMax () <= 9999)
                            gregorianCalendar.TwoDigitYearMax = IdParser.IdCardParser.GetTwoDigitYearMax ();
                        expiryDateYear = gregorianCalendar.ToFourDigitYear (parsedExpiryDateYear).ToString ();
                    } else
                        expiryDateYear = (DateTime.Now.Year / 100).ToString (CultureInfo.InvariantCulture) + expiryDateYear;
                    if (expiryDateMonth == "00") {
                        _parsedData.Add (zS.FieldKeys.ExpirationDate, DateTime.MaxValue.ToString (@"yyyyMMdd"));
                        return;
                    }
                    // The group 2 value selects how the date is built. A match with
                    // oBd.YBA.lby(14364) uses year + group 3 + "1" and then moves the date one
                    // month forward. A match with oBd.YBA.lby(14372) uses year + group 3 + the
                    // adjusted day. Any other value uses year + group 2 + the adjusted day.
                    if (expiryDateMonth == oBd.YBA.lby (14364)) {
                        if (DateTimeExtension.TryParseExact (expiryDateYear + expiryDateCentury + "1", @"yyyyMMdd", null, DateTimeStyles.None, out parsedDate)) {
                            // Moves the parsed date forward by one month, for example 20250301
                            // becomes 20250401, and stores it as yyyyMMdd.
                            parsedDate = parsedDate.AddMonths (1);
                            _parsedData.Add (zS.FieldKeys.ExpirationDate, parsedDate.ToString (@"yyyyMMdd"));
                            return;
                        }
                    } else if (expiryDateMonth == oBd.YBA.lby (14372)) {
                        expiryDateDay = DateTimeExtension.ValidateDaysInMonth (expiryDateYear, expiryDateCentury, expiryDateDay);
                        if (DateTimeExtension.TryParseExact (expiryDateYear + expiryDateCentury + expiryDateDay, @"yyyyMMdd", null, DateTimeStyles.None, out parsedDate)) {
                            _parsedData.Add (zS.FieldKeys.ExpirationDate, parsedDate.ToString (@"yyyyMMdd"));
                            return;
                        }
                    } else {
                        expiryDateDay = DateTimeExtension.ValidateDaysInMonth (expiryDateYear, expiryDateMonth, expiryDateDay);
                        if (DateTimeExtension.TryParseExact (expiryDateYear + expiryDateMonth + expiryDateDay, @"yyyyMMdd", null, DateTimeStyles.None, out parsedDate)) {
                            _parsedData.Add (zS.FieldKeys.ExpirationDate, parsedDate.ToString (@"yyyyMMdd"));
                            return;
                        }
                    }
                }
                // Reached when the pattern fails or none of the date strings parses as yyyyMMdd.
                AddMissingField (zS.FieldKeys.ExpirationDate);
            }
        }

        /// <summary>
        /// Parses the card sequence number.
        /// </summary>
        protected virtual void ParseCardSequenceNumber ()
        {
            // The pattern needs text before the first comma and must end in six uppercase letters
            // or digits that follow a digit or uppercase letter. When the value read here is
            // longer than 16 characters, its character at index 16 is stored under the Gender key.
            var lastSixDigits = Regex.Match (_identificationData, @"^(?:[^,]+),[^,]*?\d*?((?:(?<=\d)|(?<=[A-Z]))[\dA-Z]{6})$");
            if (lastSixDigits.Success) {
                var licenceNumber = lastSixDigits.Groups [@"DriverLicenceNumber"].Value;
                if (licenceNumber.Length > 16) {
                    var cardSequenceNumber = licenceNumber.Substring (16, 1).Trim ();
                    if (!string.IsNullOrEmpty (cardSequenceNumber)) {
                        _parsedData.Add (zS.FieldKeys.Gender, cardSequenceNumber);
                        return;
                    }
                }
            }
            AddMissingField (zS.FieldKeys.Gender);
        }

        protected virtual bool IsValidDocumentType (string v)
        {
            // Matches only an empty string or exactly one of the listed two-digit codes, because
            // the group is optional and the pattern is anchored at both ends.
            return Regex.Match (v, @"^(19|37|38|39|47|48)?$").Success;
        }
        protected virtual bool IsValidDocumentVersionNumber (string v)
        {
            // Accepts 2-3 leading digits followed by a word boundary, or 2-3 leading asterisks.
            // "123" and "**1" pass, while "12A" fails because no boundary falls between "2" and
            // "A".
            return Regex.Match (v, @"^\d{2,3}\b|^\*{2,3}").Success;
        }
        protected virtual bool IsValidDocumentDiscriminator (string v)
        {
            return Regex.Match (v, @"^\d{2,3}\b|^\*{2,3}").Success;
        }

        /// <summary>
        /// Parses the document type version no.
        /// </summary>
        protected virtual void ParseDocumentTypeVersionNo ()
        {
            // Skipped when Ubc(552) is true. Reads the three characters at index 17-19. The
            // character class [9|7|8|9|] allows 9, 7, 8 or '|', so "17*" goes under
            // DocumentTypeNumber, while another valid value such as "123" goes under EyeColor.
            // Nothing is recorded as missing on any path.
            if (oBd.YBA.Ubc (552))
                return;
            var match = Regex.Match (_identificationData, @"^(?:[^,]+),[^,]*?\d*?((?:(?<=\d)|(?<=[A-Z]))[\dA-Z]{6})$");
            if (match.Success) {
                var licenceNumber = match.Groups [@"DriverLicenceNumber"].Value;
                if (licenceNumber.Length > 17) {
                    var documentTypeNo = licenceNumber.Substring (17, 3);
                    if (!string.IsNullOrEmpty (documentTypeNo) && IsValidDocumentVersionNumber (documentTypeNo)) {
                        if (Regex.Match (documentTypeNo, @"1[9|7|8|9|][*]").Success) {
                            _parsedData.Add (zS.FieldKeys.DocumentTypeNumber, documentTypeNo);
                            return;
                        }
                        _parsedData.Add (zS.FieldKeys.EyeColor, documentTypeNo);
                    }
                }
            }
        }

        /// <summary>
        /// Parses the document discriminator.
        /// </summary>
        protected virtual void ParseDocumentDisc ()
        {
            // Skipped when Ubc(556) is true. Reads the three characters at index 20-22: a number
            // above 100 such as "150" goes under Height, while "045" (45) or a non-number such as
            // "**1" goes under DocumentDiscriminator.
            if (oBd.YBA.Ubc (556))
                return;
            var match = Regex.Match (_identificationData, @"^(?:[^,]+),[^,]*?\d*?((?:(?<=\d)|(?<=[A-Z]))[\dA-Z]{6})$");
            if (match.Success) {
                var licenceNumber = match.Groups [@"DriverLicenceNumber"].Value;
                if (licenceNumber.Length > 20) {
                    var documentDisc = licenceNumber.Substring (20, 3);
                    if (!string.IsNullOrEmpty (documentDisc) && IsValidDocumentDiscriminator (documentDisc)) {
                        int documentDiscMax;
                        if (int.TryParse (documentDisc, out documentDiscMax) && documentDiscMax > 100) {
                            _parsedData.Add (zS.FieldKeys.Height, documentDisc);
                            return;
                        }
                        _parsedData.Add (zS.FieldKeys.DocumentDiscriminator, documentDisc);
                    }
                }
            }
        }

        /// <summary>
        /// Parses the license number.
        /// </summary>
        protected virtual void ParseLicenseNumber ()
        {
            // The greedy .* backtracks to the last non-'<' character that is followed by '<', and
            // group 1 is everything before that character. For example "AB12<<X" yields "AB1". The
            // class [<<] matches only '<'.
            var match = Regex.Match (_cardData, @"^(.*)[^<][<<]");
            if (match.Success) {
                var docNumberMatch = match.Groups[1].Value.Trim ();
                if (!string.IsNullOrEmpty (docNumberMatch)) {
                    _parsedData.Add (zS.FieldKeys.CardNumber, docNumberMatch);
                    return;
                }
            }
            AddMissingField (zS.FieldKeys.CardNumber);
        }

        /// <summary>
        /// Parses the street number.
        /// </summary>
        protected virtual void ParseStreetNumber ()
        {
            // The non-capturing group leaves Number as group 1, and the atomic group keeps all its
            // digits. "SMITH,123 MAIN ST" stores "123" under Address1. A missing space after the
            // digits fails the match.
            var streetNumber = Regex.Match (_cardData, @"^(?:[^,]+),(?>(?<Number>\d+)) (?<Street>.*)", RegexOptions.IgnoreCase);
            if (streetNumber.Success) {
                var parsedStreetNumber = streetNumber.Groups [1].Value;
                if (!string.IsNullOrEmpty (parsedStreetNumber)) {
                    _parsedData.Add (zS.FieldKeys.Address1, parsedStreetNumber);
                    return;
                }
            }
            AddMissingField (zS.FieldKeys.Address1);
        }

        /// <summary>
        /// Parses the healt cardPersonalNumber.
        /// </summary>
        protected virtual void ParseHealthCardPersonalNumber ()
        {
            // Captures up to "<<" plus the next run of non-'<' characters, then replaces each run
            // of '<' with one space, so "DOE<<JOHN" becomes "DOE JOHN". "DOE<JANE<<JOHN" does not
            // match, because a single '<' stops the first run, and the field is recorded as
            // missing.
            var healthCardPersonalNumber = Regex.Match (_cardData, @"^(?<Address>[^<]+<<[^<]+)");
            if (healthCardPersonalNumber.Success) {
                var parsedHealthCardPersonalNumber = healthCardPersonalNumber.Groups [@"Address"].Value.Trim ();
                parsedHealthCardPersonalNumber = Regex.Replace (parsedHealthCardPersonalNumber, @"[<]+", " ");
                if (!string.IsNullOrEmpty (parsedHealthCardPersonalNumber)) {
                    _parsedData.Add (zS.FieldKeys.PersonalNumber, parsedHealthCardPersonalNumber);
                    return;
                }
            }
            AddMissingField (zS.FieldKeys.PersonalNumber);
        }

        /// <summary>
        /// Parses the zip code.
        /// </summary>
        protected virtual void ParseZipCode ()
        {
            var zipCode = Regex.Match (_identificationData, @"^(?<Address>(?<=\s)\d{6}(?=\s\b))");
            if (zipCode.Success) {
                var parsedZipCode = zipCode.Groups [1].Value.Trim ();
                if (!string.IsNullOrEmpty (parsedZipCode)) {
                    // Formats by length: six characters get a space after the third ("123456"
                    // becomes "123 456"), and nine characters get a hyphen after the fifth.
                    if (parsedZipCode.Length == 6)
                        parsedZipCode = parsedZipCode.Insert (3, " ");
                    if (parsedZipCode.Length == 9)
                        parsedZipCode = parsedZipCode.Insert (5, "-");
                    _parsedData.Add (zS.FieldKeys.PostalCode, parsedZipCode);
                    return;
                }
            }
            AddMissingField (zS.FieldKeys.PostalCode);
        }

        /// <summary>
        /// Parses the State.
        /// </summary>
        protected virtual void ParseState ()
        {
            // After the first comma, the greedy [^,]+ reaches the last space followed by two
            // capitals before the next comma. "X,CITY ON" stores "ON" under the LicenseNumber key.
            var state = Regex.Match (_cardData, @"^(?:[^,]+),[^,]+ (?<State>[A-Z]{2})");
            if (state.Success) {
                var parsedState = state.Groups [1].Value.Trim ();
                if (!string.IsNullOrEmpty (parsedState)) {
                    parsedState = Regex.Replace (parsedState, @" *(-|\\|')", " ");
                    _parsedData.Add (zS.FieldKeys.LicenseNumber, parsedState);
                    return;
                }
            }
            AddMissingField (zS.FieldKeys.LicenseNumber);
        }

        protected virtual void ParseFamilyName ()
        {
            // This takes the second comma-separated field. A found value is stored under the key
            // from oBd.YBA.lby(2448), while a miss is recorded under zS.FieldKeys.Nationality.
            var address = Regex.Match (_cardData, @"^.*?,([^,]+),");
            if (address.Success) {
                var parsedAddress = (address.Groups [1].Value + address.Groups [2].Value).Trim ();
                if (!string.IsNullOrEmpty (parsedAddress)) {
                    _parsedData.Add (oBd.YBA.lby (2448), parsedAddress);
                    return;
                }
            }
            AddMissingField (zS.FieldKeys.Nationality);
        }

        protected virtual bool IsValidName (string value)
        {
            // True only for two runs of word characters separated by one whitespace character:
            // "JOHN SMITH" passes, "JOHN A SMITH" fails.
            return Regex.Match (value, @"^(\w+)\s(\w+)$").Success;
        }

        protected virtual bool IsValidFullName (string value)
        {
            return Regex.Match (value, @"^(\w+)\s(\w+)$").Success;
        }

        /// <summary>
        /// Parses the birth date.
        /// </summary>
        protected virtual void ParseBirthDate ()
        {
            // Skipped when Ubc(560) is false. Groups are read by the names oBd.YBA.lby returns and
            // by number 4. When the "month" value is above 12 and the "centuary" value is 12 or
            // less, the latter takes the month position. int.Parse throws FormatException on an
            // empty or non-numeric value, and that exception propagates to the caller.
            if (oBd.YBA.Ubc (560)) {
                var birthDateMatch = Regex.Match (_personalDocumentData, @"(\d{2})((?<=\d\d)(19|20)?\d{2})(0[1-9]|[1-9]|1[0-2])(0[1-9]|[1-9]|[12][0-9]|3[01])");
                if (birthDateMatch.Success) {
                    DateTime parsedDate;
                    var year = birthDateMatch.Groups [oBd.YBA.lby (15240)].Value;
                    var month = birthDateMatch.Groups [oBd.YBA.lby (11078)].Value;
                    var centuary = birthDateMatch.Groups [oBd.YBA.lby (15252)].Value;
                    var day = birthDateMatch.Groups [4].Value;
                    var dateString = year + month + day;
                    if (int.Parse (month) > 12 && int.Parse (centuary) <= 12)
                        dateString = year + centuary + day;
                    if (DateTimeExtension.TryParseExact (dateString, @"yyyyMMdd", null, DateTimeStyles.None, out parsedDate)) {
                        _parsedData.Add (zS.FieldKeys.Birthdate, parsedDate.ToString (@"yyyyMMdd"));
                        return;
                    }
                }
                AddMissingField (zS.FieldKeys.Birthdate);
            }
        }

        protected virtual AG.ParserResult CreateAamvaParserResult ()
        {
            // Uses the indexer rather than Add, so an existing entry under this key is overwritten
            // instead of throwing. The entry is also listed in fieldsFound.
            _parsedData[oBd.YBA.lby (6720)] = oBd.YBA.lby (19606);
            var parserOutput = new IdentityCardPresenter (_parsedData, string.Empty);
            var fieldsFound = _parsedData.Keys.ToArray ();
            var missedFields = _missingFields.ToArray ();
            return parserOutput != null && _parsedData.Count > 0 ? new AG.ParserResult (parserOutput, fieldsFound, missedFields) : null;
        }

        protected HealthCardParserBase ()
        {
            _cardData = string.Empty;
            _personalDocumentData = string.Empty;
            _identificationData = string.Empty;
        }

        static HealthCardParserBase ()
        {
            // LicenseManager.Validate throws LicenseException when no valid license can be
            // granted. That makes the type initializer fail, and the type cannot be used.
            LicenseManager.Validate (typeof (HealthCardParserBase));
        }
    }
}
