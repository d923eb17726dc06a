/*
 * Picks the best document parser for a raw ID-card barcode string and returns its result. The
 * static constructor finds parser classes in this assembly by their registration attribute, sorts
 * them by priority and enables every parser type. Parse normalizes and upper-cases the input, runs
 * each parser whose type bits overlap the active mask in parallel, and scores each non-null result
 * by parsed field count plus country and jurisdiction agreement with the parser's registration. It
 * then stamps the winner with parser identity, specification, AAMVA version and validation output.
 * The settings are static, so every caller in the process shares them, and RunTests runs chosen
 * parsers directly with no scoring.
 */
#pragma warning disable 1591
using System;using System.Collections.Generic;using System.Globalization;using System.IO;
using System.Linq;using System.Reflection;using System.Text;using System.Text.RegularExpressions;
using System.Threading.Tasks;using System.Windows.Forms;using System.Xml;

namespace IdParser
{
    using AG;
    using AG.Functional;
    using NPI;
    using DocumentParsing;
    using ValidationOrchestration;

    [System.ComponentModel.LicenseProvider(typeof(TALNOZO.jBN))]
    [System.ComponentModel.Description("idparser-full-dotnet")]
    class IdCardParser
    {
        /// <summary>
        /// Filled once in the static constructor, sorted by ascending priority value, and then only
        /// read by Parse and RunTests.
        /// </summary>
        private static readonly List<ParserInfo> parsers;
        private static ParserType activeParserType;
        private static bool debugEnabled;
        internal static Logger Logger;
        /// <summary>
        /// This class only stores and returns this value.
        /// </summary>
        private static int twoDigitYearMax;
        private static bool strictMode;
        /// <summary>
        /// Guards the one-time state registry load in Parse so that concurrent first calls load it
        /// once.
        /// </summary>
        private static object syncRoot;

        static IdCardParser()
        {
            // Runs before any field is set; if validation throws, type initialization fails and
            // every later use of the class fails with it.
            System.ComponentModel.LicenseManager.Validate(typeof(IdCardParser));
            IdCardParser.debugEnabled = false;
            IdCardParser.twoDigitYearMax = 0;
            IdCardParser.strictMode = false;
            IdCardParser.syncRoot = new object();
            IdCardParser.parsers = new List<ParserInfo>(IdCardParser.LoadParserInfos());
            // Sorting uses ParserInfo.CompareTo, so parsers with lower priority values come first;
            // RunTests walks this order, while Parse reorders by weight.
            IdCardParser.parsers.Sort();
            IdCardParser.SetActiveParserType(ParserType.All);
        }

        public static ParserType GetActiveParserType()
        {
            return activeParserType;
        }

        /// <summary>
        /// A parser is eligible in Parse when its type shares at least one bit with this mask; for
        /// example, a mask of 3 admits types 1, 2 and 3 but not 4.
        /// </summary>
        public static void SetActiveParserType(ParserType total)
        {
            activeParserType = total;
        }


        public static Version Version { get { return (typeof(IdCardParser).Assembly.GetName().Version); } }

        [System.ComponentModel.LicenseProvider(typeof(TALNOZO.jBN))]
        internal class ParserInfo : IComparable<ParserInfo>
        {
            private string countryCode;
            private string className;
            private Guid parserGuid;
            private string jurisdictionCode;
            private ParserType parserType;
            private string version;
            private int priorityValue;
            /// <summary>
            /// Set to Gray by the constructor; Parse carries it into the winning projection, but
            /// nothing here reads it afterwards.
            /// </summary>
            internal ConsoleColor DisplayColor;
            internal string CountryCode
            {
                set
                {
                    countryCode = value;
                }
                get
                {
                    return countryCode;
                }
            }
            internal String GetClassName() { return (className); } internal void SetClassName(String value) { className = value; } internal Guid GetParserGuid() { return (parserGuid); } internal void SetParserGuid(Guid value) { parserGuid = value; }
            internal String JurisdictionCode
            { set { jurisdictionCode = value; } get { return jurisdictionCode; } }
            internal ParserType GetParserType() { return parserType; } internal void SetParserType(ParserType value) { parserType = value; }
            internal String GetVersion() { return (version); } internal void SetVersion(String value) { version = value; }
            internal int GetPriorityValue() { return (priorityValue); } internal void SetPriorityValue(int value) { priorityValue = value; }
            public ParserInfo()
            {
                DisplayColor = ConsoleColor.Gray;
            }

