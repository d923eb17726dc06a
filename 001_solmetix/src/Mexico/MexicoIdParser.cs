/*
 * Parses a Mexican identity document from a single text string by running a chain of Step
 * delegates, each of which records values into the shared fields dictionary and returns the next
 * step or null. Parse resets fields and then runs three stages in order: the name-and-date match,
 * the document-number match and the issuer tagging. Every step receives the whole input string.
 * The raw name is split by a prioritized list of regex extractors, and the first one that succeeds
 * fills the last, first and middle names. An exception, or three or fewer collected fields, makes
 * Parse return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using AG;
using Mexico;
using Drivers.Identity.VerifiedHealthCardParser.Attributes;

namespace Mexico
{
    [ParserInfo("Mexico", Priority = 1, Guid = "{D8116F01-B3D2-463A-B5E1-85EED5B12502}", CountryCode = "MEX")]
    internal partial class MexicoIdParser : DocumentParsing.IDocumentParser
    {
        /// <summary>
        /// AddNames tries the extractors in this order and keeps only the first that reports
        /// Success, so the labelled form wins over the two unlabelled patterns.
        /// </summary>
        private static readonly List<Func<string, NameResult>> NameExtractors = new List<Func<string, NameResult>>()
        {
            ExtractNameByLabel,
            ExtractNameWithMiddle,
            ExtractFirstAndLastName
        };

        /// <summary>
        /// Accumulator shared by every step of one Parse call; values go in through Dictionary.Add,
        /// so a key written twice throws and Parse turns that into a null result.
        /// </summary>
        protected Dictionary<string, string> fields;

        /// <summary>
        /// A step consumes the input and returns the step to run next, or null to stop the loop in
        /// Parse.
        /// </summary>
        private delegate Step Step(string l);

        public MexicoIdParser()
        {
            fields = new Dictionary<string, string>();
        }

        private static NameResult ExtractNameByLabel(string l)
        {
            // LastName captures every run of word characters, single spaces and hyphens that
            // follows the label.
            var nameRegex = Regex.Match(l, @"(?<Name>NOMBRE|NOMBRE COMPLETO)\s*(?<LastName>((\w+ ?)|-)+)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
            if (!nameRegex.Success)
                return new NameResult() { Success = false };

            // Step 1: get full last name
            String lastName = nameRegex.Groups["LastName"].Value;

            // Step 2: replace all spaces in fullname with | 
            var seperatorChar = lastName.Replace(' ', '|');

            // Step 3: Using the seperator char split value 
            var parts = Regex.Split(l, seperatorChar);
          
            // Step 4 : add the second part if it is not empty
            if (parts.Length > 1)
                lastName += parts[1];

            // Step 5: Build the firstName && MiddleName
            var firstNameArr = Regex.Split(parts[0],@"\|");

            // Because the spaces became pipes, the captured words act as a regex alternation, and
            // parts[0] is the text before the first occurrence of any of them; splitting it on a
            // literal pipe gives the first, middle and remaining pieces.
            var firstName = firstNameArr[0];
            var middleName = firstNameArr.Length > 1 ? firstNameArr[1] : string.Empty;

            // Pieces after the second are joined with spaces and placed before the trimmed last
            // name.
            if (firstNameArr.Length > 2)
                lastName = string.Join(" ", firstNameArr, 2, firstNameArr.Length - 2) + " " + lastName.Trim();

            return new NameResult() { FirstName = firstName, LastName = lastName, MiddleName = middleName, Success = true };
        }

        private static NameResult ExtractNameWithMiddle(string l)
        {
            // FirstName is greedy and may contain spaces, so backtracking leaves MiddleName
            // (uppercase only) and LastName the shortest tails that still let the pattern match.
            var lastNameRegex = Regex.Match(l, @"(?<FirstName>(\p{IsLatin_Extended-A}|\p{Lu}| )+) ?(?<MiddleName>\p{Lu}+) ?(?<LastName>(\p{IsLatin_Extended-A}|\p{Lu}| )+)", RegexOptions.Compiled);
            if (lastNameRegex.Success)
                return new NameResult() {
                    FirstName = lastNameRegex.Groups["FirstName"].Value ,
                    MiddleName = lastNameRegex.Groups["MiddleName"].Value ,
                    LastName = lastNameRegex.Groups["LastName"].Value, 
                    Success = true 
                };
            return new NameResult() { Success = false };
        }

        private static NameResult ExtractFirstAndLastName(string l)
        {
            // Uses the same character classes but needs a literal space between two groups;
            // MiddleName stays null, and AddNames stores an empty string in its place.
            var lastNameRegex = Regex.Match(l, @"(?<FirstName>(\p{IsLatin_Extended-A}|\p{Lu}| )+) (?<LastName>(\p{IsLatin_Extended-A}|\p{Lu}| )+)", RegexOptions.Compiled);
            if (lastNameRegex.Success)
                return new NameResult()
                {
                    FirstName = lastNameRegex.Groups["FirstName"].Value,
                    LastName = lastNameRegex.Groups["LastName"].Value,
                    Success = true
                };
            return new NameResult() { Success = false };
        }

        private void AddNames(string l)
        {
            // Select is lazy, so the break after the first successful result stops later
            // extractors from running; if none succeeds, no name keys are added.
            foreach (var result in NameExtractors.Select(x => x.Invoke(l)).Where(x => x.Success))
            {
                fields.Add(zS.FieldKeys.LastName, result.LastName);
                fields.Add(zS.FieldKeys.FirstName, result.FirstName);
                fields.Add(zS.FieldKeys.MiddleName, result.MiddleName ?? string.Empty);
                break;
            }
        }

        private Step ReadNameAndDate(string l)
        {
            // Of this pattern's named groups, only RawName and ExpireDateDay, ExpireDateMonth and
            // ExpireDateYear are read below; a group that did not take part in the match comes
            // back as an empty string.
            var reg = Regex.Match(l, @"(?<Name1>(?<Name2>(?<Name3>(?<Name4>(?<Name5>(?<Name6>[ A-Za-z]{1,40}) <)?(?<Name7>[ A-Za-z]{1,40}) <)?([ A-Za-z]{1,40})[\n\r<]{1,2})|[\n\r<])[\n\r<]{0,2})|[\n\r<]{1,2}(?<Name12>([ A-Za-z]{1,40}[\n\r<]{1,2})((?<Name9>(?<Name10>(?<Name11>([ A-Za-z]{1,40})[\n\r<]{1,2})[\n\r<]{0,2})|[\n\r<]{1,2})[\n\r<]{0,2})[\n\r<]{0,2})(\?|I|1|7|H|R|M|F|T|)[\n\r<]{1,2}([\d]{1,3}[\n\r<]{1,2}[\d]{1,3}[\n\r<]{1,2})(?<RawName>(?<Name13>([\d]{6})-(?<Name16>([\d]{1,16}))-([\d]{1,12})([\n\r<]{0,6}))-[MmFf]-[\n\r<]{1,3}(((?<Name14>([M|F])))[\n\r<]{2})[\n\r<]{0,6}|(?<Name15>((((((((((((((((((((((((((((((((((([NnCcZzSsMmIiOoFfBbAaDdVvRrJjLlFfGgPpLlCcGgCcMmCcCcDdNnCcMmCcCcNnCcNnPpCcMmLl])))[\n\r<]{2})|[\n\r<]{2})|[\n\r<]{2})[\n\r<]{2})|[\n\r<]{2})))[\n\r<]{2})|[N|M|B|C|D|F|L|S|Z])[\n\r<]{0}(?<ExpireDate>(((((((?<ExpireDateDay>(([0-2][0-9])|(3[0|1]))))[\n\r<]{2}(?<ExpireDateMonth>(?:[0]{0,1}[0-9]|1[0-2]|[0]{1}[0-9]))))[\n\r<]{2}(?<ExpireDateYear>([2][0][0-9][0-9])))[\n\r<]))|((((((((?<ExpireDateYear2>([2][0][0-9][0-9])))[\n\r<]{2})(?<ExpireDateMonth2>(?:[0]{0,1}[0-9]|1[0-2])))[\n\r<]{2})(?<ExpireDateDay2>([0-2][0-9])|(3[0|1])))[\n\r<]{0,2})))");
            if (!reg.Success)
                return null;
            var rawName = reg.Groups["RawName"].Value;
            // The unsplit name is stored as matched before AddNames splits it into parts.
            fields.Add(zS.FieldKeys.FullName, rawName);
            AddNames(rawName);

            // An empty group pads to "0", so a missing day and month each contribute a single "0".
            var mmValue = PadToTwoDigits(reg.Groups["ExpireDateMonth"].Value);
            var ddValue = PadToTwoDigits(reg.Groups["ExpireDateDay"].Value);
            var yyValue = reg.Groups["ExpireDateYear"].Value;

            // parsedDD only feeds the log line below: -1 marks a day that failed to parse, and a
            // value above 12 appends a suffix.
            var parsedDD = 0;
            var integerDDSuccess = int.TryParse(ddValue, out parsedDD);
            if (!integerDDSuccess)
                parsedDD = -1;

            IdParser.IdCardParser.LogMessage(@"sh1 dd:" + mmValue + @" mm:" + ddValue + @" yy:" + yyValue + (parsedDD> 12 ? string.Format(@"2023 v4 mod dd:{0}",parsedDD) : ""));
            // The value is year, then day, then month; for example year "2030", day "5" and month
            // "11" give "20300511".
            fields.Add(zS.FieldKeys.Birthdate, yyValue + ddValue + mmValue);

            // On the next loop iteration this closure receives the same full input string from
            // Parse.
            return l2 => AfterNameAndDate(l2);
        }

        private Step AfterNameAndDate(string l)
        {
            // Reads nothing; the document-number step runs on the next iteration, again with the
            // full input.
            return ReadDocumentNumber;
        }

        private Step ReadDocumentNumber(string l)
        {
            // Matches one letter, optional spaces, seven letters or digits, then three letters;
            // for example "A1234567MEX" gives Number "A1234567" and Country "MEX". Without a match
            // nothing is added, but the chain still continues.
            var newIDRegex = Regex.Match(l, @"(?<Number>[A-Za-z]{1} *[A-Za-z0-9]{7})[`]{0}(?<Country>[A-Za-z]{3})");
            if (newIDRegex.Success)
            {
                fields.Add(zS.FieldKeys.LicenseNumber, newIDRegex.Groups["Number"].Value);
                fields.Add(zS.FieldKeys.Nationality, newIDRegex.Groups["Country"].Value);
            }
            return l2 => AfterDocumentNumber(l2);
        }

        private Step AfterDocumentNumber(string l)
        {
            // Calls AddIssuer directly, so its null return ends the chain in this same iteration.
            return AddIssuer(string.Empty);
        }

        /// <summary>
        /// Any length other than two gets one "0" in front: "5" becomes "05", "" becomes "0" and
        /// "123" becomes "0123".
        /// </summary>
        private string PadToTwoDigits(string l)
        {
            if (l.Length != 2)
                return @"0" + l;
            return l;
        }

        private Step AddIssuer(string l)
        {
            // Fixed values added whatever the input; the parameter is not read.
            fields.Add(zS.FieldKeys.IssuedBy, @"MX");
            fields.Add(@"SourceChain", "MX-ID-M3,MX-ID-V1");
            return null;
        }

        public ParserResult Parse(string l, string p)
        {
            try
            {
                // Reset on each call so an instance can parse again without duplicate-key
                // failures; the l argument is never read, and p is what every step receives.
                fields = new Dictionary<string, string>();
                Step r = ReadNameAndDate;
                while (r != null)
                    r = r(p);

                // A successful first step plus the issuer step always leave at least FullName,
                // Birthdate, IssuedBy and SourceChain, so this check rejects input where the
                // name-and-date match failed.
                if (fields.Count <= 3)
                    return null;

                var identityCardPresenter = new IdentityCardPresenter(fields, "");
                if (identityCardPresenter != null && fields.Count > 0)
                    return new ParserResult(identityCardPresenter, fields.Keys.ToArray(), new string[0]);

                return null;
            }
            catch (Exception)
            {
                // Any exception, including a duplicate key from Dictionary.Add, is reported as no
                // match.
                return null;
            }
        }

        /// <summary>
        /// Output of one name extractor; when Success is false, the name properties stay null.
        /// </summary>
        protected class NameResult
        {
            public string FirstName { get; set; }
            public string MiddleName { get; set; }
            public string LastName { get; set; }
            public bool Success { get; set; }
        }
    }
}
