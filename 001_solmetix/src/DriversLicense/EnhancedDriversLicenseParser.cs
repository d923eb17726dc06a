/*
 * Reads a three-line machine-readable scan into named fields and hands them to an
 * IdentityCardPresenter. Parse takes the lines from SplitTokens when there are exactly three, or
 * else cuts 30-character slices from the raw text. It stores them in FirstLine, SecondLine and
 * ThirdLine, then calls a fixed series of private steps. Each step matches one line against a
 * pattern from the resource pool and adds keys to parsedValues only when that pattern matches.
 * ParseDocumentType must come first because it alone can clear enabled and end the parse. Any
 * exception in a step is caught in Parse, which then returns null, as it also does when no value
 * was collected.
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

namespace DriversLicense
{
    [LicenseProvider(typeof(TALNOZO.jBN))]
    [ParsersV3.Attributes.ParserType("Enhanced Drivers License", Priority = 2, Guid = "{8BC8A554-9719-4ED9-A457-C209E40F5A38}")]
    class EnhancedDriversLicenseParser : TokenParserBase
    {
        /// <summary>
        /// FirstLine, SecondLine and ThirdLine are assigned by Parse on each call and read by every
        /// private step, so no step can run before Parse has set them. They keep the previous
        /// scan's values until the next call overwrites them.
        /// </summary>
        protected string FirstLine = null;
        protected string SecondLine = null;
        protected string ThirdLine = null;

        static EnhancedDriversLicenseParser()
        {
            // LicenseManager.Validate throws LicenseException when the provider named in the
            // LicenseProvider attribute refuses. Because the check runs in the static constructor,
            // a refusal surfaces as a TypeInitializationException on the first use of the type,
            // and no instance can be created.
            LicenseManager.Validate(typeof(EnhancedDriversLicenseParser));
        }

        public override ParserResult Parse(string barcodeFormat, string rawScanResult)
        {
            try
            {
                string[] vMrzLines = SplitTokens(rawScanResult);
                // When PatternValidator.AllValid rejects the tokens, the scan is declined before
                // any line field is assigned, so the fields still hold the previous scan's values.
                if (!PatternValidator.AllValid(vMrzLines))
                {
                    return null;
                }


                // Only a count of exactly three tokens uses the tokens directly. Two, four or more
                // tokens fall back to cutting rawScanResult itself at 0, 30 and 60. For example, a
                // 95-character input gives three 30-character lines and its last 5 characters are
                // ignored.
                if (vMrzLines.Length == 3)
                {
                    FirstLine = vMrzLines[0];
                    SecondLine = vMrzLines[1];
                    ThirdLine = vMrzLines[2];
                }
                else if (rawScanResult.Length >= 90)
                {
                    // If neither condition holds, the three lines are set to null below. A null
                    // line then makes the first Regex.Match throw, and the catch below returns
                    // null.
                    FirstLine = rawScanResult.Substring(0, 30);
                    SecondLine = rawScanResult.Substring(30, 30);
                    ThirdLine = rawScanResult.Substring(60, 30);
                }
                else
                {
                    FirstLine = null;
                    SecondLine = null;
                    ThirdLine = null;
                }

                // When Qvo(344) returns true, ParseDocumentType checks FirstLine and may clear
                // enabled, which stops the parse here with null. When Qvo(344) returns false, that
                // check is skipped and enabled keeps the value it already had.
                ParseDocumentType();
                if (!enabled)
                {
                    return null;
                }
                // A step whose pattern does not match simply adds nothing, so a missing field
                // leaves its key absent instead of failing the scan.
                ParseFirstLineRemainder();
                ParseSurname();

                ParseCenturyDate();
                ParseGender();

                ParseCalendarDate();
                ParseFirstLinePrefix();
                ParseSecondLineField();
                ParseRecord();

                IdentityCardPresenter identityCardPresenter = new IdentityCardPresenter(parsedValues, "");

                // A result is built only when at least one value was collected. ParserResult
                // receives every collected key and an empty second array.
                if (identityCardPresenter == null || parsedValues.Count <= 0)
                {
                    return null;
                }

                return new ParserResult(identityCardPresenter, parsedValues.Keys.ToArray(), new string[] { });


            }
            catch (Exception e)
            {
                // Any exception from slicing, a null line, int.Parse or a calendar call lands
                // here. It is passed with the current Debug.IndentLevel to SetDebugIndent and the
                // scan is declined with null, so callers never see the exception.
                SetDebugIndent(Debug.IndentLevel, e);
                return null;
            }
        }


        /// <summary>
        /// Matches SecondLine against pattern TvA(10640). On a match it stores group TvA(10686),
        /// with each TvA(10694) substring replaced by TvA(3496), under SfC. No match adds nothing.
        /// </summary>
        private void ParseSecondLineField()
        {
            Match vMatch;

            vMatch = Regex.Match(SecondLine, StringPool.ResourceStrings.TvA(10640));
            if (vMatch.Success)
            {
                var vValue = vMatch.Groups[StringPool.ResourceStrings.TvA(10686)].Value.Replace(StringPool.ResourceStrings.TvA(10694), StringPool.ResourceStrings.TvA(3496));
                parsedValues.Add(ParserFields.FieldKey.SfC, vValue);
            }
        }
        /// <summary>
        /// Runs only when Qvo(328) returns false. Pattern TvA(10700) is tried first and TvA(10818)
        /// only when it fails, so the first match wins and Ifb, Ef6 and Bfy are each added at most
        /// once. The nationality group is trimmed of '&lt;' at both ends before the replacement,
        /// while the validationRecord group is stored unchanged.
        /// </summary>
        private void ParseRecord()
        {
            if (!StringPool.ResourceStrings.Qvo(328))
            {
                Match vMatch;

                vMatch = Regex.Match(ThirdLine, StringPool.ResourceStrings.TvA(10700));
                if (vMatch.Success)
                {
                    var record = vMatch.Groups[StringPool.ResourceStrings.TvA(10502)].Value.Replace(StringPool.ResourceStrings.TvA(10694), StringPool.ResourceStrings.TvA(3496));
                    var validationRecord = vMatch.Groups[StringPool.ResourceStrings.TvA(10494)].Value;
                    var nationality = vMatch.Groups[StringPool.ResourceStrings.TvA(10510)].Value.Trim(@"<"[0]).Replace(StringPool.ResourceStrings.TvA(10694), StringPool.ResourceStrings.TvA(3496));

                    record = Regex.Replace(record, StringPool.ResourceStrings.TvA(10694), StringPool.ResourceStrings.TvA(3496));
                    parsedValues.Add(ParserFields.FieldKey.Ifb, record);
                    parsedValues.Add(ParserFields.FieldKey.Ef6, validationRecord);
                    parsedValues.Add(ParserFields.FieldKey.Bfy, nationality);
                    return;

                }
                else
                {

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
        }

        private void ParseFirstLinePrefix()
        {
            // Reads group TvA(10976) from pattern TvA(10928) into dfE. ParseFirstLineRemainder
            // reads the same group name from a different pattern into GIH.
            Match vMatch = Regex.Match(FirstLine, StringPool.ResourceStrings.TvA(10928));
            if (vMatch.Success)
            {
                var vPrefix = vMatch.Groups[StringPool.ResourceStrings.TvA(10976)].Value.Replace(StringPool.ResourceStrings.TvA(10694), StringPool.ResourceStrings.TvA(3496));
                parsedValues.Add(ParserFields.FieldKey.dfE, vPrefix);
            }
        }
        private void ParseCalendarDate()
        {

            // Runs only when Qvo(332) returns false. MfP holds the widened year followed by the
            // month and day groups exactly as captured, with no check that they form a real date.
            // With a window of 2049, year 85, month 03 and day 14 give 19850314.
            if (!StringPool.ResourceStrings.Qvo(332))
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

                        // The window comes from IdCardParser.GetTwoDigitYearMax() only when it lies in
                        // 99..9999, which is the range GregorianCalendar.TwoDigitYearMax accepts.
                        // Outside that range the calendar keeps its default. With 2049, year 49
                        // becomes 2049 and 50 becomes 1950.
                        if (IdCardParser.GetTwoDigitYearMax() >= 99 && IdCardParser.GetTwoDigitYearMax() <= 9999)
                        {
                            gregorianCalendar.TwoDigitYearMax = IdCardParser.GetTwoDigitYearMax();
                        }

                        // ToFourDigitYear returns values of 100 and above unchanged. It throws for
                        // a negative year or one above 9999, and that exception ends the whole
                        // parse in the catch.
                        sYear = gregorianCalendar.ToFourDigitYear(year).ToString();
                    }
                    else
                    {
                        // A year group that is not an integer is kept as text, prefixed with
                        // TvA(11094), so MfP is still added.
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
                // LfW is added only when characters remain after '<' is trimmed from both ends, so
                // a field made only of filler adds nothing.
                var gender = vMatch.Groups[StringPool.ResourceStrings.TvA(11150)].Value.Trim(@"<"[0]);

                if (!string.IsNullOrEmpty(gender))
                {
                    parsedValues.Add(ParserFields.FieldKey.LfW, gender);
                }
            }
        }
        private void ParseCenturyDate()
        {
            // Runs only when Qvo(336) returns false. Here the century comes from the clock rather
            // than a calendar window: the year starts as 1900 plus the digits and becomes 2000
            // plus them only when that is more than 100 years before DateTime.Now.Year. If the
            // clock year were 2030, 29 would give 1929, 101 years back, so it becomes 2029, while
            // 30 stays 1930. int.Parse throws on non-digits, which ends the parse in Parse's
            // catch.
            if (!StringPool.ResourceStrings.Qvo(336))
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
            // Runs only when Qvo(340) returns true. When group TvA(11344) equals TvA(10694)
            // exactly, a second pattern on FirstLine supplies another '<'-trimmed part, which is
            // appended with no separator. If that second match fails, the first part is stored
            // alone under XIM.
            if (StringPool.ResourceStrings.Qvo(340))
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
            vMatch = Regex.Match(FirstLine, StringPool.ResourceStrings.TvA(11466));
            if (vMatch.Success)
            {
                var vType = vMatch.Groups[StringPool.ResourceStrings.TvA(10976)].Value.Replace(StringPool.ResourceStrings.TvA(10694), StringPool.ResourceStrings.TvA(3496));
                parsedValues.Add(ParserFields.FieldKey.GIH, vType);
            }
        }
        private void ParseDocumentType()
        {
            // Runs only when Qvo(344) returns true. The joined groups go under HIx, then the pair
            // is checked against fixed values in order, and the first rule that fits adds one
            // TvA(6720) entry and returns. The first two rules test both parts, the later ones
            // only the first. For example, an issuer of TvA(6386) with a type other than TvA(6332)
            // skips rule one and is caught by rule four. A pair that fits no rule leaves only HIx.
            if (StringPool.ResourceStrings.Qvo(344))
            {
                Match vMatch;
                vMatch = Regex.Match(FirstLine, StringPool.ResourceStrings.TvA(11508));
                if (vMatch.Success)
                {
                    var sIssuer = vMatch.Groups[StringPool.ResourceStrings.TvA(11588)].Value;
                    var sType = vMatch.Groups[StringPool.ResourceStrings.TvA(11600)].Value;

                    parsedValues.Add(ParserFields.FieldKey.HIx, sIssuer + sType);
                    var tl = Tuple.Create(sIssuer, sType);

                    if (tl.Item1 == StringPool.ResourceStrings.TvA(6386) && tl.Item2 == StringPool.ResourceStrings.TvA(6332))
                    {
                        parsedValues.Add(StringPool.ResourceStrings.TvA(6720), StringPool.ResourceStrings.TvA(3752));
                        return;
                    }
                    if (tl.Item1 == StringPool.ResourceStrings.TvA(6332) && tl.Item2 == StringPool.ResourceStrings.TvA(6422))
                    {
                        parsedValues.Add(StringPool.ResourceStrings.TvA(6720), StringPool.ResourceStrings.TvA(3168));
                        return;
                    }
                    if (tl.Item1 == StringPool.ResourceStrings.TvA(6464))
                    {
                        parsedValues.Add(StringPool.ResourceStrings.TvA(6720), StringPool.ResourceStrings.TvA(11620));
                        return;
                    }
                    if (tl.Item1 == StringPool.ResourceStrings.TvA(6386) ||
                        tl.Item1 == StringPool.ResourceStrings.TvA(6296) ||
                        tl.Item1 == StringPool.ResourceStrings.TvA(6320)
                        )
                    {
                        parsedValues.Add(StringPool.ResourceStrings.TvA(6720), StringPool.ResourceStrings.TvA(11640));
                        return;
                    }
                    if (tl.Item1 == StringPool.ResourceStrings.TvA(6536))
                    {
                        parsedValues.Add(StringPool.ResourceStrings.TvA(6720), StringPool.ResourceStrings.TvA(11648));
                        return;
                    }
                }
                else
                {
                    // An unmatched FirstLine is logged and marks the parser disabled, and Parse
                    // then returns null for this scan.
                    IdCardParser.LogMessage(GetType().FullName + StringPool.ResourceStrings.TvA(11660));
                    enabled = false;
                    return;
                }
            }
        }
    }
}