            /// <summary>
            /// Gives a negative result when this item's priority value is lower; for 10 against 30
            /// it returns -20, so the 10 sorts first.
            /// </summary>
            public int CompareTo(ParserInfo other)
            {
                return GetPriorityValue() - other.GetPriorityValue();
            }


            static ParserInfo()
            {
                System.ComponentModel.LicenseManager.Validate(typeof(ParserInfo));
            }
        }


        /// <summary>
        /// The query is lazy; it runs once, when the static constructor passes it to the List
        /// constructor.
        /// </summary>
        internal static IEnumerable<ParserInfo> LoadParserInfos()
        {
            // A type gets the first parser registration attribute it carries. Types with none are
            // skipped.
            return Assembly.GetExecutingAssembly().GetTypes()
                .Select(t => new
                {
                    type = t,
                    attribute = Attribute.GetCustomAttributes(t, false).OfType<IParserAttribute>().FirstOrDefault()
                })
                .Where(p => p.attribute != null)
                .Select(p =>
                {
                    var info = new ParserInfo();
                    info.SetPriorityValue(p.attribute.Priority);
                    // Guid(string) throws on a malformed attribute string, and here that would
                    // fail the static constructor.
                    info.SetParserGuid(new Guid(p.attribute.Guid));
                    info.SetVersion(p.attribute.Version);
                    info.SetParserType(p.attribute.ParserType);
                    info.CountryCode = p.attribute.CountryCode;
                    info.JurisdictionCode = p.attribute.JC;
                    // The full name is kept so that Parse and RunTests can create the parser later
                    // with Assembly.CreateInstance, which returns null when the name resolves to
                    // no type.
                    info.SetClassName(p.type.FullName);
                    return info;
                });
        }

        internal static bool IsDebugEnabled() { return IdCardParser.debugEnabled; }
        internal static void SetDebugEnabled(bool value) { IdCardParser.debugEnabled = value; }

        /// <summary>
        /// Does nothing until a Logger exists, and Parse creates one only while debug is enabled.
        /// </summary>
        public static void LogMessage(string m)
        {
            if (Logger != null)
            {
                Logger.AddMessageToLog(m);
            }
        }
        /// <summary>
        /// Returns a new empty list when there is no logger, never null.
        /// </summary>
        public static List<string> GetLog()
        {
            if (Logger != null)
            {
                return Logger.GetLog();
            }
            return new List<string>();
        }

        public static int GetTwoDigitYearMax() { return IdCardParser.twoDigitYearMax; }
        public static void SetTwoDigitYearMax(int value) { IdCardParser.twoDigitYearMax = value; }
        public static bool IsStrictMode() { return IdCardParser.strictMode; }
        public static void SetStrictMode(bool value) { IdCardParser.strictMode = value; }


