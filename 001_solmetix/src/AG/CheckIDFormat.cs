/*
 * Validates a US licence number against per-jurisdiction patterns, which are loaded once from a
 * comma-separated resource into a static list. Run takes the number, jurisdiction and country from
 * the card, then reports whether a verdict was reached and gives a message when no pattern fits.
 * Check picks the patterns for the jurisdiction and compares them with the number one character
 * class at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AG.Functional;

namespace AG
{
    public class CheckIDFormat : ILicenseAnalyzer
    {
        public Tuple<bool, string> Run(IdentityCardPresenter idCard, string country)
        {
            var result = Check(idCard.LicenseNumber.Encoded().Return(null), idCard.JurisdictionCode.EncodedOrInferred().Return(null), country ?? idCard.CountryCode.EncodedOrInferred().Return(null));
            // Item1 is true only when Check reached a verdict. A null from Check (non-US country,
            // missing jurisdiction or missing number) gives false with no message, and a failed
            // match gives true with the message.
            return Tuple.Create(result != null, (result.HasValue && !result.Value) ? "ID format does not match any known format" : null);
        }

        static readonly List<IDFormat> AllIdFormats;

        static List<IDFormat> BuildIdFormatDatabase()
        {
            var cardFormats = new List<IDFormat>();
            // Skip(1) drops the resource's first line as a header, and each remaining line is read
            // as jurisdiction, year, type and format columns.
            foreach (var entry in AamvaParserResources.IDFormat.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).Skip(1).Where(e => !string.IsNullOrEmpty(e)))
            {
                var ent2 = entry.Trim().Split(new[] { ',' }, StringSplitOptions.None);
                if (ent2.Length < 4)
                    continue;

                int num;
                // A non-numeric year column becomes null instead of discarding the row.
                var year = int.TryParse(ent2[1].Trim(), out num) ? num : (int?)null;
                // Strips '(' and spaces so that patterns line up with ids normalized the same way.
                var format = ent2[3].Replace("(", "").Replace(" ", "").Trim();
                cardFormats.Add(new IDFormat { JC = ent2[0].Trim(), Year = year, Type = ent2[2].Trim(), Format = format });
            }
            return cardFormats;
        }

        static CheckIDFormat()
        {
            AllIdFormats = BuildIdFormatDatabase();
        }

        public static bool? Check(string id, string juri, string cc = null)
        {
            var fcc = cc ?? "US";
            // A missing country defaults to US, and any other non-empty country returns null (no
            // verdict).
            if (!string.IsNullOrEmpty(fcc) && (fcc != "US"))
                return null;

            if (juri == null)
                return null;

            if (id == null)
                return null;

            return Check(id, IDFormat.Find(AllIdFormats, juri));
        }

        static bool? Check(string id, IEnumerable<IDFormat> formats)
        {
            var normalized = id.Replace("(", "").Replace(" ", "");
            // Only patterns of exactly the id's length are compared, so a jurisdiction with no
            // patterns or no same-length pattern yields false.
            var zippedRes = from format in formats
                            where format.Format.Length == normalized.Length
                            select format.Format.Zip(normalized.ToCharArray(), Tuple.Create);
            return zippedRes.Any(zipped =>
            {
                var lst = zipped.ToList();
                foreach (var l in lst)
                {
                    var one = l.Item1;
                    var two = l.Item2;
                    // Each pattern character is paired with an id character. '*' on either side
                    // matches anything, and otherwise both must be letters, both digits or both
                    // '-'. For example, pattern "A-12" accepts "Z-34" but rejects "Z-3X".
                    if (one == '*' || two == '*')
                        continue;

                    if (Char.IsLetter(one) && Char.IsLetter(two))
                        continue;

                    if (Char.IsDigit(one) && Char.IsDigit(two))
                        continue;

                    if (one == '-' && two == '-')
                        continue;

                    if (one == ' ' && two == ' ')
                        continue;

                    return false;
                }
                return true;
            });
        }
    }
}
