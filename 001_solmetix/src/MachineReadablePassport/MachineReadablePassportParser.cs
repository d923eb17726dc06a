/*
 * Reads a two-line machine-readable scan into named fields for an IdentityCardPresenter. Parse
 * takes the first two tokens, or splits the raw text at character 44 when fewer than two tokens
 * come back, and stores the lines in FirstLine and SecondLine. It seeds parsedValues with one
 * fixed entry and runs the private steps, each matching a line against a pooled pattern and adding
 * keys only on success. Several steps are gated by Qvo flags, while ParseDocumentType always runs
 * and disables the parser when FirstLine does not match. Exceptions from any step are caught in
 * Parse and turned into a null result.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using AG;
using IdParser;
using App.Parsing;
using App.Validation;

namespace MachineReadablePassport
{
    [LicenseProvider(typeof(TALNOZO.jBN))]
    [ParsersV3.Attributes.ParserType("Machine Readable Passport", Priority = 1, Guid = "{1BB011C0-B872-46D7-927F-CC04E55A77CA}")]
    class MachineReadablePassportParser : TokenParserBase
    {
        /// <summary>
        /// Both lines are assigned on every successful split in Parse and read by each private step
        /// afterwards.
        /// </summary>
        protected string FirstLine = null;
        protected string SecondLine = null;

        static MachineReadablePassportParser()
        {
            // A refused licence here fails type initialisation, so no instance of this parser is
            // ever created.
            LicenseManager.Validate(typeof(MachineReadablePassportParser));
        }

        public override ParserResult Parse(string barcodeFormat, string rawScanResult)
        {
            try
            {
                string[] vMrzLines = SplitTokens(rawScanResult);
                if (!PatternValidator.AllValid(vMrzLines))
                {
                    return null;
                }

                // With fewer than two tokens, the first 44 raw characters become FirstLine and
                // everything after them becomes SecondLine, whatever its length. An 88-character
                // scan yields two 44-character lines, and a scan of 44 characters or fewer is
                // declined. With two or more tokens, only the first two are used.
                if (vMrzLines.Length < 2)
                {
                    if (rawScanResult.Length > 44)
                    {
                        FirstLine = rawScanResult.Substring(0, 44);
                        SecondLine = rawScanResult.Substring(44, rawScanResult.Length - 44);
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    FirstLine = vMrzLines[0];
                    SecondLine = vMrzLines[1];
                }

                // This fixed TvA(7022) entry is added before any pattern runs, so it is present
                // even when every later match fails.
                parsedValues.Add(StringPool.ResourceStrings.TvA(7022), StringPool.ResourceStrings.TvA(11620));

                // ParseDocumentType is not gated in this parser, so an unmatched FirstLine always
                // disables it and the scan ends with null.
                ParseDocumentType();
                if (!enabled)
                {
                    return null;
                }

                ParseFirstLineRemainder();
                ParseRecord();
                ParseSurname();
                ParseCenturyDate();
                ParseGender();
                ParseCalendarDate();
                ParseFirstLinePrefix();



                IdentityCardPresenter identityCardPresenter = new IdentityCardPresenter(parsedValues, "");

                // A result is returned only when parsedValues holds entries. Its key list covers
                // every collected key and the second array is empty.
                if (identityCardPresenter != null && parsedValues.Count > 0)
                {
                    return new ParserResult(identityCardPresenter, parsedValues.Keys.ToArray(), new string[] { });
                }
                return null;



            }
            catch (Exception e)
            {
                // Any exception from a step, such as int.Parse on non-digits, is logged through
                // SetDebugIndent and the scan is declined with null.
                SetDebugIndent(Debug.IndentLevel, e);
                return null;
            }
        }

        private void ParseRecord()
        {
            // Runs only when Qvo(348) returns false and reads FirstLine, not a third line. Three
            // patterns are tried in turn, each only after the one before has failed. The first
            // match adds Ifb, Ef6 and Bfy; if all three fail, none of these keys is added.
            if (!StringPool.ResourceStrings.Qvo(348))
            {
                Match vMatch;

                vMatch = Regex.Match(FirstLine, StringPool.ResourceStrings.TvA(11714));
                if (vMatch.Success)
                {
                    var record = vMatch.Groups[StringPool.ResourceStrings.TvA(10502)].Value.Replace(StringPool.ResourceStrings.TvA(10694), StringPool.ResourceStrings.TvA(3496));
                    var validationRecord = vMatch.Groups[StringPool.ResourceStrings.TvA(10494)].Value;
                    var nationality = vMatch.Groups[StringPool.ResourceStrings.TvA(10510)].Value.Trim(@"<"[0]).Replace(StringPool.ResourceStrings.TvA(10694), StringPool.ResourceStrings.TvA(3496));

                    parsedValues.Add(ParserFields.FieldKey.Ifb, record);
                    parsedValues.Add(ParserFields.FieldKey.Ef6, validationRecord);
                    parsedValues.Add(ParserFields.FieldKey.Bfy, nationality);
                }
                else
                {
                    vMatch = Regex.Match(FirstLine, StringPool.ResourceStrings.TvA(11844));
                    if (vMatch.Success)
                    {
                        var record = vMatch.Groups[StringPool.ResourceStrings.TvA(10502)].Value.Replace(StringPool.ResourceStrings.TvA(10694), StringPool.ResourceStrings.TvA(3496));
                        var validationRecord = vMatch.Groups[StringPool.ResourceStrings.TvA(10494)].Value;
                        var nationality = vMatch.Groups[StringPool.ResourceStrings.TvA(10510)].Value.Trim(@"<"[0]).Replace(StringPool.ResourceStrings.TvA(10694), StringPool.ResourceStrings.TvA(3496));

                        parsedValues.Add(ParserFields.FieldKey.Ifb, record);
                        parsedValues.Add(ParserFields.FieldKey.Ef6, validationRecord);
                        parsedValues.Add(ParserFields.FieldKey.Bfy, nationality);
                    }
                    else
                    {

                        vMatch = Regex.Match(FirstLine, StringPool.ResourceStrings.TvA(11962));
                        if (vMatch.Success)
                        {
                            var record = vMatch.Groups[StringPool.ResourceStrings.TvA(10502)].Value.Replace(StringPool.ResourceStrings.TvA(10694), StringPool.ResourceStrings.TvA(3496));
                            var validationRecord = vMatch.Groups[StringPool.ResourceStrings.TvA(10494)].Value;
                            var nationality = vMatch.Groups[StringPool.ResourceStrings.TvA(10510)].Value.Trim(@"<"[0]).Replace(StringPool.ResourceStrings.TvA(10694), StringPool.ResourceStrings.TvA(3496));

                            parsedValues.Add(ParserFields.FieldKey.Ifb, record);
                            parsedValues.Add(ParserFields.FieldKey.Ef6, validationRecord);
                            parsedValues.Add(ParserFields.FieldKey.Bfy, nationality);
                        }
                    }
                }
            }
        }

        private void ParseFirstLinePrefix()
        {
            // Uses the same pattern and group as the other parsers' prefix step and stores the
            // result under dfE.
            Match vMatch = Regex.Match(FirstLine, StringPool.ResourceStrings.TvA(10928));
            if (vMatch.Success)
            {
                var vPrefix = vMatch.Groups[StringPool.ResourceStrings.TvA(10976)].Value.Replace(StringPool.ResourceStrings.TvA(10694), StringPool.ResourceStrings.TvA(3496));
                parsedValues.Add(ParserFields.FieldKey.dfE, vPrefix);
            }
        }

        /// <summary>
        /// Year-month-day from the second line, widened by the calendar window. The window is set
        /// from IdCardParser.GetTwoDigitYearMax() only within 99..9999, the range TwoDigitYearMax accepts.
        /// </summary>
        private void ParseCalendarDate()
        {
            // This runs when Qvo(352) returns true, the opposite gate to
            // EnhancedDriversLicenseParser, and matches pattern TvA(12080). Month and day are
            // appended as captured: with a window of 2049, year 07, month 11 and day 02 become
            // 20071102.
            if (StringPool.ResourceStrings.Qvo(352))
            {
                Match vMatch;

                vMatch = Regex.Match(SecondLine, StringPool.ResourceStrings.TvA(12080));
                if (vMatch.Success)
                {
                    var sYear = vMatch.Groups[StringPool.ResourceStrings.TvA(11070)].Value;
                    var sMonth = vMatch.Groups[StringPool.ResourceStrings.TvA(11078)].Value;
                    var sDay = vMatch.Groups[StringPool.ResourceStrings.TvA(11086)].Value;
                    int year;

                    if (int.TryParse(sYear, out year))
                    {
                        var gregorianCalendar = new GregorianCalendar();

                        if (IdCardParser.GetTwoDigitYearMax() >= 99 && IdCardParser.GetTwoDigitYearMax() <= 9999)
                        {
                            gregorianCalendar.TwoDigitYearMax = IdCardParser.GetTwoDigitYearMax();
                        }

                        sYear = gregorianCalendar.ToFourDigitYear(year).ToString();
                    }
                    else
                    {
                        // A non-integer year is kept as text behind the TvA(11094) prefix, so MfP
                        // is still written.
                        sYear = StringPool.ResourceStrings.TvA(11094) + sYear;
                    }

                    var dateString = sYear + sMonth + sDay;
                    parsedValues.Add(ParserFields.FieldKey.MfP, dateString);
                }
            }
        }

        private void ParseGender()
        {
            Match vMatch;
            vMatch = Regex.Match(SecondLine, StringPool.ResourceStrings.TvA(12168));
            if (vMatch.Success)
            {
                // An empty or all-'<' group adds no LfW key.
                var gender = vMatch.Groups[StringPool.ResourceStrings.TvA(11150)].Value.Trim(@"<"[0]);

                if (!string.IsNullOrEmpty(gender))
                {
                    parsedValues.Add(ParserFields.FieldKey.LfW, gender);
                }
            }
        }

        private void ParseCenturyDate()
        {
            // Runs only when Qvo(356) returns false. If the clock year were 2026, 25 would give
            // 1925, 101 years back, so it becomes 2025. 26 gives 1926 and stays, since a gap of
            // exactly 100 is not more than 100.
            if (!StringPool.ResourceStrings.Qvo(356))
            {
                Match vMatch;

                vMatch = Regex.Match(SecondLine, StringPool.ResourceStrings.TvA(12218));
                if (vMatch.Success)
                {
                    var sYear = int.Parse(vMatch.Groups[StringPool.ResourceStrings.TvA(11070)].Value);
                    var sMonth = vMatch.Groups[StringPool.ResourceStrings.TvA(11078)].Value;
                    var sDay = vMatch.Groups[StringPool.ResourceStrings.TvA(11086)].Value;
                    var year = (1900 + sYear);
                    if (DateTime.Now.Year - year > 100)
                    {
                        year = 2000 + sYear;
                    }
                    var sDate = year.ToString() + sMonth + sDay;
                    parsedValues.Add(ParserFields.FieldKey.GIz, sDate);
                }
            }
        }

        private void ParseSurname()
        {
            // Runs only when Qvo(360) returns false. The first pattern is matched on SecondLine,
            // but the continuation pattern TvA(12388) is matched on FirstLine. Both parts are
            // '<'-trimmed and joined without a separator under XIM.
            if (!StringPool.ResourceStrings.Qvo(360))
            {
                Match vMatch;
                vMatch = Regex.Match(SecondLine, StringPool.ResourceStrings.TvA(12306));
                if (vMatch.Success)
                {
                    var sLast = vMatch.Groups[StringPool.ResourceStrings.TvA(11334)].Value.Trim(@"<"[0]);
                    if (vMatch.Groups[StringPool.ResourceStrings.TvA(11344)].Value == StringPool.ResourceStrings.TvA(10694))
                    {
                        vMatch = Regex.Match(FirstLine, StringPool.ResourceStrings.TvA(12388));
                        if (vMatch.Success)
                        {
                            var sFirst = vMatch.Groups[StringPool.ResourceStrings.TvA(11456)].Value.Trim(@"<"[0]);
                            sLast = sLast + sFirst;
                        }
                    }

                    parsedValues.Add(ParserFields.FieldKey.XIM, sLast);
                }
            }
        }

        private void ParseFirstLineRemainder()
        {
            Match vMatch;
            vMatch = Regex.Match(FirstLine, StringPool.ResourceStrings.TvA(11466));
            if (vMatch.Success)
            {
                var vType = vMatch.Groups[StringPool.ResourceStrings.TvA(10976)].Value.Replace(StringPool.ResourceStrings.TvA(10694), StringPool.ResourceStrings.TvA(3496));
                parsedValues.Add(ParserFields.FieldKey.GIH, vType);
            }

        }
        private void ParseDocumentType()
        {
            Match vMatch;

            // Stores the two groups joined under HIx and adds no TvA(6720) entry, unlike
            // EnhancedDriversLicenseParser.
            vMatch = Regex.Match(FirstLine, StringPool.ResourceStrings.TvA(12480));
            if (vMatch.Success)
            {
                var vAvo = vMatch.Groups[StringPool.ResourceStrings.TvA(11588)].Value;
                var sType = vMatch.Groups[StringPool.ResourceStrings.TvA(11600)].Value;
                parsedValues.Add(ParserFields.FieldKey.HIx, vAvo + sType);
            }
            else
            {
                // The log message carries the runtime type name. Clearing enabled makes Parse
                // return null right after this call.
                IdCardParser.LogMessage(GetType().FullName + StringPool.ResourceStrings.TvA(11660));
                enabled = false;
            }
        }
    }
}