        public static ParserResult Parse(string input, BarcodeParameters parameters = null)
        {
            // Once created, the logger stays even if debug is later turned off, so LogMessage
            // keeps recording.
            if (IdCardParser.Logger == null && IdCardParser.IsDebugEnabled()) IdCardParser.Logger = new Logger();
            lock (IdCardParser.syncRoot)
            {
                // The count is checked inside the lock, so a second thread that waited sees the
                // loaded registry and skips reloading.
                if (BarcodeRegistry.States.Count == 0)
                    BarcodeRegistry.LoadStates();
            }
            // Empty input returns null only after the registry load above, so even that call can
            // trigger the load.
            if (string.IsNullOrEmpty(input)) return null;
            try
            {
                // Each parser receives this normalized upper-case text together with the untouched
                // original.
                var upperInput = NormalizeInput(input).ToUpper();
                // Each Select wraps the previous anonymous object, so every extra ".t" steps one
                // stage back. Weight example: 12 parsed fields and a result country of "USA"
                // matching the parser's "USA" gives 12+100=112; against a parser registered for
                // "CAN" it gives 12-1000=-988, and a jurisdiction mismatch adds -500. An exception
                // in any parser surfaces as an AggregateException, which the outer catch turns
                // into null for the whole call.
                var best = IdCardParser.parsers
                    .Where(t => (((int)t.GetParserType()) & ((int)(IdCardParser.GetActiveParserType()))) > 0)
                    .ToList()
                    .AsParallel()
                    .Select(t => new { type = t, parser = (IDocumentParser)(Assembly.GetExecutingAssembly().CreateInstance(t.GetClassName())) })
                    .Select(t => new { t, result = t.parser.Parse(upperInput, input) })
                    .Where(t => t.result != null)
                    .Select(t => new { t, countryCode = IDCardHelper.Return<string>(IDCardHelper.EncodedOrInferred<string>(t.result.IdentityCardPresenter.CountryCode), null) })
                    .Select(t => new { t, jurisdictionCode = IDCardHelper.Return<string>(IDCardHelper.EncodedOrInferred<string>(t.t.result.IdentityCardPresenter.JurisdictionCode), null) })
                    .Select(t => new { t, jurisdictionMatch = IdCardParser.GetJurisdictionPenalty(t.jurisdictionCode, t.t.t.t.type) })
                    .Select(t => new { t, countryMatch = IdCardParser.GetCountryPenalty(t.t.t.countryCode, t.t.t.t.t.type) })
                    .Select(t => new { t, weight = IdCardParser.CalculateWeight(t.t.t.t.t.result.ParcedFields.Length, t.t.t.t.countryCode, t.t.t.t.t.t.type, t.t.t.jurisdictionCode, t.t.jurisdictionMatch, t.countryMatch) })
                    .OrderByDescending(t => t.weight)
                    .Select(t => new { weight = t.weight, version = t.t.t.t.t.t.t.type.GetVersion(), guid = t.t.t.t.t.t.t.type.GetParserGuid(), result = t.t.t.t.t.t.result, type = t.t.t.t.t.t.t.type.GetParserType(), country = t.t.t.t.t.t.t.type.CountryCode, jurisdiction = t.t.t.t.t.t.t.type.JurisdictionCode, classname = t.t.t.t.t.t.t.type.GetClassName(), color = t.t.t.t.t.t.t.type.DisplayColor })
                    .ToArray().FirstOrDefault();

                // Null here means that no eligible parser returned a result.
                if (best != null)
                {
                    var parserResult = best.result;
                    // A specification set by the parser is kept; only a missing one is derived
                    // from the winning weight through IDCardHelper.hao.
                    if (parserResult.IdentityCardPresenter.Specification == null)
                        parserResult.IdentityCardPresenter.Specification = IDCardHelper.hao(best.weight);
                    // The GUID comes from the registration, not the parsed data, so it is wrapped
                    // as inferred.
                    parserResult.IdentityCardPresenter.ParserGuid = IDCardHelper.AsInferred<Guid>(best.guid);
                    parserResult.IdentityCardPresenter.ParserType = best.type;
                    parserResult.AamvaVersion = AG.aamva_parser.Helper.TryFindAamvaVersion(upperInput);

                    // The presenter value set above is normally used; the second hao call covers
                    // the case where it is still null.
                    parserResult.Specification = (parserResult.IdentityCardPresenter.Specification != null ?
                        parserResult.IdentityCardPresenter.Specification.Value :
                        IDCardHelper.hao(best.weight).Value);

                    parserResult.ParserId = best.guid;
                    parserResult.ParseVersion = best.version;

                    try
                    {
                        // The country comes from the parser's registration first, then the parsed
                        // country code value, and "USA" as the last fallback.
                        ValidationResult vr = IdentityValidator.ValidateIdentity((IdentityCardPresenter)best.result,
                            best.country ?? parserResult.IdentityCardPresenter.CountryCode.Value ?? "USA", IdCardParser.IsStrictMode(), upperInput, parameters);
                        // A null validation result leaves the validation fields as the parser left
                        // them.
                        if (vr != null)
                        {
                            parserResult.ValidationCode = vr.ValidationCode; 
                            parserResult.ValidationErrors = vr.ValidationErrors;
                            parserResult.ValidationWarnings = vr.ValidationWarnings;
                            parserResult.ValidationBarcodePDF417Errors = vr.ValidationBarcodePDF417Errors;
                        }
                    }
                    catch (Exception validationException)
                    {
                        // A validation failure marks the result invalid and records the exception,
                        // yet the parsed result is still returned.
                        parserResult.ValidationCode = new ValidationCode { IsValid = false, ErrorsCodes = "can't disable validation " + validationException, Errors = new string[] { "Exception: " + validationException.Message },
                            Warnings = new string[] { },  BarcodeParameters = new string[] { } };
                    }
                    // The debug log is written on every exit path: success, no match and
                    // exception.
                    IdCardParser.WriteDebugLog();
                    return parserResult;
                }
                IdCardParser.WriteDebugLog();
                return null;
            }
            catch (Exception) { IdCardParser.WriteDebugLog(); return null; }
        }

