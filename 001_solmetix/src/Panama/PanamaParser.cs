/*
 * Parses a Panamanian identity record supplied as pipe-separated text by reading fixed part
 * positions. Parse first checks the leading type letter and that there are at least nine parts. It
 * then runs a chain of Step delegates, each of which reads the first element of a sequence it
 * captured already skipped, adds a value to the shared fields dictionary and returns the next
 * step. A missing part or a failed date match ends the chain early. The positions read are part 0
 * for the country, 2 for the given names, 3 for the last name, 8 to 10 for three dates and 11 for
 * the optional data, after which the issuer values are added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using AG;
using Drivers.Identity.VerifiedHealthCardParser.Attributes;

namespace Panama
{
    [ParserInfo("Panama", Priority = 1, Guid = "{6A6E1C22-18F2-4F9A-8E11-82B1642339FA}", CountryCode = "PAN")]
    internal partial class PanamaParser : DocumentParsing.IDocumentParser
    {
        /// <summary>
        /// Shared by all steps and created only in the constructor; Dictionary.Add throws on a
        /// repeated key, and Parse reports that as null.
        /// </summary>
        protected Dictionary<string, string> fields;

        /// <summary>
        /// Steps ignore the argument the loop passes and read the sequence their closure captured;
        /// returning null stops the loop.
        /// </summary>
        private delegate Step Step(IEnumerable<string> l);

        public PanamaParser()
        {
            fields = new Dictionary<string, string>();
        }

        private Step ReadCountry(IEnumerable<string> l)
        {
            var firstLine = l.FirstOrDefault();
            if (firstLine == null)
                return null;
            fields.Add(zS.FieldKeys.Nationality, firstLine);
            // Skips the part after the country, so the given names come from part 2.
            return _ => ReadGivenNames(l.Skip(2));
        }

        private Step ReadGivenNames(IEnumerable<string> l)
        {
            var firstLine = l.FirstOrDefault();
            if (firstLine == null)
                return null;
            // Splits at the first underscore only; for example "ANA_MARIA_LUZ" stores FirstName
            // "ANA" and MiddleName "MARIA LUZ".
            var v = firstLine.Split(new[] { '_' }, 2);
            var firstName = v.First();
            var lastName = v.Skip(1).FirstOrDefault();

            fields.Add(zS.FieldKeys.FirstName, firstName);
            if(lastName != null)
                fields.Add(zS.FieldKeys.MiddleName, lastName.Replace('_', ' '));
            return _ => ReadLastName(l.Skip(1));
        }

        private Step ReadLastName(IEnumerable<string> l)
        {
            var firstLine = l.FirstOrDefault();
            if (firstLine == null)
                return null;
            fields.Add(zS.FieldKeys.LastName, firstLine.Replace('_', ' '));
            // Skipping five parts from the last name at part 3 lands on part 8, the first date.
            return _ => ReadFirstDate(l.Skip(5));
        }

        private Step ReadFirstDate(IEnumerable<string> l)
        {
            var firstLine = l.FirstOrDefault();
            if (firstLine == null)
                return null;
            // Needs fourteen digits: dd (four), mm and ss (two each) and three unread pairs; for
            // example "19850317120000" stores "19850317".
            var match = Regex.Match(firstLine, @"(?<dd>\d{4})(?<mm>\d{2})(?<ss>\d{2})(\d{2})(\d{2})(\d{2})");
            // A line that does not match ends the chain, so the later dates, the optional data and
            // the issuer values are not added.
            if (!match.Success)
                return null;
            // ss is always two digits here, so the padding leaves it unchanged.
            var ss = PadToTwoDigits(match.Groups[@"ss"].Value);
            var mm = match.Groups[@"mm"].Value;
            var dd = match.Groups[@"dd"].Value;
            fields.Add(zS.FieldKeys.Birthdate, dd + mm + ss);
            return _ => ReadSecondDate(l.Skip(1));
        }

        private Step ReadSecondDate(IEnumerable<string> l)
        {
            var firstLine = l.FirstOrDefault();
            if (firstLine == null)
                return null;
            var match = Regex.Match(firstLine, @"(?<dd>\d{4})(?<mm>\d{2})(?<ss>\d{2})(\d{2})(\d{2})(\d{2})");
            if (!match.Success)
                return null;
            var ss = PadToTwoDigits(match.Groups[@"ss"].Value);
            var mm = match.Groups[@"mm"].Value;
            var dd = match.Groups[@"dd"].Value;
            // The same layout as the first date, read from part 9.
            fields.Add(zS.FieldKeys.ExpirationDate, dd + mm + ss);
            return _ => ReadThirdDate(l.Skip(1));
        }

        private Step ReadThirdDate(IEnumerable<string> l)
        {
            var firstLine = l.FirstOrDefault();
            if (firstLine == null)
                return null;
            var match = Regex.Match(firstLine, @"(?<dd>\d{4})(?<mm>\d{2})(?<ss>\d{2})(\d{2})(\d{2})(\d{2})");
            if (!match.Success)
                return null;
            var ss = PadToTwoDigits(match.Groups[@"ss"].Value);
            var mm = match.Groups[@"mm"].Value;
            var dd = match.Groups[@"dd"].Value;
            // The same layout again, read from part 10.
            fields.Add(zS.FieldKeys.IssueDate, dd + mm + ss);
            return _ => ReadLastField(l.Skip(1));
        }

        private Step ReadLastField(IEnumerable<string> l)
        {
            var firstLine = l.FirstOrDefault();
            if (firstLine == null)
                return null;
            fields.Add(zS.FieldKeys.OptionalData, firstLine);
            // Returned directly rather than through a closure; Finish ignores the lines the loop
            // passes to it.
            return Finish;
        }

        private Step Finish(IEnumerable<string> l)
        {
            return AddIssuer();
        }

        private string PadToTwoDigits(string l)
        {
            if (l.Length != 2)
                return @"0" + l;
            return l;
        }

        private Step AddIssuer()
        {
            // Fixed issuer and country codes, plus the SourceChain tag, are added only when the
            // chain reaches Finish.
            fields.Add(zS.FieldKeys.IssuedBy, @"PA");
            fields.Add(zS.FieldKeys.Country, @"PA");
            fields.Add(@"SourceChain", "PA-ID");
            return null;
        }

        public ParserResult Parse(string l, string p)
        {
            try
            {
                // Requires, at the start: optional whitespace, one of N, D, P, E or X, optional
                // whitespace, then a pipe.
                if (!Regex.IsMatch(p, @"^\s*[NDPEX]\s*\|"))
                    return null;

                var lines = p.Split('|');
                // Nine parts guarantee that part 8, the first date, exists; parts 9 to 11 may be
                // absent, which ends the chain before the issuer step.
                if (lines.Length < 9)
                    return null;

                Step r = ReadCountry;
                while (r != null)
                    r = r(lines);

                var identityCardPresenter = new IdentityCardPresenter(fields, "");
                // ReadCountry always adds a value once this point is reached, so partial results
                // from an early-ended chain are still returned.
                if (identityCardPresenter != null && fields.Count > 0)
                    return new ParserResult(identityCardPresenter, fields.Keys.ToArray(), new string[0]);
                return null;
            }
            catch (Exception)
            {
                // Any exception, including a duplicate key, is reported as no match.
                return null;
            }
        }
    }
}
