using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Text.RegularExpressions;
using IdParser;
using Messages;
using NPI;

namespace AG.AamvaPDF417
{
    /// <summary>
    /// Every concrete parser also validates its own type, so the licence check runs once per type
    /// on first use.
    /// </summary>
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal abstract class AamvaPDF417
    {
        protected readonly int header_length;
        protected readonly int max_aamva_version_number;
        protected readonly int min_aamva_version_number;
        protected List<string> _failed;
        protected Dictionary<string, string> _fields;
        protected char data_element_separator;
        protected Dictionary<string, string> fields_desc;
        protected string AAMVAVersion;
        protected Dictionary<string, string> found_bar_codes;
        protected Dictionary<string, string> mandatory;
        protected int number_of_entries;
        protected Dictionary<string, string> SecondaryCodes;
        protected char record_separator;
        protected char segment_terminator;
        protected string source;
        protected bool CanContinue;
        protected string JurisdictionVersionNumber;
        protected string file_type;
        protected string Label;
        protected bool header_exists;

        /// <summary>
        /// The version-01 value of the header, and the holder text (as its name spells it) whose
        /// ten characters stand for the IIN when a barcode carries it.
        /// </summary>
        protected const string ANSI_00190001 = "01";
        protected const string ConstAnsi3901116Holder = "ANSI 3901116";

        /// <summary>
        /// Runs once per type before any instance exists; a failed validation throws here and the
        /// type stays unusable.
        /// </summary>
        static AamvaPDF417()
        {
            LicenseManager.Validate(typeof(AamvaPDF417));
        }

        /// <summary>
        /// startIndex must be positive; stride and variant are stored unchecked. Collections start
        /// empty, number_of_entries starts at 1 and CanContinue starts true.
        /// </summary>
        protected AamvaPDF417(int startIndex, int stride, int variant = 0)
        {
            _failed = new List<string>();
            _fields = new Dictionary<string, string>();
            fields_desc = new Dictionary<string, string>();
            found_bar_codes = new Dictionary<string, string>();
            number_of_entries = 1;
            CanContinue = true;
            JurisdictionVersionNumber = "";
            file_type = "";
            Label = "";

            // This check runs after the defaults are set, but a throw here means no instance is
            // ever returned.
            if (startIndex <= 0)
                throw new ArgumentException(MessageStrings.Message17());

            header_length = startIndex;
            max_aamva_version_number = stride;
            min_aamva_version_number = variant;
        }

        protected void AddLog(string message)
        {
            IdCardParser.LogMessage(message);
        }

        protected void AddFailed(string record)
        {
            _failed.Add(record);
        }

        protected void AddDocumentType(string text)
        {
            // _fields.Add throws if this key is already present, so this may run only once per
            // instance.
            Match match = Regex.Match(text, StringPool.ResourceStrings.TvA(39148));
            if (match.Success)
                _fields.Add(StringPool.ResourceStrings.TvA(7022), match.Groups[StringPool.ResourceStrings.TvA(39348)].Value);
        }

        /// <summary>
        /// Fills found_bar_codes from source. A failed precondition clears CanContinue and returns
        /// before source is touched.
        /// </summary>
        protected virtual void CreateDictionary()
        {
            if (header_length <= 0)
            {
                IdCardParser.LogMessage(string.Format(StringPool.ResourceStrings.TvA(39362), header_length));
                CanContinue = false;
                return;
            }

            if (number_of_entries <= 0)
            {
                IdCardParser.LogMessage(string.Format(StringPool.ResourceStrings.TvA(39494), number_of_entries));
                CanContinue = false;
                return;
            }

            if (source == null)
            {
                IdCardParser.LogMessage(StringPool.ResourceStrings.TvA(39634));
                CanContinue = false;
                return;
            }

            // Checks up to number_of_entries two-character markers, 10 characters apart, from
            // header_length. For example, header_length 21 with number_of_entries 2 tests offsets 21 and 31.
            // Substring throws if a marker runs past the end of source.
            int index = header_length;
            string marker = string.Empty;
            for (int i = 0; i < number_of_entries; i++)
            {
                marker = source.Substring(index, 2);
                if (marker == StringPool.ResourceStrings.TvA(3168) || marker == StringPool.ResourceStrings.TvA(3752))
                {
                    _fields[StringPool.ResourceStrings.TvA(6720)] = marker;
                    break;
                }
                // If no marker matches, index ends number_of_entries * 10 past header_length and marker
                // holds the last two characters read.
                index += 10;
            }

            // -1 means the pattern did not match, and then the four digits after the last marker
            // are read as an offset.
            int dataStart = FindMarkerEnd(-1);
            if (dataStart == -1)
            {
                // Convert.ToInt32 throws FormatException if those four characters are not digits.
                int offset = Convert.ToInt32(source.Substring(index + 2, 4));
                dataStart = FindDataStart(offset);
            }

            // A leading digit at the data start is skipped by one position.
            if (char.IsDigit(source[dataStart]))
                dataStart++;

            // Steps back one character when the two characters before the start are a digit then a
            // non-digit and are not the marker itself.
            if (dataStart >= 2 && !source.Substring(dataStart - 2, 2).Equals(marker)
                && !char.IsDigit(source[dataStart - 1]) && char.IsDigit(source[dataStart - 2]))
                dataStart--;

            // If the pattern matches, this replaces the adjusted start; otherwise the adjusted
            // start is kept.
            dataStart = FindMarkerEnd(dataStart);
            string body = source.Substring(dataStart, source.Length - dataStart);

            if (body.StartsWith(StringPool.ResourceStrings.TvA(3168)) || body.StartsWith(StringPool.ResourceStrings.TvA(3752)))
                body = body.Substring(2);

            if (body.StartsWith(StringPool.ResourceStrings.TvA(6422)))
                body = body.Substring(1);

            // Both separators split fields equally. Fields shorter than 3 characters are dropped,
            // and a repeated 3-character key keeps the last value.
            foreach (string field in body.Split(new char[] { data_element_separator, segment_terminator }))
            {
                if (!string.IsNullOrEmpty(field) && field.Length >= 3)
                {
                    string key = field.Substring(0, 3);
                    string value = field.Substring(3).Trim(new char[] { ' ', '\t', '\r', '\n' });
                    found_bar_codes[key] = value;
                }
            }

            // An empty map marks the track invalid, though found_bar_codes may still hold entries from
            // an earlier call.
            if (found_bar_codes == null || found_bar_codes.Count == 0)
            {
                IdCardParser.LogMessage(StringPool.ResourceStrings.TvA(39760)
                    + (found_bar_codes == null ? StringPool.ResourceStrings.TvA(36888) : "")
                    + (found_bar_codes.Count == 0 ? StringPool.ResourceStrings.TvA(36938) : "")
                    + StringPool.ResourceStrings.TvA(10010));
                CanContinue = false;
            }
        }

        /// <summary>
        /// Takes length as an upper bound. It returns the position just after the pattern when
        /// found beyond index 0, or length unchanged otherwise, which may exceed source.Length.
        /// </summary>
        protected int FindDataStart(int length)
        {
            // Clamps the search window so Substring cannot run past the end.
            int limit = length > source.Length ? source.Length : length;
            int position = source.Substring(0, limit).IndexOf(StringPool.ResourceStrings.TvA(39820), StringComparison.InvariantCultureIgnoreCase);
            if (position <= 0)
                return length;

            return position + 2;
        }

        /// <summary>
        /// Returns the index just past the first occurrence of the matched group's text, or
        /// fallback when nothing matches.
        /// </summary>
        protected int FindMarkerEnd(int fallback = 0)
        {
            Match match = Regex.Match(source, StringPool.ResourceStrings.TvA(39834), RegexOptions.Compiled);
            if (!match.Success)
                return fallback;

            string value = match.Groups[StringPool.ResourceStrings.TvA(39892)].Value;
            // Searches for the group's text again, so an earlier identical substring would move
            // the result.
            return source.IndexOf(value, StringComparison.Ordinal) + value.Length;
        }

        protected static void Error(int level, Exception error)
        {
            if (error == null)
                throw new ArgumentNullException(StringPool.ResourceStrings.TvA(29230));

            Debug.IndentLevel = level;
        }

        /// <summary>
        /// Keeps the two characters 11 positions after the first pattern found, trying the second
        /// only if the first is absent. Substring throws if source is shorter than that.
        /// </summary>
        protected void ReadJurisdictionVersion()
        {
            int position = source.IndexOf(StringPool.ResourceStrings.TvA(4494));
            if (position < 0)
                position = source.IndexOf(StringPool.ResourceStrings.TvA(4506));

            if (position >= 0)
                JurisdictionVersionNumber = source.Substring(position + 11, 2);
        }

        private bool IsKnownVersion()
        {
            // Throws NullReferenceException if no header has set AAMVAVersion yet.
            return AAMVAVersion.Equals(StringPool.ResourceStrings.TvA(36104))
                || AAMVAVersion.Equals(StringPool.ResourceStrings.TvA(4506))
                || AAMVAVersion.Equals(StringPool.ResourceStrings.TvA(36134));
        }

        /// <summary>
        /// The source argument is used only as a prefix for the log message.
        /// </summary>
        protected void ParseHeader(string source)
        {
            Match match = Regex.Match(this.source, StringPool.ResourceStrings.TvA(39900));
            if (!match.Success)
                return;

            AAMVAVersion = match.Groups[StringPool.ResourceStrings.TvA(36082)].Value;
            if (IsKnownVersion())
            {
                // Add throws if the issuer key is already set, so only one header parse may
                // succeed per instance.
                _fields.Add(StringPool.ResourceStrings.TvA(2608), match.Groups[StringPool.ResourceStrings.TvA(40128)].Value);
                JurisdictionVersionNumber = match.Groups[StringPool.ResourceStrings.TvA(40138)].Value;
                file_type = match.Groups[StringPool.ResourceStrings.TvA(40168)].Value;
                // A missing or non-numeric count falls back to 1, keeping CreateDictionary's number_of_entries
                // > 0 check from failing.
                if (!int.TryParse(match.Groups[StringPool.ResourceStrings.TvA(40212)].Value, out number_of_entries))
                    number_of_entries = 1;
            }
            else
            {
                IdCardParser.LogMessage(source + StringPool.ResourceStrings.TvA(36290) + AAMVAVersion + StringPool.ResourceStrings.TvA(36368));
                CanContinue = false;
            }
        }

        /// <summary>
        /// Tries the second pattern only when the first does not match. The first match with an
        /// unknown version ends the search and marks the track invalid.
        /// </summary>
        protected void ParseFallbackHeader(string source)
        {
            for (int attempt = 0; attempt < 2; attempt++)
            {
                string pattern = attempt == 1 ? StringPool.ResourceStrings.TvA(40418) : StringPool.ResourceStrings.TvA(40250);
                Match match = Regex.Match(this.source, pattern);
                if (!match.Success)
                    continue;

                AAMVAVersion = match.Groups[StringPool.ResourceStrings.TvA(36082)].Value;
                if (IsKnownVersion())
                {
                    _fields.Add(StringPool.ResourceStrings.TvA(2608), match.Groups[StringPool.ResourceStrings.TvA(40128)].Value);
                    JurisdictionVersionNumber = match.Groups[StringPool.ResourceStrings.TvA(40138)].Value;

                    Group countGroup = match.Groups[StringPool.ResourceStrings.TvA(40212)];
                    if (!countGroup.Success || !int.TryParse(countGroup.Value, out number_of_entries))
                        number_of_entries = 1;
                    return;
                }

                IdCardParser.LogMessage(source + StringPool.ResourceStrings.TvA(36290) + AAMVAVersion + StringPool.ResourceStrings.TvA(36368));
                CanContinue = false;
                return;
            }
        }

        /// <summary>
        /// Returns true only when the issuer's registry entry matches, no subtype entry exists and
        /// the stored marker equals the second marker value. Every other case returns false.
        /// </summary>
        protected bool IsDriverLicense()
        {
            string issuerId;
            if (_fields.TryGetValue(StringPool.ResourceStrings.TvA(2608), out issuerId))
            {
                // Find returns null when no entry matches the issuer, and the call on it then
                // throws.
                if (BarcodeRegistry.States.Find(entry => entry.IIN == issuerId).Country == StringPool.ResourceStrings.TvA(26846))
                {
                    string subtype;
                    string marker;
                    if (!_fields.TryGetValue(StringPool.ResourceStrings.TvA(2938), out subtype)
                        && _fields.TryGetValue(StringPool.ResourceStrings.TvA(6720), out marker))
                        return marker.Equals(StringPool.ResourceStrings.TvA(3752));
                }
                else
                {
                    return false;
                }
            }

            return false;
        }
    }
}