        /// <summary>
        /// Rewrites logtest.log in the working directory on each call: it deletes the file, writes
        /// a header with the current time, then appends every log line. Any file error is
        /// swallowed.
        /// </summary>
        private static void WriteDebugLog()
        {

            try
            {
                if (Logger != null && IdCardParser.IsDebugEnabled())
                {
                    if (File.Exists("logtest.log")) File.Delete("logtest.log");
                    File.AppendAllText("logtest.log", $"LogText\n\n{DateTime.Now}");
                    File.AppendAllLines("logtest.log", GetLog());
                }
            }
            catch { }

        }

        /// <summary>
        /// Sum of field count, a +100 country bonus and both penalties; for example, 20 fields, a
        /// matching country and a jurisdiction mismatch give 20+100-500+0=-380.
        /// </summary>
        private static int CalculateWeight(int notBasePoints, string Country, ParserInfo p, string jurisdiction, int JurisduictionMath, int CountryMath, string test = "")
        {
            int res = 0;
            // The bonus needs both codes non-null and equal under ordinal string comparison.
            if (Country != null) if (p.CountryCode != null && (Country) == (p.CountryCode)) res += 100;
            res = notBasePoints + res + JurisduictionMath + CountryMath;
            return res;
        }


        /// <summary>
        /// Returns -1000 only when the result's country is known, the parser declares one, and they
        /// differ; a null on either side costs nothing. The penalty outweighs the +100 bonus and a
        /// typical field count.
        /// </summary>
        private static int GetCountryPenalty(string r, ParserInfo jurisdiction)
        {
            if (r == null) return 0;
            if (jurisdiction.CountryCode != null)
            {
                if ((r) != (jurisdiction.CountryCode))
                {
                    return -1000;
                }
            }
            return 0;
        }


        /// <summary>
        /// Same rule as the country check at half the penalty, so a country mismatch counts more
        /// than a jurisdiction mismatch.
        /// </summary>
        private static int GetJurisdictionPenalty(string r, ParserInfo jurisdiction)
        {
            if (r == null) return 0;
            if (jurisdiction.JurisdictionCode != null)
            {
                if ((r) != (jurisdiction.JurisdictionCode))
                {
                    return -500;
                }
            }
            return 0;
        }

