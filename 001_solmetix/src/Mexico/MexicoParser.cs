/*
 * Parses one text record into named fields through a chain of Step delegates. Each step matches a
 * regex against the text handed to it, adds entries to the shared fields dictionary and returns
 * the next step or null. The order is name segment, second segment, third segment, number segment
 * and Finish, which calls AddDefaults and ends the chain. Most patterns and group names are looked
 * up through oBd.YBA.lby rather than written as literals. Given names come from a list of matcher
 * functions, and the first one that succeeds is used. Parse returns null when three or fewer
 * fields are collected or when any exception is thrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;

namespace Mexico
{
    [Drivers.Identity.VerifiedHealthCardParser.Attributes.ParserInfo("Mexico", Priority = 1, Guid = "{8A54A4F3-A2DD-439F-9E9E-A0E1977C3515}", CountryCode = "MEX")]
    [LicenseProviderAttribute(typeof(TALNOZO.jBN))]
    internal partial class MexicoParser : DocumentParsing.IDocumentParser
    {
        /// <summary>
        /// Filled by the step chain during one Parse call; Dictionary.Add throws on a repeated key,
        /// which Parse turns into a null result; each Parse call starts with a fresh dictionary.
        /// </summary>
        protected Dictionary<string, string> fields = new Dictionary<string, string>();

        /// <summary>
        /// A step returns the next step to run; returning null stops the loop in Parse.
        /// </summary>
        private delegate Step Step(string line);

        static MexicoParser()
        {
            LicenseManager.Validate(typeof(MexicoParser));
        }

        private static NameMatch MatchFirstAndMiddleName(string line)
        {
            // For "1030XXJUAN PEREZ LOPEZ", firstName is "JUAN": the lazy group stops at the first
            // whitespace. Middlename is "PEREZ", because the lazy \S+? grows until a whitespace
            // follows.
            var match = Regex.Match(line,
                            @"1030XX(?<firstName>.*?)\s(?<Middlename>[A-Z]+?\s*\S+?)\s",
                            RegexOptions.Compiled);
            if (match.Success)
            {
                return new NameMatch()
                {
                    FirstName = match.Groups["firstName"].Value,
                    MiddleName = match.Groups["Middlename"].Value,
                    Success = true
                };
            }

            // On failure the names stay null and only Success is set to false.
            return new NameMatch()
            {
                Success = false
            };
        }

        private static NameMatch MatchDigitalName(string line)
        {
            // After eight alphanumerics and one letter, this captures either two words plus
            // DIGITAL or one word plus DIGITAL. The captured first name includes the word DIGITAL,
            // and MiddleName is left null.
            var match = Regex.Match(line,
                            @"[A-Z0-9]{8}[A-Z](?<firstName>[A-Z]+?\s\s*[A-Z]+?\s\s*DIGITAL|[A-Z]+?\s*DIGITAL)",
                            RegexOptions.Compiled);
            if (match.Success)
            {
                return new NameMatch()
                {
                    FirstName = match.Groups["firstName"].Value,
                    Success = true
                };
            }

            return new NameMatch()
            {
                Success = false
            };
        }

        /// <summary>
        /// List order decides precedence: the 1030XX matcher is tried before the DIGITAL matcher.
        /// </summary>
        private static readonly List<Func<string, NameMatch>> NameMatchers =
            new List<Func<string, NameMatch>> {MatchFirstAndMiddleName, MatchDigitalName};

        private void AddNames(string line)
        {
            // Select and Where are lazy and the loop returns on the first hit, so later matchers
            // never run once one succeeds. If none matches, no name fields are added.
            foreach (var found in NameMatchers.Select(x => x(line)).Where(x => x.Success))
            {
                fields.Add(zS.FieldKeys.FirstName, found.FirstName);
                // The DIGITAL matcher leaves MiddleName null, so an empty string is stored
                // instead.
                fields.Add(zS.FieldKeys.MiddleName, found.MiddleName ?? string.Empty);
                return;
            }
        }

        private MexicoParser.Step ParseNameSegment(string line)
        {
            var match = Regex.Match(line, oBd.YBA.lby(24434));
            if (!match.Success)
            {
                return null;
            }

            // The last name is two looked-up groups joined with a slash. The text of the firstName
            // group is then handed to AddNames.
            string name = match.Groups[oBd.YBA.lby(24704)].Value + "/" + match.Groups[oBd.YBA.lby(24714)].Value;
            fields.Add(zS.FieldKeys.LastName, name);
            AddNames(match.Groups["firstName"].Value);
            string day = PadToTwo(match.Groups[oBd.YBA.lby(11086)].Value);
            string month = PadToTwo(match.Groups[oBd.YBA.lby(11078)].Value);
            string year = match.Groups[oBd.YBA.lby(15240)].Value;
            // A month that does not parse as an integer becomes -1. That value only affects
            // whether the over-12 note is added to the log message.
            int monthNumber = 0;
            if (!int.TryParse(month, out monthNumber))
            {
                monthNumber = -1;
            }

            // Months above 12 are logged with an extra formatted note but are still stored
            // unchanged.
            IdParser.IdCardParser.LogMessage(oBd.YBA.lby(24724) + day + oBd.YBA.lby(24146) + month + oBd.YBA.lby(24166) + year +
                      (monthNumber > 12 ? string.Format(oBd.YBA.lby(24184), monthNumber) : ""));
            // Stored as year, month, day: year "1985", month "3" and day "7" give "19850307".
            fields.Add(zS.FieldKeys.Birthdate, year + month + day);
            string rest = match.Groups[oBd.YBA.lby(22780)].Value;
            // The lambda discards its argument, so the next step sees only rest.
            return new MexicoParser.Step(x => ParseSecondSegment(rest));
        }

        private MexicoParser.Step ParseSecondSegment(string line)
        {
            var match = Regex.Match(line, oBd.YBA.lby(24860));
            if (!match.Success)
            {
                return null;
            }

            // Every occurrence of a looked-up substring is removed from the captured value before
            // it is stored.
            fields.Add(zS.FieldKeys.DocumentTypeNumber, match.Groups[oBd.YBA.lby(25008)].Value.Replace(oBd.YBA.lby(25024), ""));
            fields.Add(zS.FieldKeys.DocumentDiscriminator, match.Groups[oBd.YBA.lby(9360)].Value);
            string rest = match.Groups[oBd.YBA.lby(22780)].Value;
            return new MexicoParser.Step(x => ParseThirdSegment(rest));
        }

        private MexicoParser.Step ParseThirdSegment(string line)
        {
            var match = Regex.Match(line, oBd.YBA.lby(25030));
            if (!match.Success)
            {
                return null;
            }

            // Stored under the Weight key as the part after the last '#'.
            string lastPart = LastHashPart(match.Groups[oBd.YBA.lby(25202)].Value);
            fields.Add(zS.FieldKeys.Weight, lastPart);
            fields.Add(zS.FieldKeys.HairColor, match.Groups[oBd.YBA.lby(25214)].Value);
            string rest = match.Groups[oBd.YBA.lby(22780)].Value;
            return new MexicoParser.Step(x => ParseNumberSegment(rest));
        }

        /// <summary>
        /// Empty pieces are dropped, so "A#B#" yields "B". With no non-empty piece, LastOrDefault
        /// returns null.
        /// </summary>
        private string LastHashPart(string value)
        {
            return value.Split(new[] {'#'}, StringSplitOptions.RemoveEmptyEntries)
                .LastOrDefault();
        }

        private MexicoParser.Step ParseNumberSegment(string line)
        {
            // Anchored. us is the shortest leading digit run that lets mex match right after it,
            // where mex is a lone digit bounded on both sides or "NO APLICA". For "123NO APLICA",
            // us is "123" and mex is "NO APLICA".
            var match = Regex.Match(line, "^(?<us>[0-9]+?)(?<mex>\\b[0-9]\\b|NO\\s+APLICA)");
            // A failed match here does not stop the chain: the two number fields are skipped and
            // Finish still runs.
            if (match.Success)
            {
                fields.Add(zS.FieldKeys.LicenseNumber, match.Groups["us"].Value);
                fields.Add(zS.FieldKeys.Nationality, match.Groups["mex"].Value);
            }

            // Finish ignores its argument and calls AddDefaults, which returns null and ends the
            // loop.
            return new MexicoParser.Step(Finish);
        }

        private string PadToTwo(string value)
        {
            if (value.Length != 2)
            {
                return "0" + value;
            }

            return value;
        }

        private MexicoParser.Step AddDefaults(string line)
        {
            fields.Add(zS.FieldKeys.IssuedBy, "PURCHASE");
            fields.Add("ixNumber", "1");
            return null;
        }

        public AG.ParserResult Parse(string source, string data)
        {
            try
            {
                fields = new Dictionary<string, string>();
                for (MexicoParser.Step step = new MexicoParser.Step(ParseNameSegment); step != null; step = step.Invoke(data))
                {
                }

                // If ParseNameSegment matches but no name matcher does, only LastName and
                // Birthdate are stored. A failing second segment then leaves two fields, and null
                // is returned.
                if (fields.Count <= 3)
                {
                    return null;
                }

                var presenter = new AG.IdentityCardPresenter(fields, "");
                return presenter != null && fields.Count > 0
                    ? new AG.ParserResult(presenter, fields.Keys.ToArray(), new string[0])
                    : null;
            }
            catch (Exception)
            {
                // Exceptions such as a repeated key from Dictionary.Add become a null result.
                return null;
            }
        }

        private MexicoParser.Step Finish(string line)
        {
            return AddDefaults(string.Empty);
        }

        /// <summary>
        /// Result holder for one name matcher; AddNames reads FirstName and MiddleName only when
        /// Success is true.
        /// </summary>
        [LicenseProviderAttribute(typeof(TALNOZO.jBN))]
        protected class NameMatch
        {
            private string firstName = null;
            private string middleName = null;
            private bool success = false;

            static NameMatch()
            {
                LicenseManager.Validate(typeof(MexicoParser.NameMatch));
            }

            public string FirstName
            {
                get { return firstName; }
                set { firstName = value; }
            }

            public string MiddleName
            {
                get { return middleName; }
                set { middleName = value; }
            }

            public bool Success
            {
                get { return success; }
                set { success = value; }
            }
        }
    }
}
