using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Text.RegularExpressions;
using IdParser;
using Messages;
using NPI;

namespace Pdf417Parsing
{
    /// <summary>
    /// Every concrete parser also validates its own type, so the licence check runs once per type
    /// on first use.
    /// </summary>
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal abstract class Pdf417ParserBase
    {
        protected readonly int StartIndex;
        protected readonly int Stride;
        protected readonly int Variant;
        protected List<string> Lines;
        protected Dictionary<string, string> ParsedFields;
        protected char FieldSeparator;
        protected Dictionary<string, string> ExtraFields;
        protected string AamvaVersion;
        protected Dictionary<string, string> SubfileMap;
        protected Dictionary<string, string> PrimaryCodes;
        protected int RepeatCount;
        protected Dictionary<string, string> SecondaryCodes;
        protected char Delimiter;
        protected char SubfieldSeparator;
        protected string TrackData;
        protected bool IsValid;
        protected string Jurisdiction;
        protected string Subtype;
        protected string Label;
        protected bool IsEnabled;

        /// <summary>
        /// Runs once per type before any instance exists; a failed validation throws here and the
        /// type stays unusable.
        /// </summary>
        static Pdf417ParserBase()
        {
            LicenseManager.Validate(typeof(Pdf417ParserBase));
        }

        /// <summary>
        /// startIndex must be positive; stride and variant are stored unchecked. Collections start
        /// empty, RepeatCount starts at 1 and IsValid starts true.
        /// </summary>
        protected Pdf417ParserBase(int startIndex, int stride, int variant = 0)
        {
            Lines = new List<string>();
            ParsedFields = new Dictionary<string, string>();
            ExtraFields = new Dictionary<string, string>();
            SubfileMap = new Dictionary<string, string>();
            RepeatCount = 1;
            IsValid = true;
            Jurisdiction = "";
            Subtype = "";
            Label = "";

            // This check runs after the defaults are set, but a throw here means no instance is
            // ever returned.
            if (startIndex <= 0)
                throw new ArgumentException(MessageStrings.Message17());

            StartIndex = startIndex;
            Stride = stride;
            Variant = variant;
        }

        protected void AddRecord(string record)
        {
            Lines.Add(record);
        }

        protected void ExtractJurisdictionField(string text)
        {
            // ParsedFields.Add throws if this key is already present, so this may run only once
            // per instance.
            Match match = Regex.Match(text, StringPool.ResourceStrings.TvA(39148));
            if (match.Success)
                ParsedFields.Add(StringPool.ResourceStrings.TvA(7022), match.Groups[StringPool.ResourceStrings.TvA(39348)].Value);
        }

        /// <summary>
        /// Fills SubfileMap from TrackData. A failed precondition clears IsValid and returns before
        /// TrackData is touched.
        /// </summary>
        protected virtual void ParseTrack()
        {
            if (StartIndex <= 0)
            {
                IdCardParser.LogMessage(string.Format(StringPool.ResourceStrings.TvA(39362), StartIndex));
                IsValid = false;
                return;
            }

            if (RepeatCount <= 0)
            {
                IdCardParser.LogMessage(string.Format(StringPool.ResourceStrings.TvA(39494), RepeatCount));
                IsValid = false;
                return;
            }

            if (TrackData == null)
            {
                IdCardParser.LogMessage(StringPool.ResourceStrings.TvA(39634));
                IsValid = false;
                return;
            }

            // Checks up to RepeatCount two-character markers, 10 characters apart, from
            // StartIndex. For example, StartIndex 21 with RepeatCount 2 tests offsets 21 and 31.
            // Substring throws if a marker runs past the end of TrackData.
            int index = StartIndex;
            string marker = string.Empty;
            for (int i = 0; i < RepeatCount; i++)
            {
                marker = TrackData.Substring(index, 2);
                if (marker == StringPool.ResourceStrings.TvA(3168) || marker == StringPool.ResourceStrings.TvA(3752))
                {
                    ParsedFields[StringPool.ResourceStrings.TvA(6720)] = marker;
                    break;
                }
                // If no marker matches, index ends RepeatCount * 10 past StartIndex and marker
                // holds the last two characters read.
                index += 10;
            }

            // -1 means the pattern did not match, and then the four digits after the last marker
            // are read as an offset.
            int dataStart = FindMarkerEnd(-1);
            if (dataStart == -1)
            {
                // Convert.ToInt32 throws FormatException if those four characters are not digits.
                int offset = Convert.ToInt32(TrackData.Substring(index + 2, 4));
                dataStart = FindDataStart(offset);
            }

            // A leading digit at the data start is skipped by one position.
            if (char.IsDigit(TrackData[dataStart]))
                dataStart++;

            // Steps back one character when the two characters before the start are a digit then a
            // non-digit and are not the marker itself.
            if (dataStart >= 2 && !TrackData.Substring(dataStart - 2, 2).Equals(marker)
                && !char.IsDigit(TrackData[dataStart - 1]) && char.IsDigit(TrackData[dataStart - 2]))
                dataStart--;

            // If the pattern matches, this replaces the adjusted start; otherwise the adjusted
            // start is kept.
            dataStart = FindMarkerEnd(dataStart);
            string body = TrackData.Substring(dataStart, TrackData.Length - dataStart);

            if (body.StartsWith(StringPool.ResourceStrings.TvA(3168)) || body.StartsWith(StringPool.ResourceStrings.TvA(3752)))
                body = body.Substring(2);

            if (body.StartsWith(StringPool.ResourceStrings.TvA(6422)))
                body = body.Substring(1);

            // Both separators split fields equally. Fields shorter than 3 characters are dropped,
            // and a repeated 3-character key keeps the last value.
            foreach (string field in body.Split(new char[] { FieldSeparator, SubfieldSeparator }))
            {
                if (!string.IsNullOrEmpty(field) && field.Length >= 3)
                {
                    string key = field.Substring(0, 3);
                    string value = field.Substring(3).Trim(new char[] { ' ', '\t', '\r', '\n' });
                    SubfileMap[key] = value;
                }
            }

            // An empty map marks the track invalid, though SubfileMap may still hold entries from
            // an earlier call.
            if (SubfileMap == null || SubfileMap.Count == 0)
            {
                IdCardParser.LogMessage(StringPool.ResourceStrings.TvA(39760)
                    + (SubfileMap == null ? StringPool.ResourceStrings.TvA(36888) : "")
                    + (SubfileMap.Count == 0 ? StringPool.ResourceStrings.TvA(36938) : "")
                    + StringPool.ResourceStrings.TvA(10010));
                IsValid = false;
            }
        }

        /// <summary>
        /// Takes length as an upper bound. It returns the position just after the pattern when
        /// found beyond index 0, or length unchanged otherwise, which may exceed TrackData.Length.
        /// </summary>
        protected int FindDataStart(int length)
        {
            // Clamps the search window so Substring cannot run past the end.
            int limit = length > TrackData.Length ? TrackData.Length : length;
            int position = TrackData.Substring(0, limit).IndexOf(StringPool.ResourceStrings.TvA(39820), StringComparison.InvariantCultureIgnoreCase);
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
            Match match = Regex.Match(TrackData, StringPool.ResourceStrings.TvA(39834), RegexOptions.Compiled);
            if (!match.Success)
                return fallback;

            string value = match.Groups[StringPool.ResourceStrings.TvA(39892)].Value;
            // Searches for the group's text again, so an earlier identical substring would move
            // the result.
            return TrackData.IndexOf(value, StringComparison.Ordinal) + value.Length;
        }

        protected static void SetDebugIndent(int level, Exception error)
        {
            if (error == null)
                throw new ArgumentNullException(StringPool.ResourceStrings.TvA(29230));

            Debug.IndentLevel = level;
        }

        /// <summary>
        /// Keeps the two characters 11 positions after the first pattern found, trying the second
        /// only if the first is absent. Substring throws if TrackData is shorter than that.
        /// </summary>
        protected void ReadJurisdictionVersion()
        {
            int position = TrackData.IndexOf(StringPool.ResourceStrings.TvA(4494));
            if (position < 0)
                position = TrackData.IndexOf(StringPool.ResourceStrings.TvA(4506));

            if (position >= 0)
                Jurisdiction = TrackData.Substring(position + 11, 2);
        }

        private bool IsKnownVersion()
        {
            // Throws NullReferenceException if no header has set AamvaVersion yet.
            return AamvaVersion.Equals(StringPool.ResourceStrings.TvA(36104))
                || AamvaVersion.Equals(StringPool.ResourceStrings.TvA(4506))
                || AamvaVersion.Equals(StringPool.ResourceStrings.TvA(36134));
        }

        /// <summary>
        /// The source argument is used only as a prefix for the log message.
        /// </summary>
        protected void ParseHeader(string source)
        {
            Match match = Regex.Match(TrackData, StringPool.ResourceStrings.TvA(39900));
            if (!match.Success)
                return;

            AamvaVersion = match.Groups[StringPool.ResourceStrings.TvA(36082)].Value;
            if (IsKnownVersion())
            {
                // Add throws if the issuer key is already set, so only one header parse may
                // succeed per instance.
                ParsedFields.Add(StringPool.ResourceStrings.TvA(2608), match.Groups[StringPool.ResourceStrings.TvA(40128)].Value);
                Jurisdiction = match.Groups[StringPool.ResourceStrings.TvA(40138)].Value;
                Subtype = match.Groups[StringPool.ResourceStrings.TvA(40168)].Value;
                // A missing or non-numeric count falls back to 1, keeping ParseTrack's RepeatCount
                // > 0 check from failing.
                if (!int.TryParse(match.Groups[StringPool.ResourceStrings.TvA(40212)].Value, out RepeatCount))
                    RepeatCount = 1;
            }
            else
            {
                IdCardParser.LogMessage(source + StringPool.ResourceStrings.TvA(36290) + AamvaVersion + StringPool.ResourceStrings.TvA(36368));
                IsValid = false;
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
                Match match = Regex.Match(TrackData, pattern);
                if (!match.Success)
                    continue;

                AamvaVersion = match.Groups[StringPool.ResourceStrings.TvA(36082)].Value;
                if (IsKnownVersion())
                {
                    ParsedFields.Add(StringPool.ResourceStrings.TvA(2608), match.Groups[StringPool.ResourceStrings.TvA(40128)].Value);
                    Jurisdiction = match.Groups[StringPool.ResourceStrings.TvA(40138)].Value;

                    Group countGroup = match.Groups[StringPool.ResourceStrings.TvA(40212)];
                    if (!countGroup.Success || !int.TryParse(countGroup.Value, out RepeatCount))
                        RepeatCount = 1;
                    return;
                }

                IdCardParser.LogMessage(source + StringPool.ResourceStrings.TvA(36290) + AamvaVersion + StringPool.ResourceStrings.TvA(36368));
                IsValid = false;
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
            if (ParsedFields.TryGetValue(StringPool.ResourceStrings.TvA(2608), out issuerId))
            {
                // Find returns null when no entry matches the issuer, and the call on it then
                // throws.
                if (BarcodeRegistry.WVR.Find(entry => entry.IIN == issuerId).jQG() == StringPool.ResourceStrings.TvA(26846))
                {
                    string subtype;
                    string marker;
                    if (!ParsedFields.TryGetValue(StringPool.ResourceStrings.TvA(2938), out subtype)
                        && ParsedFields.TryGetValue(StringPool.ResourceStrings.TvA(6720), out marker))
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
