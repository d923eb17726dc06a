/*
 * Holds the shared state and field extractors for the driver-licence magnetic-stripe parsers. A
 * derived Parse calls PreParse to reset dict and keysListMissingValues, splits the card text into
 * mainOne, mainTwo and mainThree, runs Validate, then calls a chosen set of Extract methods and
 * finishes with ProcessResult. Each extractor reads one of the three strings, using a
 * FieldValueValidator pattern or a fixed position. It then adds one entry to dict or records its
 * key in keysListMissingValues, though several positional extractors record nothing on failure.
 * Some extractors throw on malformed input, and the callers' catch blocks turn that into a null
 * result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;
using AG;
using cWP;
using TALNOZO;
using Debug = System.Diagnostics.Debug;

namespace DLParsers.Common
{
    /// <summary>
    /// The LicenseProvider attribute names the provider that LicenseManager.Validate consults in
    /// the static constructor below.
    /// </summary>
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal abstract class ParserBase
    {
        /// <summary>
        /// True if state was omitted, false otherwise.
        /// </summary>
        protected bool isStateOmitted;

        /// <summary>
        /// List of keys with missing values
        /// </summary>
        protected List<string> keysListMissingValues;

        /// <summary>
        /// Element 1. Info. Pattern: Segment 1, Element A (Header Segment – Always First)
        /// </summary>
        protected string mainOne;

        /// <summary>
        /// Element 1. Info. Pattern: Segment 2, Element B (Data “Element ID” Segment – Always Second)
        /// </summary>
        protected string mainTwo;

        /// <summary>
        /// Element 1. Info. Pattern: Segment 1, Element I (Data “Element ID” Info Keys)
        /// </summary>
        protected string mainThree;

        /// <summary>
        /// Extracted values keyed by DLKeyValuesStrings constants; PreParse replaces it and
        /// ProcessResult hands it to IdentityCardPresenter. Dictionary.Add throws ArgumentException
        /// on a repeated key, so within one parse each key may be added only once, and running the
        /// same extractor twice throws.
        /// </summary>
        protected Dictionary<string, string> dict;

        /// <summary>
        /// Number of offsets after headers.
        /// </summary>
        protected int offsetAfterHeaders;

        /// <summary>
        /// Restores the debug indent level after a parsing error.
        /// </summary>
        /// <param name="indentLevel">Indent level.</param>
        /// <param name="exception">Exception that occurred.</param>
        protected static void SetIndentLevel(int indentLevel, Exception exception)
        {
            Debug.IndentLevel = indentLevel;
        }

        /// <summary>
        /// Preinitializes parsing - must be invoked in every base virtual method.
        /// </summary>
          protected virtual void PreParse()
        {
            // Only these two collections are reset; mainOne, mainTwo, mainThree and isStateOmitted
            // keep whatever an earlier Parse on the same instance left in them.
            dict = new Dictionary<string, string>();
            keysListMissingValues = new List<string>();
        }

        /// <summary>
        /// Adds missing values to key list.
        /// </summary>
        /// <param name="keyStr">Key.</param>
          protected virtual void AddKeyToMissingValues(string keyStr)
        {
            // Extractors that report a field they could not produce all go through this virtual,
            // so an override sees each missing key; the list is passed to ParserResult as an
            // array.
            keysListMissingValues.Add(keyStr);
        }

        /// <summary>
        /// Validates data integrity.
        /// </summary>
        /// <param name="splittedInput">Input string splitted by '\n'.</param>
        /// <returns>True if validation passes, false otherwise.</returns>
          protected virtual bool Validate(string[] splittedInput)
        {
            // The elements are a parser's split pieces, not raw lines: the shown parsers pass
            // mainOne, mainTwo and, when present, mainThree. Fewer than two elements fails here,
            // before element 1 is indexed.
            if (splittedInput.Length < 2)
            {
                LogEngine.Logger.Error($"{GetType().FullName} parser parsing error: splittedInput length is {splittedInput.Length}");
                return false;
            }
            // Element 1 must begin with ';' followed by "636", so ";636abc" passes. An element 1
            // shorter than four characters that gets past the earlier checks makes the indexing or
            // Substring(1, 3) throw, and Parse's catch then returns null.
            if (splittedInput[1][0] != ';')
            {
                LogEngine.Logger.Error(
                    $"{GetType().FullName} parser parsing error: first symbol on second line is '{splittedInput[1][0]}', but expected ';'");
                return false;
            }
            // The "636" comparison below also covers this character; this check only gives a more
            // specific log message.
            if (splittedInput[1][1] != '6')
            {
                LogEngine.Logger.Error(
                    $"{GetType().FullName} parser parsing error: first symbol on second line is '{splittedInput[1][1]}', but device code must be 6");
                return false;
            }
            if (splittedInput[1].Substring(1, 3) != "636")
            {
                LogEngine.Logger.Error($"{GetType().FullName} parser parsing error: Second line contains {splittedInput[1].Substring(1, 3)} country code doesn't match 636 code");
                return false;
            }
            // This runs after element 1 has been read, so it only rejects exactly two elements;
            // with three or more it always passes.
            if (splittedInput.Length < 3)
            {
                LogEngine.Logger.Error($"{GetType().FullName} parser parsing error: a input length is {splittedInput.Length}, but expected at least 3");
                return false;
            }
            var phoneRegex = FieldValueValidator.PhoneRegex;
            // Element 0 must contain a PhoneRegex match and must contain no NonLicenseNumbers
            // match; both are unanchored searches unless the patterns anchor themselves.
            if (!Regex.Match(splittedInput[0], phoneRegex).Success)
            {
                LogEngine.Logger.Error($"{GetType().FullName} parser parsing error: main1 regex error");
                return false;
            }
            var lineWithoutLicenceNumbers = FieldValueValidator.NonLicenseNumbers;
            if (Regex.Match(splittedInput[0], lineWithoutLicenceNumbers).Success)
            {
                LogEngine.Logger.Error($"{GetType().FullName} parser parsing error: null l1str");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Extracts IIN.
        /// </summary>
          protected virtual void ExtractIIN()
        {
            // Takes the first run of six digits anywhere in mainOne, so "abc1234567" gives
            // "123456".
            var match = Regex.Match(mainOne, @"(?<ISSUERIDENTIFICATIONNR>\d{6})");
            if (match.Success)
            {
                var outStr = match.Groups["ISSUERIDENTIFICATIONNR"].Value.Trim();
                int outInt;

                // A parsed value only clears isStateOmitted; nothing goes into dict and no missing
                // key is recorded. \d also matches non-ASCII decimal digits, which int.TryParse
                // rejects, so only such digits reach the branch that stores the text under
                // DLKeyState.
                if (int.TryParse(outStr, out outInt))
                {
                    isStateOmitted = false;
                    return;
                }

                if (!string.IsNullOrEmpty(outStr))
                {
                    dict.Add(DLKeyValuesStrings.DLKeyState, outStr);
                    return;
                }
            }

            // Reached only when mainOne has no six-digit run, because a successful match returns
            // on both branches above.
            AddKeyToMissingValues(DLKeyValuesStrings.DLKeyState);
        }

        /// <summary>
        /// Extracts first, last, and middle name.
        /// </summary>
        /// <param name="splittedByNewLine">Input string splitted by '\n'.</param>
          protected void ExtractNames(string[] splittedByNewLine)
        {
            if (splittedByNewLine.Length != 0)
            {
                dict.Add(DLKeyValuesStrings.DLKeyLastName, Regex.Replace(splittedByNewLine[0], @"[.,:;~^°@_]", " "));
            }
            else
            {
                AddKeyToMissingValues(DLKeyValuesStrings.DLKeyLastName);
            }

            if (splittedByNewLine.Length > 1)
            {
                dict.Add(DLKeyValuesStrings.DLKeyFirstName, Regex.Replace(splittedByNewLine[1], @"[.,:;~^°@_]", " "));
            }
            else
            {
                AddKeyToMissingValues(DLKeyValuesStrings.DLKeyFirstName);
            }

            // A missing middle name is not recorded in keysListMissingValues, unlike the first and
            // last names.
            if (splittedByNewLine.Length > 2)
            {
                dict.Add(DLKeyValuesStrings.DLKeyMiddleName, Regex.Replace(splittedByNewLine[2], @"[.,:;~^°@_]", " "));
            }
        }

        /// <summary>
        /// Extracts expiration date.
        /// </summary>
          protected virtual void ExtractExpirationDate()
        {
            // DateRegex groups are read by number: 1 is the year, 2 the month or month code, 3 an
            // alternate month and 4 the day.
            var match = Regex.Match(mainTwo, FieldValueValidator.DateRegex);
            if (match.Success)
            {
                DateTime date;
                var yearStr = match.Groups[1].Value;
                var monthStr = match.Groups[2].Value;
                var altMonthStr = match.Groups[3].Value;
                var dayStr = match.Groups[4].Value;

                int shortYear;
                // A numeric year is widened with GregorianCalendar.ToFourDigitYear, and the
                // logger's TwoDigitYearMax replaces the calendar default only when it lies in
                // 99..9999. With a max of 2049, "30" becomes 2030 and "55" becomes 1955; a year of
                // 100 or more is returned unchanged.
                if (int.TryParse(yearStr, out shortYear))
                {
                    var calendar = new GregorianCalendar();
                    if (LogEngine.Logger.GetTwoDigitYearMax() >= 99 && LogEngine.Logger.GetTwoDigitYearMax() <= 9999)
                    {
                        calendar.TwoDigitYearMax = LogEngine.Logger.GetTwoDigitYearMax();
                    }
                    yearStr = calendar.ToFourDigitYear(shortYear).ToString();
                }
                else
                {
                    // A non-numeric year, including an empty group, gets the current century
                    // prefixed: with DateTime.Now.Year / 100 equal to 20, "" becomes "20".
                    // Non-empty non-numeric text still makes int.Parse(yearStr) below throw.
                    yearStr = (DateTime.Now.Year / 100).ToString(CultureInfo.InvariantCulture) + yearStr;
                }

                // int.Parse throws on an empty or non-numeric month, which ends the whole Parse
                // with null. A month of 0, a year of 0, or a month above 12 other than 77, 88 or
                // 99 returns without recording the key as missing, so month 13 leaves no trace in
                // either collection.
                var month = int.Parse(monthStr);
                if (month == 0 || int.Parse(yearStr) == 0 || month > 12 && month != 77 && month != 88 && month != 99)
                {
                    return;
                }

                // The special codes are compared as text against FieldValueValidator constants, so
                // the month group must equal a code exactly, including any leading zero.
                if (monthStr == FieldValueValidator.NonExpiringMonthCode)
                {
                    dict.Add(DLKeyValuesStrings.DLKeyExpirationDate, DateTime.MaxValue.ToString(FieldValueValidator.DLDataFormat));
                    return;
                }

                if (monthStr == FieldValueValidator.MonthEndExpirationCode)
                {
                    // Here the real month comes from group 3 and the day is fixed at "1". If
                    // DLDataFormat accepts "2030" + "05" + "1", the first of May 2030 becomes the
                    // first of June 2030 after AddMonths(1). A rejected string falls through to
                    // the missing-key record.
                    if (DateTimeExtension.TryParseExact(yearStr + altMonthStr + "1", FieldValueValidator.DLDataFormat, null, DateTimeStyles.None, out date))
                    {
                        date = date.AddMonths(1);
                        dict.Add(DLKeyValuesStrings.DLKeyExpirationDate, date.ToString(FieldValueValidator.DLDataFormat));
                        return;
                    }
                }
                else if (monthStr == FieldValueValidator.FullDateExpirationCode)
                {
                    dayStr = DateTimeExtension.ValidateDaysInMonth(yearStr, altMonthStr, dayStr);
                    if (DateTimeExtension.TryParseExact(yearStr + altMonthStr + dayStr, FieldValueValidator.DLDataFormat, null, DateTimeStyles.None, out date))
                    {
                        dict.Add(DLKeyValuesStrings.DLKeyExpirationDate, date.ToString(FieldValueValidator.DLDataFormat));
                        return;
                    }
                }
                else
                {
                    // Ordinary months use group 2 directly; the day first goes through
                    // ValidateDaysInMonth with the same year and month, and a rejected string
                    // falls through to the missing-key record.
                    dayStr = DateTimeExtension.ValidateDaysInMonth(yearStr, monthStr, dayStr);
                    if (DateTimeExtension.TryParseExact(yearStr + monthStr + dayStr, FieldValueValidator.DLDataFormat, null, DateTimeStyles.None, out date))
                    {
                        dict.Add(DLKeyValuesStrings.DLKeyExpirationDate, date.ToString(FieldValueValidator.DLDataFormat));
                        return;
                    }
                }
            }

            // Reached when DateRegex finds nothing or a built date string fails TryParseExact.
            AddKeyToMissingValues(DLKeyValuesStrings.DLKeyExpirationDate);
        }

        /// <summary>
        /// Extracts license number.
        /// </summary>
          protected virtual void ExtractLicenseNumber()
        {
            var match = Regex.Match(mainOne, FieldValueValidator.LicenseNumberRegex);
            if (match.Success)
            {
                var matchStr = match.Groups["DriverLicenseNr"].Value.Trim();
                // The replacement runs after trimming, so a character it replaces at either end
                // leaves a space there.
                matchStr = Regex.Replace(matchStr, FieldValueValidator.LicenseNumberReplaceRegex, " ");
                if (!string.IsNullOrEmpty(matchStr))
                {
                    dict.Add(DLKeyValuesStrings.DLKeyLicenseNumber, matchStr);
                    return;
                }
            }

            AddKeyToMissingValues(DLKeyValuesStrings.DLKeyLicenseNumber);
        }

        /// <summary>
        /// Extracts social security number.
        /// </summary>
          protected virtual void ExtractSSN()
        {
            // Stores a single character under DLKeyModel: index 16 of the ElementIDStr group,
            // trimmed. Index 16 is not shifted by offsetAfterHeaders, unlike the neighbouring
            // fixed-position fields; at offset 0 it sits between the postal code (12..15) and
            // ExtractNextFeatures1 (17..19). A blank character, or a group of 16 characters or
            // fewer, records DLKeyModel as missing.
            var m = Regex.Match(mainThree, FieldValueValidator.ElementIDStrRegex);
            if (m.Success)
            {
                var l1 = m.Groups["ElementIDStr"].Value;
                if (l1.Length > 16)
                {
                    var outStr = l1.Substring(16, 1).Trim ();
                    if (!string.IsNullOrEmpty(outStr))
                    {
                        dict.Add(DLKeyValuesStrings.DLKeyModel, outStr);
                        return;
                    }
                }
            }
            AddKeyToMissingValues(DLKeyValuesStrings.DLKeyModel);
        }

        /// <summary>
        /// Checks if license number.
        /// </summary>
        /// <param name="s">Input string.</param>
        /// <returns>True if it is license number, false otherwise</returns>
          protected virtual bool LicenseNumberCheck(string s)
        {
            return Regex.Match(s, FieldValueValidator.LicenseNumberCheckRegex).Success;
        }

        /// <summary>
        /// Checks if input string is issue date.
        /// </summary>
        /// <param name="s">Input string.</param>
        /// <returns>True if it is issue date, false otherwise</returns>
          protected virtual bool IssueDateCheck(string s)
        {
            // IssueDateCheck and BirthDateCheck both use DigitalGroupRegex here, and
            // EyeColourCheck and HairColourCheck both use ColorRegex. Because they are separate
            // virtuals, a derived parser can override one gate without changing the other.
            return Regex.Match(s, FieldValueValidator.DigitalGroupRegex).Success;
        }

        /// <summary>
        /// Checks if input string is birth date.
        /// </summary>
        /// <param name="s">Input string.</param>
        /// <returns>True if birth date, false otherwise</returns>
          protected virtual bool BirthDateCheck(string s)
        {
            return Regex.Match(s, FieldValueValidator.DigitalGroupRegex).Success;
        }

        /// <summary>
        /// Checks if input string is eye colour.
        /// </summary>
        /// <param name="s">Input string.</param>
        /// <returns>True if eye colour, false otherwise</returns>
          protected virtual bool EyeColourCheck(string s)
        {
            return Regex.Match(s, FieldValueValidator.ColorRegex).Success;
        }

        /// <summary>
        /// Checks if input string is hair colour.
        /// </summary>
        /// <param name="s">Input string.</param>
        /// <returns>True if hair colour, false otherwise</returns>
          protected virtual bool HairColourCheck(string s)
        {
            return Regex.Match(s, FieldValueValidator.ColorRegex).Success;
        }

        /// <summary>
        /// Extracts next features.
        /// </summary>
          protected virtual void ExtractNextFeatures1()
        {
            // offsetAfterHeaders is not assigned in this class, so it is 0 unless a derived parser
            // sets it. The slice is not trimmed; it must pass IssueDateCheck, and XRegex then
            // picks DLKeyOrganDonor on a match and DLKeyWeight otherwise. An absent or rejected
            // slice records nothing as missing.
            var m = Regex.Match(mainThree, FieldValueValidator.ElementIDStrRegex);
            if (m.Success)
            {
                var l1 = m.Groups["ElementIDStr"].Value;
                // Each fixed-position field is offset by offsetAfterHeaders. A field cut short by
                // the end of the string is read as far as it goes.
                var index = 17 + offsetAfterHeaders;
                // With offset 0 and a 19-character group, index 17 yields Math.Min(3, 2) = 2
                // characters.
                if (l1.Length > index)
                {
                    var outStr = l1.Substring(index, Math.Min(3, l1.Length - index));

                    if (!string.IsNullOrEmpty(outStr) && IssueDateCheck(outStr))
                    {
                        dict.Add(Regex.Match(outStr, FieldValueValidator.XRegex).Success ? DLKeyValuesStrings.DLKeyOrganDonor : DLKeyValuesStrings.DLKeyWeight,
                                                 outStr);
                    }
                }
            }
        }

        /// <summary>
        /// Extracts next features.
        /// </summary>
          protected virtual void ExtractNextFeatures2()
        {
            var m = Regex.Match(mainThree, FieldValueValidator.ElementIDStrRegex);
            if (m.Success)
            {
                var l1 = m.Groups["ElementIDStr"].Value;
                // The untrimmed slice at 20 + offset must pass BirthDateCheck. A value that parses
                // above 100 is stored as height and anything else as race: "175" gives height,
                // while "095" (95) and non-numeric text give race.
                var index = 20 + offsetAfterHeaders;
                if (l1.Length > index)
                {
                    var outStr = l1.Substring(index, Math.Min(3, l1.Length - index));

                    if (!string.IsNullOrEmpty(outStr) && BirthDateCheck(outStr))
                    {
                        int outInt;
                        if (int.TryParse(outStr, out outInt) && outInt > 100)
                        {
                            dict.Add(DLKeyValuesStrings.DLKeyHeight, outStr);
                        }
                        else
                        {
                            dict.Add(DLKeyValuesStrings.DLKeyRace, outStr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Extracts next features.
        /// </summary>
          protected virtual void ExtractNextFeatures3()
        {
            var m = Regex.Match(mainThree, FieldValueValidator.ElementIDStrRegex);
            if (m.Success)
            {
                var l1 = m.Groups["ElementIDStr"].Value;
                // The trimmed slice here is gated by HairColourCheck but stored under
                // DLKeyEyeColor. Positions 23..25 belong to ExtractNextFeatures4, which stores
                // hair colour, so at offset 0 the group ends with hair colour and then eye colour.
                var index = 26 + offsetAfterHeaders;
                if (l1.Length > index)
                {
                    var outStr = l1.Substring(index, Math.Min(3, l1.Length - index)).Trim();

                    if (!string.IsNullOrEmpty(outStr) && HairColourCheck(outStr))
                    {
                        dict.Add(DLKeyValuesStrings.DLKeyEyeColor, outStr);
                    }
                }
            }
        }

        /// <summary>
        /// Extracts next features.
        /// </summary>
          protected virtual void ExtractNextFeatures4()
        {
            var m = Regex.Match(mainThree, FieldValueValidator.ElementIDStrRegex);
            if (m.Success)
            {
                var l1 = m.Groups["ElementIDStr"].Value;
                // The trimmed slice here is gated by EyeColourCheck and stored under
                // DLKeyHairColor; as with the other feature slices, an absent or rejected value
                // leaves no missing-key entry.
                var index = 23 + offsetAfterHeaders;
                if (l1.Length > index)
                {
                    var outStr = l1.Substring(index, Math.Min(3, l1.Length - index)).Trim();

                    if (!string.IsNullOrEmpty(outStr) && EyeColourCheck(outStr))
                    {
                        dict.Add(DLKeyValuesStrings.DLKeyHairColor, outStr);
                    }
                }
            }
        }

        /// <summary>
        /// Extracts postal code.
        /// </summary>
          protected virtual void ExtractPostalCode()
        {
            var m = Regex.Match(mainThree, FieldValueValidator.ElementIDStrRegex);
            if (m.Success)
            {
                var l1 = m.Groups["ElementIDStr"].Value;
                // At offset 0 these positions (12..15) lie between the address (2..11) and the
                // DLKeyModel character at 16. A short group or blank slice records nothing as
                // missing.
                var index = 12 + offsetAfterHeaders;
                if (l1.Length > index)
                {
                    // The postal code is up to 4 characters starting at position 12 + offset.
                    var outStr = l1.Substring(index, Math.Min(4, l1.Length - index)).Trim();
                    if (!string.IsNullOrEmpty(outStr))
                    {
                        dict.Add(DLKeyValuesStrings.DLKeyPostalCode, outStr);
                    }
                }
            }
        }

        /// <summary>
        /// Extracts address.
        /// </summary>
          protected virtual void ExtractAddress()
        {
            var m = Regex.Match(mainThree, FieldValueValidator.ElementIDStrRegex);
            if (m.Success)
            {
                var l1 = m.Groups["ElementIDStr"].Value;
                // A group of 2 + offset characters or fewer, or a blank slice, records nothing as
                // missing.
                var index = 2 + offsetAfterHeaders;
                if (l1.Length > index)
                {
                    // The address is read as up to 10 characters from position 2 + offset. The city
                    // code below takes positions 0..1, so the two do not overlap.
                    var outStr = l1.Substring(index, Math.Min(10, l1.Length - index)).Trim();
                    if (!string.IsNullOrEmpty(outStr))
                    {
                        dict.Add(DLKeyValuesStrings.DLKeyAddress, outStr);
                    }
                }
            }
        }

        /// <summary>
        /// Extracts city code.
        /// </summary>
          protected virtual void ExtractCity()
        {
            var m = Regex.Match(mainThree, FieldValueValidator.ElementIDStrRegex);
            if (m.Success)
            {
                var l1 = m.Groups["ElementIDStr"].Value;
                // Takes up to two characters from the start of the group, shifted by
                // offsetAfterHeaders. Unlike the other fixed-position extractors, a short group or
                // blank slice records DLKeyCityCode as missing; DLKeyCityCode is a different key
                // from DLKeyCity, which ExtractCityInner fills from mainOne.
                var index = offsetAfterHeaders;
                if (l1.Length > index)
                {
                    var outStr = l1.Substring(index, Math.Min(2, l1.Length - index)).Trim();
                    if (!string.IsNullOrEmpty(outStr))
                    {
                        dict.Add(DLKeyValuesStrings.DLKeyCityCode, outStr);
                        return;
                    }
                }
            }
            AddKeyToMissingValues(DLKeyValuesStrings.DLKeyCityCode);
        }

        /// <summary>
        /// Extracts date of birth.
        /// </summary>
          protected virtual void ExtractDOB()
        {
            var match = Regex.Match(mainTwo, FieldValueValidator.DoBRegex);

            if (match.Success)
            {
                // Groups 1 and 2 are joined as they are, with no date parsing or reformatting,
                // unlike the issue and expiration dates.
                var outStr = (match.Groups[1].Value + match.Groups[2].Value).Trim();
                if (!string.IsNullOrEmpty(outStr))
                {
                    dict.Add(DLKeyValuesStrings.DLKeyDob, outStr);
                    return;
                }
            }

            AddKeyToMissingValues(DLKeyValuesStrings.DLKeyDob);
        }

        /// <summary>
        /// Extracts gender.
        /// </summary>
          protected virtual void ExtractGender()
        {
            var match = Regex.Match(mainTwo, FieldValueValidator.GenderRegex);
            if (match.Success)
            {
                // Group 1 is stored untrimmed.
                var outStr = match.Groups[1].Value;
                if (!string.IsNullOrEmpty(outStr))
                {
                    dict.Add(DLKeyValuesStrings.DLKeyGender, outStr);
                    return;
                }
            }

            AddKeyToMissingValues(DLKeyValuesStrings.DLKeyGender);
        }

        /// <summary>
        /// Extracts issue date.
        /// </summary>
          protected virtual void ExtractIssueDate()
        {
            var match = Regex.Match(mainTwo, FieldValueValidator.IssueDateRegex);
            if (match.Success)
            {
                var yearStr = match.Groups["Year"].Value;
                var mountStr = match.Groups["Month"].Value;
                var dayStr = match.Groups["Day"].Value;
                var data = match.Groups[4].Value;
                // The usual string joins Year, Month and group 4, not the Day group; only the
                // swapped form below uses Day.
                var dateString = yearStr + mountStr + data;

                // A month above 12 combined with a day of 12 or less is taken as swapped fields.
                // For example, month 25 with day 03 becomes month 03 and day 25. int.Parse throws
                // if either group is not numeric.
                if (int.Parse(mountStr) > 12 && int.Parse(dayStr) <= 12)
                {
                    dateString = yearStr + dayStr + mountStr;
                }

                DateTime date;
                // A parsed date is written back in DLDataFormat, so the stored text is normalised;
                // a string the format rejects records DLKeyIssueDate as missing.
                if (DateTimeExtension.TryParseExact(dateString, FieldValueValidator.DLDataFormat, null, DateTimeStyles.None, out date))
                {
                    dict.Add(DLKeyValuesStrings.DLKeyIssueDate, date.ToString(FieldValueValidator.DLDataFormat));
                    return;
                }
            }

            AddKeyToMissingValues(DLKeyValuesStrings.DLKeyIssueDate);
        }

        /// <summary>
        /// Extracts zip.
        /// </summary>
          protected virtual void ExtractZip()
        {
            var match = Regex.Match(mainThree, FieldValueValidator.ZipRegex);
            if (match.Success)
            {
                var outStr = match.Groups[1].Value.Trim();
                if (!string.IsNullOrEmpty(outStr))
                {
                    // Six characters get a space after the third, so "A1B2C3" becomes "A1B 2C3".
                    // Nine characters get ZipCodeSeparator after the fifth, so "123456789" becomes
                    // "12345", the separator and "6789". The six-character insert leaves seven
                    // characters, so both changes never apply to one value; other lengths are
                    // stored as they are.
                    if (outStr.Length == 6)
                    {
                        outStr = outStr.Insert(3, " ");
                    }
                    if (outStr.Length == 9)
                    {
                        outStr = outStr.Insert(5, FieldValueValidator.ZipCodeSeparator);
                    }
                    dict.Add(DLKeyValuesStrings.DLKeyZipCode, outStr);
                    return;
                }
            }

            AddKeyToMissingValues(DLKeyValuesStrings.DLKeyZipCode);
        }

        /// <summary>
        /// Extracts street address.
        /// </summary>
          protected virtual void ExtractStreetAddress()
        {
            var match = Regex.Match(mainOne, FieldValueValidator.StreetAddressRegex);
            if (match.Success)
            {
                // Only the listed punctuation and whitespace is stripped, and only at the two
                // ends; inner characters stay.
                var outStr = match.Groups[1].Value.Trim(new[] { '-', '.', '\'', '/', '\\', ' ', '\t', '$', '^', '?' });
                if (!string.IsNullOrEmpty(outStr))
                {
                    // Only runs of five or more whitespace characters collapse into one space, so
                    // "12  MAIN" keeps its two spaces.
                    outStr = Regex.Replace(outStr, @"\s{5,}", " ");

                    dict.Add(DLKeyValuesStrings.DLKeyStreet, outStr);
                    return;
                }
            }

            AddKeyToMissingValues(DLKeyValuesStrings.DLKeyStreet);
        }

        /// <summary>
        /// Extracts city.
        /// </summary>
          protected virtual void ExtractCityInner()
        {
            var match = Regex.Match(mainOne, FieldValueValidator.CityRegex);
            if (match.Success)
            {
                var outStr = match.Groups[1].Value.Trim();
                if (!string.IsNullOrEmpty(outStr))
                {
                    dict.Add(DLKeyValuesStrings.DLKeyCity, outStr);
                    return;
                }
            }

            AddKeyToMissingValues(DLKeyValuesStrings.DLKeyCity);
        }

        /// <summary>
        /// Forms parser result.
        /// </summary>
        /// <returns>Parsing result</returns>
          protected virtual ParserResult ProcessResult()
        {
            var idCard = new IdentityCardPresenter(dict, "");
            var keys = new string[dict.Keys.Count];
            // The keys are copied into a separate array before the result is built.
            dict.Keys.CopyTo(keys, 0);
            var missingKeys = keysListMissingValues.ToArray();

            // A result needs at least two extracted fields. With just one, such as only the date
            // of birth, the parse yields null even though Validate passed, and the missing-key
            // list is dropped with it.
            if (idCard != null && dict.Count > 1)
            {
                return new ParserResult(idCard, keys, missingKeys);
            }

            return null;
        }

        /// <summary>
        /// Initializes new instance of <see cref="ParserBase"/> class.
        /// </summary>
        protected ParserBase()
        {
            // Starting the strings empty lets extractors call Regex.Match on a string a parser
            // never fills, such as mainThree in the two-part parser, since Regex.Match throws
            // ArgumentNullException on null. isStateOmitted starts true and only ExtractIIN clears
            // it.
            isStateOmitted = true;
            mainOne = string.Empty;
            mainTwo = string.Empty;
            mainThree = string.Empty;
        }

        /// <summary>
        /// Static constructor for BuildLicFileLicenseProvider.
        /// </summary>
        static ParserBase()
        {
            // LicenseManager.Validate throws LicenseException when the attribute's provider grants
            // no licence; thrown from a static constructor, this makes every later use of the type
            // fail with TypeInitializationException.
            LicenseManager.Validate(typeof(ParserBase));
        }
    }
}