        /// <summary>
        /// Runs the full Parse, then copies the presenter's properties into a new AamvaCard; it
        /// returns null when no parser matched or parsing failed.
        /// </summary>
        public static AamvaCard ParseToAamvaCard(string input)
        {
            ParserResult result = Parse(input, null);
            if (result == null) return null;
            return AG.SmartCopy.CopyProperties<AamvaCard>(result.IdentityCardPresenter);
        }

        public static string NormalizeInput(string input)
        {
            var replacement = "@\n\u001E\r";
            var markers = new string[] { "@\r\r\n\r\r\n", "@\r\n\u001E\r\n", "@\n \n", "@\n\n", "@\n\r" };
            // Removes bracketed tokens of one to four characters from the pattern's class, such as
            // "[AB12]".
            var normalized = Regex.Replace(input, "\\[([aA-zZ0-9]{1,4})\\]", "");
            // Collapses any run of newlines before "DAH" to one; for example, "\n\n\nDAH" becomes
            // "\nDAH".
            normalized = DecodeHexGroups(normalized);
            // Only input with a slash-delimited short token gets those tokens stripped and hex
            // character references decoded.
            if (Regex.IsMatch(normalized, "\\/[aA-zZ0-9]{1,4}\\/"))
            {
                normalized = Regex.Replace(normalized, "\\/[aA-zZ0-9]{1,4}\\/", "");
                // One to three hex digits allow at most 0xFFF, which always fits in a char;
                // "&#x41;" becomes "A".
                MatchEvaluator hexDecoder = match => Convert.ToChar(int.Parse(match.Groups[1].Value, NumberStyles.HexNumber)).ToString(CultureInfo.InvariantCulture);
                normalized = Regex.Replace(normalized, @"&#x([a-fA-F\d]{1,3});?", hexDecoder);
            }
            // Runs before upper-casing, so the lower-case letter classes in InsertFieldBreaks
            // match the raw text.
            normalized = InsertFieldBreaks(normalized);

            // String.Replace matches its arguments literally rather than as patterns; afterwards
            // spaces, CR and LF are trimmed from both ends.
            normalized = normalized.Replace("k6i", string.Empty).Replace("l6m", string.Empty).Replace("k6h", @" ").Replace("(\\\\n)(?!DMG|DC[A-L]\\j6Q|DD[A-B])", "\\\n ").Trim(new[] { ' ', '\r', '\n' });
            // Each header variant is rewritten, in array order, to the one form held in
            // replacement, so parsers only need to recognize that form.
            normalized = markers.Aggregate(normalized, (s, c) => s.Replace(c, replacement));
            // These verbatim strings are a backslash followed by "n", not newlines; for example,
            // "A\nB" typed with a literal backslash becomes "A B".
            return normalized.Replace(@" \n", @" ").Replace(@"\n", @" ");

        }

        /// <summary>
        /// After a line start, three digits, an optional letter from a to l or "di", and one more
        /// character, inserts " \n" when the lookahead sees a field-like run; for example,
        /// "123xab456c" becomes "123x \nab456c".
        /// </summary>
        private static string InsertFieldBreaks(string input)
        {
            return Regex.Replace(input, @"((^|\n)\d{3}([a-l]|di)?.)(?=[a-l]?[a-l]\d{3}[a-l])", "$1 \n");
        }

        private static string DecodeHexGroups(string input)
        {
            return Regex.Replace(input, @"\n+DAH", "\nDAH");
        }

        /// <summary>
        /// Ignores its argument and returns a fixed string.
        /// </summary>
        public static string GetPlaceholder(string input)
        {
            return " local nameAnother ";
        }

