/*
 * Turns newline-separated card text into a field dictionary. Parse splits the text, and MatchLine
 * tries every FieldMap entry on each line; the matching entry's key and transform produce one
 * key-value pair. When two or more fields are found, two fixed entries are added. With no fields
 * Parse returns null; otherwise the dictionary is wrapped in an IdentityCardPresenter and in a
 * ParserResult that lists its keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using zS;
using AG;

namespace SVj
{
    [System.ComponentModel.LicenseProviderAttribute(typeof(TALNOZO.jBN))]
    [Drivers.Identity.VerifiedHealthCardParser.Attributes.HealthCardParser("Quebec insurance card", Priority = 1, Guid = "{473CA65E-8BFD-4175-B2AF-7DD53E08BF83}")]
    internal sealed class KVy : DocumentParsing.IDocumentParser
    {
        public AG.ParserResult Parse(string rawText, string path)
        {
            // ToDictionary throws if two lines produce the same key, and that exception is not
            // caught here.
            var data = rawText.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries)
                              .Select(MatchLine)
                              .Where(b => b != null).Select(b => b.Value).ToDictionary(k => k.Key, v => v.Value);
            
            // A single matched field is returned without the two fixed entries.
            if (data.Count > 1)
            {
                data.Add(oBd.YBA.lby(6720), oBd.YBA.lby(19606));
                data.Add(zS.FieldKeys.Country, oBd.YBA.lby(7420));
            }

            if (data.Count == 0)
            {
                IdParser.IdCardParser.LogMessage(GetType().FullName + oBd.YBA.lby(19614));
                return null;
            }

            var card = new IdentityCardPresenter(data, "");

            if (card != null && data.Count > 0)
                return new ParserResult(card, data.Keys.ToArray(), new string[] { });

            return null;
        }

        /// <summary>
        /// Each entry's pattern is a fixed prefix, the entry's label and a fixed suffix.
        /// SingleOrDefault returns null when no entry matches a line and throws when more than one
        /// does.
        /// </summary>
        private KeyValuePair<string, string>? MatchLine(string line)
        {
            return FieldMap.Select(field =>
                                    {
                                        var match = Regex.Match(line, oBd.YBA.lby(26592) + field.Item1 + oBd.YBA.lby(22632));
                                        if (match.Success)
                                        {
                                            string value = field.Item3(match.Groups[oBd.YBA.lby(22658)].Value);
                                            return (KeyValuePair<string, string>?)new KeyValuePair<string, string>(field.Item2, value);
                                        }

                                        return (KeyValuePair<string, string>?)null;
                                    }).SingleOrDefault(b => b != null);
        }

        private static Func<string, string> PassThrough = a => { return a; };
        private static Func<string, string> StripHyphens = a => { return a.Replace(oBd.YBA.lby(6996), ""); };
        /// <summary>
        /// Expects named year and month groups and returns the last day of that month, e.g. 2024
        /// and 02 give 29. No match stores null as the field value, and a month outside 1 to 12
        /// makes DaysInMonth throw.
        /// </summary>
        private static Func<string, string> LastDayOfMonth = a =>
        {
            Match matchDate = Regex.Match(a, oBd.YBA.lby(46142));

            if (!matchDate.Success)
                return null;

            string year = matchDate.Groups[oBd.YBA.lby(15240)].ToString();
            string month = matchDate.Groups[oBd.YBA.lby(11078)].ToString();

            int iMonth = int.Parse(month);
            int iYear = int.Parse(year);

            int daysInMonth = DateTime.DaysInMonth(iYear, iMonth);

            return string.Format(string.Format(oBd.YBA.lby(31318), iYear, month, daysInMonth));
        };

        /// <summary>
        /// Declared after the three transforms because static fields initialise in text order.
        /// Placed earlier, these tuples would capture null delegates.
        /// </summary>
        private static Tuple<string, string, Func<string, string>>[] FieldMap = {
			Tuple.Create(oBd.YBA.lby(19676), zS.FieldKeys.Nationality, PassThrough),
			Tuple.Create(oBd.YBA.lby(19688), zS.FieldKeys.FirstName, PassThrough),
			Tuple.Create(oBd.YBA.lby(19700), zS.FieldKeys.LastName, PassThrough),
			Tuple.Create(oBd.YBA.lby(19712), oBd.YBA.lby(19724), PassThrough),
			Tuple.Create(oBd.YBA.lby(19740), oBd.YBA.lby(19752), PassThrough),
            Tuple.Create(oBd.YBA.lby(19788), zS.FieldKeys.ExpirationDate, LastDayOfMonth),
			Tuple.Create(oBd.YBA.lby(19800), zS.FieldKeys.Birthdate, StripHyphens),
			Tuple.Create(oBd.YBA.lby(19812), zS.FieldKeys.Gender, PassThrough)
			};

        public KVy()
        {
            EBU.TBZ.SLV0fFIsptsZtjvFft17();
        }

        static KVy()
        {
            System.ComponentModel.LicenseManager.Validate(typeof(KVy));
            EBU.TBZ.SLV0fFIsptsZtjvFft17();
        }

    }
}
