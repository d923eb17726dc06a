/*
 * Reads a scan of at least three tokens into named fields, using mostly the same pooled patterns
 * and group names as EnhancedDriversLicenseParser but with some Qvo gates reversed. Parse stores
 * the first three tokens in the line fields and calls the steps in a fixed order, with
 * ParseDocumentType first because it can clear enabled. Each later step adds keys to parsedValues
 * only when its pattern matches. Exceptions in any step are caught in Parse and give a null
 * result.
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

namespace TravelDocument
{
    [ParsersV3.Attributes.ParserType("Travel Document MRtd1", Priority = 1, Guid = "{8E4E5D76-B09B-4188-A4AD-AFED449B0721}")]
    [LicenseProvider(typeof(TALNOZO.jBN))]
    class TravelDocumentParser : TokenParserBase
    {
        /// <summary>
        /// Set from the tokens on each accepted call to Parse and read by the private steps.
        /// </summary>
        protected string FirstLine;
        protected string SecondLine;
        protected string ThirdLine;

        static TravelDocumentParser()
        {
            // The licence check runs once per type, so a refusal makes every later use of this
            // parser fail.
            LicenseManager.Validate(typeof(TravelDocumentParser));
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

                // At least three tokens are required, and there is no raw-text fallback. Tokens
                // past the third are ignored.
                if (vMrzLines.Length < 3)
                {
                    return null;
                }

                FirstLine = vMrzLines[0];
                SecondLine = vMrzLines[1];
                ThirdLine = vMrzLines[2];

                // When Qvo(380) returns true, ParseDocumentType does nothing and enabled keeps its
                // previous value.
                ParseDocumentType();
                if (!enabled)
                {
                    return null;
                }
                ParseFirstLineRemainder();
                ParseSurname();
                ParseCenturyDate();
                ParseGender();
                ParseCalendarDate();
                ParseFirstLinePrefix();
                ParseRecord();

                IdentityCardPresenter identityCardPresenter = new IdentityCardPresenter(parsedValues, "");

                // Only a non-empty set of collected values yields a result. The key list is passed
                // along with an empty second array.
                if (identityCardPresenter != null && parsedValues.Count > 0)
                {
                    return new ParserResult(identityCardPresenter, parsedValues.Keys.ToArray(), new string[] { });
                }
                return null;


            }
            catch (Exception e)
            {
                // Any step that throws, for example int.Parse on a non-numeric year, ends here
                // with a null result.
                SetDebugIndent(Debug.IndentLevel, e);
                return null;
            }
        }

        private void ParseRecord()
        {
            // Runs only when Qvo(364) returns false. The early return gives the same
            // first-match-wins order as an else branch, so TvA(10818) is tried only when
            // TvA(10700) fails, and Ifb, Ef6 and Bfy are added at most once.
            if (!StringPool.ResourceStrings.Qvo(364))
            {
                Match vMatch;

                vMatch = Regex.Match(ThirdLine, StringPool.ResourceStrings.TvA(10700));
                if (vMatch.Success)
                {
                    var record = vMatch.Groups[StringPool.ResourceStrings.TvA(10502)].Value.Replace(StringPool.ResourceStrings.TvA(10694), StringPool.ResourceStrings.TvA(3496));
                    var validationRecord = vMatch.Groups[StringPool.ResourceStrings.TvA(10494)].Value;
                    var nationality = vMatch.Groups[StringPool.ResourceStrings.TvA(10510)].Value.Trim(@"<"[0]).Replace(StringPool.ResourceStrings.TvA(10694), StringPool.ResourceStrings.TvA(3496));
                    parsedValues.Add(ParserFields.FieldKey.Ifb, record);
                    parsedValues.Add(ParserFields.FieldKey.Ef6, validationRecord);
                    parsedValues.Add(ParserFields.FieldKey.Bfy, nationality);
                    return;
                }

                vMatch = Regex.Match(ThirdLine, StringPool.ResourceStrings.TvA(10818));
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

        private void ParseFirstLinePrefix()
        {
            // The dfE value gets the same TvA(10694) to TvA(3496) replacement as the other fields.
            Match vMatch = Regex.Match(FirstLine, StringPool.ResourceStrings.TvA(10928));
            if (vMatch.Success)
            {
                var vPrefix = vMatch.Groups[StringPool.ResourceStrings.TvA(10976)].Value.Replace(StringPool.ResourceStrings.TvA(10694), StringPool.ResourceStrings.TvA(3496));
                parsedValues.Add(ParserFields.FieldKey.dfE, vPrefix);
            }
        }

        /// <summary>
        /// The two-digit year is widened with the calendar window. GetTwoDigitYearMax() is applied only
        /// within 99..9999, otherwise the calendar default stays.
        /// </summary>
        private void ParseCalendarDate()
        {
            // Runs when Qvo(368) returns true, the opposite of EnhancedDriversLicenseParser's gate
            // on the same pattern TvA(10984). With a window of 2049, year 99 becomes 1999 before
            // month and day are appended.
            if (StringPool.ResourceStrings.Qvo(368))
            {
                Match vMatch;

                vMatch = Regex.Match(SecondLine, StringPool.ResourceStrings.TvA(10984));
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
                        // A non-integer year keeps its text behind the TvA(11094) prefix.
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

            vMatch = Regex.Match(SecondLine, StringPool.ResourceStrings.TvA(11102));
            if (vMatch.Success)
            {
                // Trimming '<' from both ends means a field made only of filler adds no LfW key.
                var gender = vMatch.Groups[StringPool.ResourceStrings.TvA(11150)].Value.Trim(@"<"[0]);

                if (!string.IsNullOrEmpty(gender))
                {
                    parsedValues.Add(ParserFields.FieldKey.LfW, gender);
                }
            }
        }

        private void ParseCenturyDate()
        {
            // Runs only when Qvo(372) returns false. If the clock year were 2040, 39 would give
            // 1939, 101 years back, so it becomes 2039, while 40 stays 1940.
            if (!StringPool.ResourceStrings.Qvo(372))
            {
                Match vMatch;

                vMatch = Regex.Match(SecondLine, StringPool.ResourceStrings.TvA(11166));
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
            // Runs only when Qvo(376) returns true. The continuation part from TvA(11364) is
            // appended directly, with no separator, when group TvA(11344) equals TvA(10694).
            if (StringPool.ResourceStrings.Qvo(376))
            {
                Match vMatch;
                vMatch = Regex.Match(FirstLine, StringPool.ResourceStrings.TvA(11244));
                if (vMatch.Success)
                {
                    var sLast = vMatch.Groups[StringPool.ResourceStrings.TvA(11334)].Value.Trim(@"<"[0]);
                    if (vMatch.Groups[StringPool.ResourceStrings.TvA(11344)].Value == StringPool.ResourceStrings.TvA(10694))
                    {
                        vMatch = Regex.Match(FirstLine, StringPool.ResourceStrings.TvA(11364));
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

            // Stores the group read by pattern TvA(11466) under GIH after the usual replacement.
            vMatch = Regex.Match(FirstLine, StringPool.ResourceStrings.TvA(11466));
            if (vMatch.Success)
            {
                var vType = vMatch.Groups[StringPool.ResourceStrings.TvA(10976)].Value.Replace(StringPool.ResourceStrings.TvA(10694), StringPool.ResourceStrings.TvA(3496));
                parsedValues.Add(ParserFields.FieldKey.GIH, vType);
            }

        }
        private void ParseDocumentType()
        {
            // Runs only when Qvo(380) returns false. A match of TvA(11508) stores the joined
            // groups under HIx plus a fixed TvA(6720) value, logs, and returns. Otherwise, a
            // FirstLine beginning with TvA(12598) gets a different TvA(6720) value and stays
            // enabled. Only when both checks fail is the parser disabled.
            if (!StringPool.ResourceStrings.Qvo(380))
            {
                Match vMatch;

                vMatch = Regex.Match(FirstLine, StringPool.ResourceStrings.TvA(11508));
                if (vMatch.Success)
                {
                    var vAvo = vMatch.Groups[StringPool.ResourceStrings.TvA(11588)].Value;
                    var sType = vMatch.Groups[StringPool.ResourceStrings.TvA(11600)].Value;
                    parsedValues.Add(ParserFields.FieldKey.HIx, vAvo + sType);

                    parsedValues.Add(StringPool.ResourceStrings.TvA(6720), StringPool.ResourceStrings.TvA(11640));
                    IdCardParser.LogMessage(GetType().FullName + StringPool.ResourceStrings.TvA(12556));
                    return;
                }
                if (FirstLine.StartsWith(StringPool.ResourceStrings.TvA(12598)))
                {
                    IdCardParser.LogMessage(GetType().FullName + StringPool.ResourceStrings.TvA(12606));
                    parsedValues.Add(StringPool.ResourceStrings.TvA(6720), StringPool.ResourceStrings.TvA(12624));
                    return;
                }

                // Reached only when neither the pattern nor the prefix fits. The log message
                // carries the runtime type name and Parse then returns null.
                IdCardParser.LogMessage(GetType().FullName + StringPool.ResourceStrings.TvA(11660));
                enabled = false;

            }
        }
    }
}
