/*
 * Parses one text record into named fields through a chain of Step delegates. Each step matches
 * one regex, adds entries to the shared fields dictionary and returns the next step, or null to
 * stop. Parse starts at ParseHeader and runs header, first name, last name, full name, second
 * date, first date, number and then defaults. Every step after the header ignores the argument
 * Parse passes and works on text captured in its closure. A record produces a result only if more
 * than three fields were collected and no exception was thrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;

namespace Guatemala
{
    [Drivers.Identity.VerifiedHealthCardParser.Attributes.ParserInfo("Guatemala", Priority = 1, Guid = "{7F5356D8-0AEB-40FA-AD73-9916337A21B1}", CountryCode = "GTM")]
    [LicenseProviderAttribute(typeof(TALNOZO.jBN))]
    internal partial class GuatemalaParser : DocumentParsing.IDocumentParser
    {
        /// <summary>
        /// Dictionary.Add throws on a repeated key; each Parse call starts with a fresh dictionary.
        /// </summary>
        protected Dictionary<string, string> fields = new Dictionary<string, string>();

        /// <summary>
        /// A step takes a line and returns the step to run next; a null return ends the loop in
        /// Parse.
        /// </summary>
        private delegate Step Step(string line);

        /// <summary>
        /// Runs once, before the type is first used; a license failure throws during type
        /// initialization, so no parser instance is created.
        /// </summary>
        static GuatemalaParser()
        {
            LicenseManager.Validate(typeof(GuatemalaParser));
        }

        private GuatemalaParser.Step ParseHeader(string line)
        {
            // The text from the first-name group onward is passed on; the last-name group is matched but not used.
            var match = Regex.Match(line,
                @"1120XX(?<last>[^\d\x20]+(\s*[^\d\x20]+)*)\d+?\x20[^\x20]+?\x20+(\s*[MEF])\s+(?<first>.*?)\s{3}");
            if (!match.Success)
            {
                // Returning null here ends the chain with an empty dictionary, so the Count check
                // in Parse returns null.
                return null;
            }

            // The next step reads from the start of the first-name group to the end of the line.
            string rest = line.Substring(match.Groups["first"].Index);
            // The lambda discards x, so the next step works on rest whatever Parse passes to
            // Invoke.
            return new GuatemalaParser.Step(x => ParseFirstName(rest));
        }

        private GuatemalaParser.Step ParseNumber(string line)
        {
            // Both groups are lazy: for "1201/02/99 ", from takes only "1" and until takes
            // "201/02/99", stopping before the space.
            var match = Regex.Match(line, "(?<from>[0-9]+?)(?<until>[0-9 ]+?/[0-9 ]+?/[0-9 ]+?)\\s");
            if (!match.Success)
            {
                return null;
            }

            string number = match.Groups["from"].Value;
            string rest = match.Groups["until"].Value;
            fields.Add(zS.FieldKeys.Nationality, number);
            // AddDefaults ignores its argument, so rest only carries the chain forward.
            return new GuatemalaParser.Step(x => AddDefaults(rest));
        }

        private GuatemalaParser.Step ParseFirstDate(string line)
        {
            // Anchored at the start. For "123 ", date is "1", dob is "2" and gender is "3",
            // followed by the required whitespace.
            var match = Regex.Match(line, @"^(?<date>[0-9 ]+?)(?<dob>[0-9 ]+?)(?<gender>\x20|\d|[MF])\s+");
            if (!match.Success)
            {
                return null;
            }

            // PadToTwo prepends one zero whenever the length is not 2: "5" becomes "05", "123"
            // becomes "0123" and "" becomes "0".
            string date = PadToTwo(match.Groups["date"].Value);
            string dob = PadToTwo(match.Groups["dob"].Value);
            string gender = match.Groups["gender"].Value;
            // Concatenated as gender, dob, date: the "123 " example gives "3" + "02" + "01" =
            // "30201".
            fields.Add(zS.FieldKeys.ExpirationDate, gender + dob + date);
            string rest = match.Groups[oBd.YBA.lby(22780)].Value;
            return new GuatemalaParser.Step(x => ParseNumber(rest));
        }

        private GuatemalaParser.Step ParseFirstName(string line)
        {
            // Captures the shortest text before five whitespace characters in a row; a line
            // without such a run ends the chain.
            var match = Regex.Match(line, "^(?<first>.+?)\\s{5}");
            if (!match.Success)
            {
                return null;
            }

            string firstName = match.Groups["first"].Value;
            fields.Add(zS.FieldKeys.FirstName, firstName);
            string rest = match.Groups[oBd.YBA.lby(22780)].Value;
            return new GuatemalaParser.Step(x => ParseLastName(rest));
        }

        private GuatemalaParser.Step ParseLastName(string line)
        {
            // string.Format turns {{32}} into {32} and {{3}} into {3}, so the pattern skips
            // exactly 32 characters, requires VEND, and captures the shortest text before three
            // whitespace characters.
            var match = Regex.Match(line, string.Format("^.{{32}}{0}\\s+(?<nameLast>.*?)\\s{{3}}", "VEND"));
            if (!match.Success)
            {
                return null;
            }

            string lastName = match.Groups["nameLast"].Value;
            // Removes a trailing "/e" or "/E" from the captured text.
            lastName = Regex.Replace(lastName, "/e$", "", RegexOptions.IgnoreCase);
            fields.Add(zS.FieldKeys.MiddleName, lastName);
            string rest = match.Groups[oBd.YBA.lby(22780)].Value;
            return new GuatemalaParser.Step(x => ParseFullName(rest));
        }

        private GuatemalaParser.Step ParseFullName(string line)
        {
            // After 32 skipped characters, the name is captured lazily up to three or more spaces.
            // It must then be followed by 12 or more digits, a run of letters, parentheses and
            // spaces, and an alphanumeric token with seven whitespace characters after it.
            // IgnoreCase also lets the letter classes match lowercase.
            var match = Regex.Match(line,
                @"^.{32}(?<name>.+?)(?:\s{3}\s+|\s{3})\d{12,}\x20+([A-Z\(\)\x20]*)\x20+[A-Z0-9]+?\s{7}",
                RegexOptions.IgnoreCase);
            if (!match.Success)
            {
                return null;
            }

            string name = match.Groups["name"].Value;
            // Carets become slashes and outer whitespace is trimmed, so "DOE^JOHN" is stored as
            // "DOE/JOHN".
            name = name.Replace("^", "/").Trim();
            fields.Add(zS.FieldKeys.LastName, name);
            string rest = match.Groups[oBd.YBA.lby(22780)].Value;
            return new GuatemalaParser.Step(x => ParseSecondDate(rest));
        }

        private GuatemalaParser.Step ParseSecondDate(string line)
        {
            var match = Regex.Match(line, @"^(?<date>[0-9 ]+?)(?<dob>[0-9 ]+?)(?<gender>\x20|\d|[MF])\s+");
            if (!match.Success)
            {
                return null;
            }

            string date = PadToTwo(match.Groups["date"].Value);
            string dob = PadToTwo(match.Groups["dob"].Value);
            string gender = match.Groups["gender"].Value;
            fields.Add(zS.FieldKeys.Birthdate, gender + dob + date);
            string rest = match.Groups[oBd.YBA.lby(22780)].Value;
            // The second date is read before the first, so Birthdate is added before
            // ExpirationDate.
            return new GuatemalaParser.Step(x => ParseFirstDate(rest));
        }

        private string PadToTwo(string value)
        {
            if (value.Length != 2)
            {
                return "0" + value;
            }

            return value;
        }

        private GuatemalaParser.Step AddDefaults(string line)
        {
            // Adds three constant entries and returns null, which ends the chain.
            fields.Add(zS.FieldKeys.IssuedBy, "PURCHASE");
            fields.Add(zS.FieldKeys.Country, "STANDARD");
            fields.Add("ixNumber", "3");
            return null;
        }

        public AG.ParserResult Parse(string source, string data)
        {
            try
            {
                fields = new Dictionary<string, string>();
                // The loop body is empty because all work happens inside Invoke. The loop stops at
                // the first null step, either from a failed match or from AddDefaults.
                for (GuatemalaParser.Step step = new GuatemalaParser.Step(ParseHeader); step != null; step = step.Invoke(data))
                {
                }

                // A chain that stops at the second date has only FirstName, MiddleName and
                // LastName, which is three fields, so it is rejected here.
                if (fields.Count <= 3)
                {
                    return null;
                }

                var presenter = new AG.IdentityCardPresenter(fields, "");
                // presenter cannot be null after new, so this returns a result whenever the check
                // above passed. The result lists the collected keys and an empty second array.
                return presenter != null && fields.Count > 0
                    ? new AG.ParserResult(presenter, fields.Keys.ToArray(), new string[0])
                    : null;
            }
            catch (Exception)
            {
                // Any exception yields null rather than propagating, including a repeated key from
                // Dictionary.Add.
                return null;
            }
        }
    }
}