        /// <summary>
        /// Runs parsers directly, with no active-type mask and no scoring, and returns one
        /// TestResult per parser tried. Exact mode always adds one entry, even when no class
        /// matches; otherwise it tries every class whose name contains the filter, ignoring case,
        /// in priority order.
        /// </summary>
        public static LinkedList<TestResult> RunTests(string input, string classNameFilter = "", bool exactMatch = true)
        {
            var normalized = NormalizeInput(input).ToUpper();
            var results = new LinkedList<TestResult>();

            if (exactMatch)
            {
                // In exact mode the class name must match exactly. Find returns null when nothing
                // matches, and then no instance is created.
                var match = IdCardParser.parsers.Find(p => p.GetClassName() == classNameFilter);
                results.AddLast(new TestResult());
                results.Last.Value.Messages.AddLast("Number of elements " + match?.GetClassName() + "\n\n");
                results.Last.Value.ClassName = match?.GetClassName();
                var parser = match == null ? null : (IDocumentParser)Assembly.GetExecutingAssembly().CreateInstance(match.GetClassName());

                if (parser != null)
                {
                    // Gets the same normalized and original pair that Parse passes.
                    results.Last.Value.ParseResult = parser.Parse(normalized, input);
                    if (results.Last.Value.ParseResult != null)
                    {
                        IdCardParser.ValidateTestResult(results.Last.Value.ParseResult);

                        results.Last.Value.Messages.AddLast("Parse seems to finish OK");
                    }
                    else
                    {
                        results.Last.Value.Messages.AddLast("no parser found for class of the string");
                    }
                }
                else
                {
                    results.Last.Value.Messages.AddLast("no instance could be created for expected class");
                }
            }
            else
            {
                foreach (var info in IdCardParser.parsers)
                {
                    // An empty filter selects every registered parser.
                    if (string.IsNullOrEmpty(classNameFilter) || info.GetClassName().ToLower().Contains(classNameFilter.ToLower()))
                    {
                        results.AddLast(new TestResult());
                        IDocumentParser parser = (IDocumentParser)Assembly.GetExecutingAssembly()
                            .CreateInstance(info.GetClassName());
                        results.Last.Value.ClassName = info.GetClassName();
                        results.Last.Value.Messages.AddLast("Number of elements " + info.GetClassName() + "\n\n");
                        if (parser != null)
                        {
                            results.Last.Value.ParseResult = parser.Parse(normalized, input);
                            if (results.Last.Value.ParseResult != null)
                            {
                                IdCardParser.ValidateTestResult(results.Last.Value.ParseResult);

                                results.Last.Value.Messages.AddLast("Parse seems to finish OK");
                            }
                            else
                            {
                                results.Last.Value.Messages.AddLast("no parser found for class of the string");
                            }
                        }
                        else
                        {
                            results.Last.Value.Messages.AddLast("no instance could be created for expected class");
                        }
                    }
                }
            }


            return results;

        }

        /// <summary>
        /// Validates only results whose document type is "BarcodeAAMVA" or "BarcodeCanada", in
        /// non-strict mode with empty input text and no parameters; only ValidationCode is copied
        /// back.
        /// </summary>
        private static void ValidateTestResult(ParserResult result)
        {
            try
            {
                // A missing "Specification" entry or any other exception here is ignored, leaving
                // Specification unchanged.
                result.Specification = result.IdentityCardPresenter.ParsedFields["Specification"];

            }
            catch (Exception) { }
            var documentType = result != null ? IDCardHelper.Return<string>(FuncHelper.With<IdentityCardPresenter, IDCardField<string>>(result.IdentityCardPresenter, p => p.DocumentType), null) : null;
            var validation = documentType == "BarcodeAAMVA" || documentType == "BarcodeCanada" ? IdentityValidator.ValidateIdentity((IdentityCardPresenter)result, result.IdentityCardPresenter.CountryCode.ToString(), false, "", null) : null;
            if (validation != null)
            {
                result.ValidationCode = validation.ValidationCode;
            }
        }
    }
}
#pragma warning restore 1591
