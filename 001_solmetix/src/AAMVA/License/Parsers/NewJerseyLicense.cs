/*
 * Turns AAMVA DL/ID 2000 magnetic-stripe text into license fields through six sealed parser
 * classes that share the LicenseParser base. Each Parse calls Start, then cuts the input into
 * Header, Zone1 and Zone2 strings, either with one anchored regex or by splitting on line breaks.
 * It checks those pieces with IsValid, runs a fixed sequence of field extractors and returns
 * End(). A failed match, a failed check or any exception logs a warning and returns null. The
 * overrides shown read the Header, Zone1 and Zone2 values that Parse assigns, so the pieces must
 * be set before the extractor calls.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using AG;

namespace AAMVA.License.Parsers
{
    /// <summary>
    /// LicenseProvider names the provider class that LicenseManager.Validate consults for this
    /// type. This parser handles input whose final line is the ANSI data line, with a header before
    /// it that must be blank.
    /// </summary>
    [LicenseProvider(typeof(TALNOZO.jBN))]
    [AG.DriverLicenseMagneticStripeParser(
        "AAMVA DL/ID 2000",
        Priority = 3,
        Guid = "{A135477F-75A7-48DC-A9F1-82843CF97FC6}")]
    sealed class Aamva2000HeaderParser : LicenseParser, Parser
    {
        static Aamva2000HeaderParser()
        {
            // LicenseManager.Validate throws LicenseException when no license is granted. Because
            // the call sits in a static constructor, that failure reaches callers as a
            // TypeInitializationException on first use of the class, and the type stays unusable
            // after that.
            LicenseManager.Validate(typeof(Aamva2000HeaderParser));
        }

        public ParserResult Parse(string text, string options)
        {
            // Start runs outside the try block, so an exception from it reaches the caller instead
            // of being turned into a null result.
            Start();

            try
            {
                // Every backslash is removed before matching, so no zone or extracted value
                // assigned below can contain one.
                text = text.Replace(@"\", "");
                // Group 1 takes everything before the newline that introduces the last line, and
                // it may not contain "@" followed by a newline. Group 2 must be "ANSI", one to six
                // whitespace characters and eight digits starting with 6, running to the end of
                // the text. Example: "  \nANSI 63601401DL" gives Header "  " and Zone2 "ANSI
                // 63601401DL".
                var m = Regex.Match(text, @"^((?:(?!@\n)[\s\S])*)\n(ANSI\s{1,6}6[0-9]{5}\d{2}.*)$", RegexOptions.Compiled);
                if (!m.Success)
                {
                    ParserSettings.LogWarning($"{GetType().FullName}.Parse - ANSI Subfile Type or end of file not found");
                    return null;
                }

                // This class fills Header and Zone2 only and leaves Zone1 as Start left it.
                Header = m.Groups[1].Value;
                Zone2 = m.Groups[2].Value;

                // IsValid here inspects only the first element, so the null middle slot is never
                // read.
                if (!IsValid(new[] { Header, null, Zone2 }))
                {
                    ParserSettings.LogWarning($"{GetType().FullName}.Parse() is valid failed");
                    return null;
                }

                // The extractors run strictly after Header and Zone2 are assigned, because the
                // overrides below read those properties directly.
                GetDocument();
                GetFirstName();
                GetMiddleName();
                GetLastName();
                GetJurisdictionVehicleClass();
                GetJurisdictionVehicleClassDescription();
                GetAddressPostalCode();
                GetSex();
                GetEyeColor();
                GetHeight();
                GetAddressStreet1();
                GetAddressStreet2();
                GetAddressCity();
                GetAddressState();
                return End();
            }
            catch (Exception ex)
            {
                // All parse errors are absorbed here. The exception is logged and its stack trace
                // written at the current Debug indent level, so a caller only ever sees null for a
                // failed parse.
                ParserSettings.LogWarning($"Assert exceptions({GetType().FullName}.Parse error): {ex}");
                WriteExceptionStackTrace(Debug.IndentLevel, ex);
                return null;
            }
        }

        /// <summary>
        /// Accepts the header only when it holds nothing but spaces or tabs. The first test allows
        /// any whitespace, and the second then rejects line breaks.
        /// </summary>
        protected override bool IsValid(string[] parts)
        {
            if (parts.Length < 1)
            {
                ParserSettings.LogWarning($"{GetType().FullName}.IsValid() fails, incorrect items [{parts.Length}]");
                return false;
            }
            // ^\s*$ succeeds for an empty or all-whitespace header, so any visible character fails
            // validation.
            if (!Regex.Match(parts[0], @"^\s*$").Success)
            {
                ParserSettings.LogWarning($"{GetType().FullName}.IsValid]: Header text '{parts[0].Substring(0, 2)}' Contains Embedded CR | LF | CRLF Control Codes");
                return false;
            }
            // Example: a header of "  " passes, while "\n" passes the whitespace test above but is
            // rejected here.
            if (Regex.Match(parts[0], @"[\u000D\u000A|\u000A\u000D]+").Success)
            {
                ParserSettings.LogWarning($"{GetType().FullName}.IsValid]: Header Contains Embedded CR | LF | CRLF Control Codes");
                return false;
            }

            return true;
        }

        protected override void GetDocument()
        {
            // The lookahead loop skips text up to the first "ANSI" followed by spacing and a 6.
            // Group 1 then captures "ANSI", the spacing and six digits, and stops before the next
            // two digits. Example: "ANSI 63601401" captures "ANSI 636014".
            var matchDateTime = Regex.Match(Zone2, @"^(?:(?!ANSI\s{1,6}6)[\s\S])*(ANSI\s{1,6}6[0-9]{5})\d{2}");
            if (matchDateTime.Success)
            {
                var s = matchDateTime.Groups[1].Value;
                // The twelve-character Document slice starts DamageStartIndex + 41 characters into
                // that capture, and the length test must pass before Substring is tried.
                var offsetD01 = DamageStartIndex + 41;
                if (s.Length > offsetD01)
                {
                    var document = s.Substring(offsetD01, 12);
                    if (!string.IsNullOrEmpty(document))
                    {
                        Data.Add(Fields.Document, document);
                        return;
                    }
                }
            }
            // Every path that fails to add a value ends here, so a failed lookup reports
            // FieldMissing once.
            FieldMissing(Fields.Document);
        }

        protected override void GetAddressPostalCode()
        {
            // The lazy capture stops at the first CR or LF run after "DCG", so the element must be
            // followed by a line break to match at all.
            var matchZip = Regex.Match(Zone2, @"DCG(?<dcg>.+?)[\n\r]+");
            if (matchZip.Success)
            {
                var dcg = matchZip.Groups["dcg"].Value.Trim();
                if (!string.IsNullOrEmpty(dcg))
                {
                    // A nine-digit value gets a hyphen after its fifth character, for example
                    // "085401234" becomes "08540-1234". Other lengths, such as "08540", are stored
                    // unchanged.
                    if (dcg.Length == 9)
                    {
                        dcg = dcg.Insert(5, "-");
                    }
                    Data.Add(Fields.AddressPostalCode, dcg);
                    return;
                }
            }
            FieldMissing(Fields.AddressPostalCode);
        }

        protected override void GetMiddleName()
        {
            // This uses the same ANSI-prefix capture as GetDocument and takes the single character
            // at index 16. A blank character there counts as missing.
            var matchDateTime = Regex.Match(Zone2, @"^(?:(?!ANSI\s{1,6}6)[\s\S])*(ANSI\s{1,6}6[0-9]{5})\d{2}");
            if (matchDateTime.Success)
            {
                var s = matchDateTime.Groups[1].Value;
                if (s.Length > 16)
                {
                    var middleName = s.Substring(16, 1).Trim();
                    if (!string.IsNullOrEmpty(middleName))
                    {
                        Data.Add(Fields.MiddleName, middleName);
                        return;
                    }
                }
            }
            FieldMissing(Fields.MiddleName);
        }

        protected override void GetJurisdictionVehicleClass()
        {
            // The header must hold whitespace, '^' and the class, then an optional "^restriction"
            // and "^endorsement", then whitespace and '&'. Example: " ^D^R &" yields class "D" and
            // restriction "R".
            var matchClass = Regex.Match(Header, @"\s+\^(?<dlClass>.*?)(?:\^(?<dlRestriction>.*?))?(?:\^(?<dlEndorsement>.*?))?\s+&");
            if (matchClass.Success)
            {
                // There are no unnamed groups in the pattern, so numbered group 1 is the named
                // dlClass group.
                var dlClass = matchClass.Groups[1].Value.Trim();
                if (!string.IsNullOrEmpty(dlClass))
                {
                    Data.Add(Fields.JurisdictionVehicleClass, dlClass);
                    return;
                }
            }
            FieldMissing(Fields.JurisdictionVehicleClass);
        }
    }

    /// <summary>
    /// This parser splits the text into lines, rebuilds Zone1 from the second line with an "ANS "
    /// prefix, and runs the full extractor list, including the date extractors.
    /// </summary>
    [LicenseProvider(typeof(TALNOZO.jBN))]
    [AG.DriverLicenseMagneticStripeParser(
        "AAMVA DL/ID 2000 AR",
        Priority = 2,
        Guid = "{A502641B-34A5-46BF-BC71-B55E81450069}"
    )]
    sealed class Aamva2000ArParser : LicenseParser, Parser
    {
        static Aamva2000ArParser()
        {
            LicenseManager.Validate(typeof(Aamva2000ArParser));
        }

        public ParserResult Parse(string text, string options)
        {
            Start();

            try
            {
                // Splits on runs of CR and LF and drops lines of one character or less. It also
                // drops lines that are empty once every '@' and '\' is removed and the rest
                // trimmed. The surviving lines have spaces and double quotes trimmed from both
                // ends.
                var parts = Regex.Split(text, @"[\n\r]+")
                    .Where(x => x.Length > 1)
                    .Where(x => !string.IsNullOrEmpty(x.Replace(@"@", "").Replace(@"\", "").Trim()))
                    .Select(x => x.Trim(' ', '"'))
                    .ToArray();

                if (!IsValid(parts))
                {
                    ParserSettings.LogWarning($"{GetType().FullName}.Parse() is valid failed");
                    return null;
                }

                Header = parts[0];
                // The first two characters of the second line are replaced by "ANS ". Example:
                // ";A636014123" becomes "ANS 636014123".
                Zone1 = $"ANS {parts[1].Substring(2)}";
                Zone2 = parts[2];

                GetDocument();
                GetFirstName();
                GetMiddleName();
                GetLastName();
                GetDateOfBirth();
                GetJurisdictionVehicleClass();
                GetJurisdictionVehicleClassDescription();
                GetAddressPostalCode();
                GetIssueDate();
                GetExpireDate();
                GetSex();
                GetEyeColor();
                GetHeight();
                GetAddressStreet1();
                GetAddressStreet2();
                GetAddressCity();
                GetAddressState();
                return End();
            }
            catch (Exception ex)
            {
                ParserSettings.LogWarning($"Assert exceptions({GetType().FullName}.Parse error): {ex}");
                WriteExceptionStackTrace(Debug.IndentLevel, ex);
                return null;
            }
        }

        /// <summary>
        /// The checks run in a fixed order: at least two lines, ';' first on line two, '6' at its
        /// index 2, then "636" at index 2. Only after those does it require a third line and a
        /// blank, break-free header.
        /// </summary>
        protected override bool IsValid(string[] parts)
        {
            if (parts.Length < 2)
            {
                ParserSettings.LogWarning($"{GetType().FullName}.IsValid() fails, incorrect items [{parts.Length}]");
                return false;
            }
            if (parts[1][0] != ';')
            {
                ParserSettings.LogWarning($"status[{GetType().FullName}.IsValid]: Contain Incorrect Item 2 First Char '{parts[1][0]}'");
                return false;
            }
            // This single-character check gives its own warning before the three-character IIN
            // comparison that follows.
            if (parts[1][2] != '6')
            {
                ParserSettings.LogWarning($"status[{GetType().FullName}.IsValid]: Contain Incorrect Item 2 Version '{parts[1][2]}'");
                return false;
            }
            if (parts[1].Substring(2, 3) != "636")
            {
                ParserSettings.LogWarning($"{GetType().FullName}.IsValid]: Contain Incorrect Item 2 IIN '{parts[1].Substring(2, 3)}'End embedded Type of End of Content (EOC) ANSI Element Code");
                return false;
            }
            // The line-count test for Zone2 comes after the line-two checks, so a two-line input
            // is still checked character by character first.
            if (parts.Length < 3)
            {
                ParserSettings.LogWarning($"status[{GetType().FullName}.IsValid]: Incorrect items count in item3, text.Split(item[{parts.Length}])");
                return false;
            }
            if (!Regex.Match(parts[0], @"^\s*$").Success)
            {
                ParserSettings.LogWarning($"{GetType().FullName}.IsValid]: Header has non-whitespace characters before the header '@\\ESC\\r'");
                return false;
            }
            if (Regex.Match(parts[0], @"[\u000D\u000A|\u000A\u000D]+").Success)
            {
                ParserSettings.LogWarning($"{GetType().FullName}.IsValid]: Header Contains Embedded CR | LF | CRLF Control Codes");
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// This uses the same last-line regex as Aamva2000HeaderParser but keeps backslashes and stores
    /// the ANSI line in Zone1.
    /// </summary>
    [LicenseProvider(typeof(TALNOZO.jBN))]
    [AG.DriverLicenseMagneticStripeParser(
        "AAMVA DL/ID 2000",
        Priority = 2,
        Guid = "{225176B4-75D0-4bcf-A374-3B49F02C94D8}")]
    sealed class Aamva2000TrackParser : LicenseParser, Parser
    {
        static Aamva2000TrackParser()
        {
            LicenseManager.Validate(typeof(Aamva2000TrackParser));
        }

        public ParserResult Parse(string text, string options)
        {
            Start();

            try
            {
                var m = Regex.Match(text, @"^((?:(?!@\n)[\s\S])*)\n(ANSI\s{1,6}6[0-9]{5}\d{2}.*)$", RegexOptions.Compiled);
                if (!m.Success)
                {
                    ParserSettings.LogWarning($"{GetType().FullName}.Parse - ANSI Subfile Type or end of file not found");
                    return null;
                }

                Header = m.Groups[1].Value;
                // Zone2 is not assigned in this class, so only Header and Zone1 come from this
                // input.
                Zone1 = m.Groups[2].Value;

                if (!IsValid(new[] { Header, Zone1 }))
                {
                    ParserSettings.LogWarning($"{GetType().FullName}.Parse() is valid failed");
                    return null;
                }

                // The extractor list is shorter than in the three-zone parsers and has no middle
                // name, address, sex, eye color or height calls.
                GetDocument();
                GetFirstName();
                GetLastName();
                GetDateOfBirth();
                GetJurisdictionVehicleClass();
                GetJurisdictionVehicleClassDescription();
                GetIssueDate();
                GetExpireDate();
                return End();
            }
            catch (Exception ex)
            {
                ParserSettings.LogWarning($"Assert exceptions({GetType().FullName}.Parse error): {ex}");
                WriteExceptionStackTrace(Debug.IndentLevel, ex);
                return null;
            }
        }

        /// <summary>
        /// Validation needs at least two pieces. The second must start with ';' and have "636" at
        /// indexes 1 to 3, and the first must be blank and free of line breaks.
        /// </summary>
        protected override bool IsValid(string[] parts)
        {
            if (parts.Length > 1)
            {
                if (parts[1][0] != ';')
                {
                    ParserSettings.LogWarning($"status[{GetType().FullName}.IsValid]: Contain Incorrect Item 2 First Char '{parts[1][0]}'");
                    return false;
                }
                if (parts[1][1] != '6')
                {
                    ParserSettings.LogWarning($"status[{GetType().FullName}.IsValid]: Contain Incorrect Item 2 Version '{parts[1][1]}'");
                    return false;
                }
                if (parts[1].Substring(1, 3) != "636")
                {
                    ParserSettings.LogWarning($"{GetType().FullName}.IsValid]: IIN '{parts[1].Substring(1, 3)}'End embedded Type of End of Content (EOC) ANSI Element Code");
                    return false;
                }
                if (!Regex.Match(parts[0], @"^\s*$").Success)
                {
                    ParserSettings.LogWarning($"{GetType().FullName}.IsValid]: Header has non-whitespace characters before the header '@\\ESC\\r'");
                    return false;
                }
                if (Regex.Match(parts[0], @"[\u000D\u000A|\u000A\u000D]+").Success)
                {
                    ParserSettings.LogWarning($"{GetType().FullName}.IsValid]: Header Contains Embedded CR | LF | CRLF Control Codes");
                    return false;
                }

                return true;
            }

            ParserSettings.LogWarning($"{GetType().FullName}.IsValid() fails, incorrect items [{parts.Length}]");
            return false;
        }
    }

    /// <summary>
    /// This parser splits the text into lines and takes the first two surviving lines as Header and
    /// Zone1.
    /// </summary>
    [LicenseProvider(typeof(TALNOZO.jBN))]
    [AG.DriverLicenseMagneticStripeParser(
        "AAMVA DL/ID 2000",
        Priority = 2,
        Guid = "{4017DE15-34C9-4e00-9D0B-EF8AE629B4D6}"
    )]
    sealed class Aamva2000TwoLineParser : LicenseParser, Parser
    {
        static Aamva2000TwoLineParser()
        {
            LicenseManager.Validate(typeof(Aamva2000TwoLineParser));
        }

        public ParserResult Parse(string text, string options)
        {
            Start();

            try
            {
                // Unlike the other line-based parsers, this filter does not trim. A
                // whitespace-only line such as "  " therefore survives, can become Header and can
                // pass the blank-header check. Example: "@\n  \n;636014..." yields Header "  " and
                // Zone1 ";636014...".
                var parts = Regex.Split(text, @"[\n\r]+")
                    .Where(x => x.Length > 1)
                    .Where(x => !string.IsNullOrEmpty(x.Replace(@"@", "").Replace(@"\", "")))
                    .ToArray();

                // The length test short-circuits before IsValid, so fewer than two lines is
                // rejected without indexing parts[1].
                if (parts.Length < 2 || !IsValid(parts))
                {
                    ParserSettings.LogWarning($"{GetType().FullName}.Parse() is valid failed {parts.Length}");
                    return null;
                }

                Header = parts[0];
                Zone1 = parts[1];

                GetDocument();
                GetFirstName();
                GetLastName();
                GetDateOfBirth();
                GetJurisdictionVehicleClass();
                GetJurisdictionVehicleClassDescription();
                GetIssueDate();
                GetExpireDate();
                return End();
            }
            catch (Exception ex)
            {
                ParserSettings.LogWarning($"Assert exceptions({GetType().FullName}.Parse error): {ex}");
                WriteExceptionStackTrace(Debug.IndentLevel, ex);
                return null;
            }
        }

        /// <summary>
        /// Example: Zone1 ";6360141234" passes, because index 0 is ';', index 1 is '6' and
        /// Substring(1, 3) is "636".
        /// </summary>
        protected override bool IsValid(string[] parts)
        {
            if (parts.Length > 1)
            {
                if (parts[1][0] != ';')
                {
                    ParserSettings.LogWarning($"status[{GetType().FullName}.IsValid]: Contain Incorrect Item 2 First Char '{parts[1][0]}'");
                    return false;
                }
                if (parts[1][1] != '6')
                {
                    ParserSettings.LogWarning($"status[{GetType().FullName}.IsValid]: Contain Incorrect Item 2 Version '{parts[1][1]}'");
                    return false;
                }
                if (parts[1].Substring(1, 3) != "636")
                {
                    ParserSettings.LogWarning($"{GetType().FullName}.IsValid]: IIN '{parts[1].Substring(1, 3)}'End embedded Type of End of Content (EOC) ANSI Element Code");
                    return false;
                }
                if (!Regex.Match(parts[0], @"^\s*$").Success)
                {
                    ParserSettings.LogWarning($"{GetType().FullName}.IsValid]: Header has non-whitespace characters before the header '@\\ESC\\r'");
                    return false;
                }
                if (Regex.Match(parts[0], @"[\u000D\u000A|\u000A\u000D]+").Success)
                {
                    ParserSettings.LogWarning($"{GetType().FullName}.IsValid]: Header Contains Embedded CR | LF | CRLF Control Codes");
                    return false;
                }

                return true;
            }

            ParserSettings.LogWarning($"{GetType().FullName}.IsValid() fails, incorrect items [{parts.Length}]");
            return false;
        }
    }

    /// <summary>
    /// This parser matches the whole text with one regex that splits it at the ANSI marker. It
    /// overrides the document, date-of-birth, expiry and postal-code extractors.
    /// </summary>
    [LicenseProvider(typeof(TALNOZO.jBN))]
    [AG.DriverLicenseMagneticStripeParser(
        "AAMVA DL/ID 2000",
        Priority = 2,
        Guid = "{ECD9C723-B41D-4CB7-B09F-F46B9DCC2C5B}"
    )]
    sealed class Aamva2000AnsiParser : LicenseParser, Parser
    {
        static Aamva2000AnsiParser()
        {
            LicenseManager.Validate(typeof(Aamva2000AnsiParser));
        }

        public ParserResult Parse(string text, string options)
        {
            Start();

            try
            {
                // After optional leading whitespace, group 1 starts at '@' and greedily takes any
                // characters. It backtracks only far enough for group 2 to start at the last
                // "ANSI", spacing, 6 and at least six more digits. Example: "@\nANSI
                // 6360140102DL..." gives Header "@\n" and Zone1 "ANSI 6360140102DL...".
                var m = Regex.Match(text, @"^\s*(@[\w|\W]*)(ANSI\s{1,6}6[0-9]{5}(?:\d+)[\s\S]*)$", RegexOptions.Compiled);
                if (m.Success)
                {
                    Header = m.Groups[1].Value;
                    Zone1 = m.Groups[2].Value;
                    Zone2 = m.Groups[3].Value;
                }
                else
                {
                    ParserSettings.LogWarning($"{GetType().FullName}.Parse - ANSI Subfile Type or end of file not found");
                    return null;
                }

                if (!IsValid(new[] {Header, Zone1, Zone2}))
                {
                    ParserSettings.LogWarning($"{GetType().FullName}.Parse() is valid failed");
                    return null;
                }

                GetDocument();
                GetFirstName();
                GetMiddleName();
                GetLastName();
                GetDateOfBirth();
                GetJurisdictionVehicleClass();
                GetJurisdictionVehicleClassDescription();
                GetAddressPostalCode();
                GetIssueDate();
                GetExpireDate();
                GetSex();
                GetEyeColor();
                GetHeight();
                GetAddressStreet1();
                GetAddressStreet2();
                GetAddressCity();
                GetAddressState();
                return End();
            }
            catch (Exception ex)
            {
                ParserSettings.LogWarning($"Assert exceptions({GetType().FullName}.Parse error): {ex}");
                WriteExceptionStackTrace(Debug.IndentLevel, ex);
                return null;
            }
        }

        /// <summary>
        /// This header begins with '@', so there is no blank-header test here, only the line-break
        /// test.
        /// </summary>
        protected override bool IsValid(string[] parts)
        {
            if (parts.Length > 1)
            {
                if (parts[1][0] != ';')
                {
                    ParserSettings.LogWarning($"status[{GetType().FullName}.IsValid]: Contain Incorrect Item 2 First Char '{parts[1][0]}'");
                    return false;
                }
                if (parts[1][1] != '6')
                {
                    ParserSettings.LogWarning($"status[{GetType().FullName}.IsValid]: Contain Incorrect Item 2 Version '{parts[1][1]}'");
                    return false;
                }
                if (parts[1].Substring(1, 3) != "636")
                {
                    ParserSettings.LogWarning($"{GetType().FullName}.IsValid]: IIN '{parts[1].Substring(1, 3)}'End embedded Type of End of Content (EOC) ANSI Element Code");
                    return false;
                }
                if (Regex.Match(parts[0], @"[\u000D\u000A|\u000A\u000D]+").Success)
                {
                    ParserSettings.LogWarning($"{GetType().FullName}.IsValid]: Header Contains Embedded CR | LF | CRLF Control Codes");
                    return false;
                }

                return true;
            }

            ParserSettings.LogWarning($"{GetType().FullName}.IsValid() fails, incorrect items [{parts.Length}]");
            return false;
        }

        protected override void GetAddressPostalCode()
        {
            // This is the same ZIP handling as Aamva2000HeaderParser, but it reads the "DCK"
            // element from Zone2.
            var matchZip = Regex.Match(Zone2, @"DCK(?<dcg>.+?)[\n\r]+");
            if (matchZip.Success)
            {
                var dcg = matchZip.Groups["dcg"].Value.Trim();
                if (!string.IsNullOrEmpty(dcg))
                {
                    if (dcg.Length == 9)
                    {
                        dcg = dcg.Insert(5, "-");
                    }
                    Data.Add(Fields.AddressPostalCode, dcg);
                    return;
                }
            }
            FieldMissing(Fields.AddressPostalCode);
        }

        protected override void GetDocument()
        {
            // Group 1 greedily takes every non-break character after "DAC", so the stored value is
            // the rest of that line, trimmed. Example: "DACD1234567\n" stores "D1234567".
            var matchDateTime = Regex.Match(Zone1, @"DAC([^\n\r]*)([^\n\r]*)[\n\r]+");
            if (matchDateTime.Success)
            {
                var s = (matchDateTime.Groups[1].Value + matchDateTime.Groups[2].Value).Trim();
                if (!string.IsNullOrEmpty(s))
                {
                    Data.Add(Fields.Document, s);
                    return;
                }
            }
            FieldMissing(Fields.Document);
        }

        protected override void GetDateOfBirth()
        {
            // An optional '8' after "DBB" is captured, then month, day and year (group 4).
            var matchDateTime = Regex.Match(Zone1, @"(?:DBB([8]?)(?<dd>\d{2})(?<mm>\d{2})(?<mm1>\d{4}))");
            if (matchDateTime.Success)
            {
                var month = matchDateTime.Groups["dd"].Value;
                var day = matchDateTime.Groups["mm"].Value;
                var year = matchDateTime.Groups["mm1"].Value;
                var format = matchDateTime.Groups[4].Value;
                // Example: "DBB01151980" yields "01", "15" and "1980", so s is "01151980" and the
                // stored date is "01151980". A leading '8' after DBB is captured separately and
                // changes nothing here.
                var s = month + day + format;

                if (int.Parse(day) > 12 && int.Parse(year) <= 12)
                {
                    s = month + year + format;
                }

                DateTime date;
                // The date is stored only if the string parses as MMddyyyy, and it is written back
                // in that format.
                if (DateTimeExtension.TryParseExact(s, "MMddyyyy", null, DateTimeStyles.None, out date))
                {
                    Data.Add(Fields.DateOfBirth, date.ToString("MMddyyyy"));
                    return;
                }
            }
            FieldMissing(Fields.DateOfBirth);
        }

        protected override void GetExpireDate()
        {
            // This needs "DBD", an optional '8', a digit run and then a line break. The digit run
            // is read as the month value checked below.
            var matchDateTime = Regex.Match(Zone1, @"(?:DBD([8]?)(\d+))([\n\r]+)");
            if (matchDateTime.Success)
            {
                var year = matchDateTime.Groups[1].Value;
                var month = matchDateTime.Groups[2].Value;
                var birthMonth = matchDateTime.Groups[3].Value;
                var birthDay = matchDateTime.Groups[4].Value;
                var monthValue = int.Parse(month);
                // Months 77, 88 and 99 pass this range test as special codes for the switch. Other
                // values above 12, or zero values, leave without adding a field.
                if (int.Parse(month) == 0 || int.Parse(year) == 0 || monthValue > 12 && monthValue != 77 && monthValue != 88 && monthValue != 99)
                {
                    return;
                }
                DateTime date;

                if (int.TryParse(year, out int intYear))
                {
                    var cal = new GregorianCalendar();
                    // GregorianCalendar.TwoDigitYearMax throws outside 99 up to the calendar's
                    // maximum year, so the setting is applied only within 99 to 9999. Otherwise
                    // the calendar's default stays.
                    if (ParserSettings.GetTwoDigitYearMax() >= 99 && ParserSettings.GetTwoDigitYearMax() <= 9999)
                    {
                        cal.TwoDigitYearMax = ParserSettings.GetTwoDigitYearMax();
                    }

                    // With TwoDigitYearMax 2049, ToFourDigitYear(25) gives 2025 and
                    // ToFourDigitYear(50) gives 1950. A value that already has four digits comes
                    // back unchanged.
                    year = cal.ToFourDigitYear(intYear).ToString();
                }
                else
                {
                    year = (DateTime.Now.Year / 100).ToString(CultureInfo.InvariantCulture) + year;
                }

                switch (month)
                {
                    // Month code "77" records no real expiry and stores DateTime.MaxValue, which
                    // formats as "12319999".
                    case string s when s == "77":
                        {
                            Data.Add(Fields.ExpireDate, DateTime.MaxValue.ToString("MMddyyyy"));
                            return;
                        }
                    // Code 88 builds a yyyyMMdd string from the year, birthMonth and the digit 1,
                    // then moves the parsed date one month later.
                    case string s when s == "88":
                        {
                            if (DateTimeExtension.TryParseExact(year + birthMonth + 1.ToString(), "yyyyMMdd", null, DateTimeStyles.None, out date))
                            {
                                date = date.AddMonths(1);
                                Data.Add(Fields.ExpireDate, date.ToString("MMddyyyy"));
                                return;
                            }

                            break;
                        }
                    // Code 99 builds the date from the year, birthMonth and birthDay after passing
                    // them through DateTimeExtension.ValidateDaysInMonth.
                    case string s when s == "99":
                        {
                            birthDay = DateTimeExtension.ValidateDaysInMonth(year, birthMonth, birthDay);
                            if (DateTimeExtension.TryParseExact(year + birthMonth + birthDay, "yyyyMMdd", null, DateTimeStyles.None, out date))
                            {
                                Data.Add(Fields.ExpireDate, date.ToString("MMddyyyy"));
                                return;
                            }

                            break;
                        }
                    // An ordinary month builds the date from the year, the matched month and
                    // birthDay, adjusted in the same way.
                    default:
                        {
                            birthDay = DateTimeExtension.ValidateDaysInMonth(year, month, birthDay);
                            if (DateTimeExtension.TryParseExact(year + month + birthDay, "yyyyMMdd", null, DateTimeStyles.None, out date))
                            {
                                Data.Add(Fields.ExpireDate, date.ToString("MMddyyyy"));
                                return;
                            }

                            break;
                        }
                }
            }

            // Any case whose date does not parse breaks out of the switch to this missing-field
            // report.
            FieldMissing(Fields.ExpireDate);
        }
    }

    /// <summary>
    /// This parser has the same line splitting as Aamva2000ArParser but keeps the second line
    /// unchanged as Zone1. It relies on the base IsValid.
    /// </summary>
    [LicenseProvider(typeof(TALNOZO.jBN))]
    [AG.DriverLicenseMagneticStripeParser(
        "AAMVA DL/ID 2000",
        Priority = 1,
        Guid = "{9065C406-443A-4de5-A341-42DC0C1AFC21}"
    )]
    sealed class Aamva2000ThreeLineParser : LicenseParser, Parser
    {
        static Aamva2000ThreeLineParser()
        {
            LicenseManager.Validate(typeof(Aamva2000ThreeLineParser));
        }

        public ParserResult Parse(string text, string options)
        {
            Start();

            try
            {
                var parts = Regex.Split(text, @"[\n\r]+")
                    .Where(x => x.Length > 1)
                    .Where(x => !string.IsNullOrEmpty(x.Replace(@"@", "").Replace(@"\", "").Trim()))
                    .Select(x => x.Trim(' ', '"'))
                    .ToArray();

                // No IsValid override exists in this class, so the base validation decides.
                if (!IsValid(parts))
                {
                    ParserSettings.LogWarning($"{GetType().FullName}.Parse() is valid failed");
                    return null;
                }

                Header = parts[0];
                Zone1 = parts[1];
                // With fewer than three surviving lines, indexing parts[2] throws, and the catch
                // below returns null unless IsValid already rejected the input.
                Zone2 = parts[2];

                GetDocument();
                GetFirstName();
                GetMiddleName();
                GetLastName();
                GetDateOfBirth();
                GetJurisdictionVehicleClass();
                GetJurisdictionVehicleClassDescription();
                GetAddressPostalCode();
                GetIssueDate();
                GetExpireDate();
                GetSex();
                GetEyeColor();
                GetHeight();
                GetAddressStreet1();
                GetAddressStreet2();
                GetAddressCity();
                GetAddressState();
                return End();
            }
            catch (Exception ex)
            {
                ParserSettings.LogWarning($"Assert exceptions({GetType().FullName}.Parse error): {ex}");
                WriteExceptionStackTrace(Debug.IndentLevel, ex);
                return null;
            }
        }
    }
}
