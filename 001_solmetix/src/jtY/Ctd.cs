/*
 * Parses a delimited card record registered as a Bermuda parser, keeping its working state in
 * fields inherited from ipP.Jtz. FieldMap is built once from tab-separated key/value lines. Parse
 * inserts line breaks before every map key in the input, then ReadHeader checks the leading '@'
 * and slices the header. E5B runs next, and MapFields copies values from M0L into J0W under their
 * mapped names. Parse returns null if w08 is cleared after a stage, if J0W lacks "DCG" or it is
 * not "JM", or if anything throws.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;

namespace jtY
{
    [Drivers.Identity.VerifiedHealthCardParser.Attributes.ParserInfo("Bermuda", Priority = 1, Guid = "{111356D8-0AEB-40FA-AD73-9916337A21B1}", CountryCode = "BMU")]
    [LicenseProviderAttribute(typeof(TALNOZO.jBN))]
    internal class Ctd : ipP.Jtz, DocumentParsing.IDocumentParser
    {
        /// <summary>
        /// Maps source keys to output keys. Its key set also drives SplitFields.
        /// </summary>
        private static readonly Dictionary<string, string> FieldMap;

        /// <summary>
        /// AddField looks codes up after uppercasing them; a code not listed throws
        /// KeyNotFoundException, which Parse turns into null.
        /// </summary>
        protected static readonly Dictionary<string, string> GenderCodes = new Dictionary<string, string>
        {
            {"PEM", "M"},
            {"PBM", "M"},
            {"PES", "F"},
            {"PBS", "F"},
            {"EM", "M"},
            {"BM", "M"},
            {"ES", "F"},
            {"BS", "F"},
            {"FC", "F"},
            {"FCS", "F"},
            {"MC", "M"},
            {"MCS", "M"}
        };

        /// <summary>
        /// Only the first two tab-separated columns of each line count. Blank lines and lines
        /// without a tab are skipped, and a repeated key keeps its first value. In the literal, the
        /// second DL_TYPE line (DLDCL) is ignored because DL_TYPE already appeared earlier.
        /// </summary>
        private static Dictionary<string, string> ParseMapping(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                // Null or empty text throws here; during the static constructor that makes type
                // initialization fail.
                throw new ArgumentException("value");
            }

            var mapping = new Dictionary<string, string>();
            var lines = text.Split('\n');
            for (var index = 0; index < lines.Length; index++)
            {
                var line = lines[index];
                if (string.IsNullOrEmpty(line)) continue;
                var parts = line.Split('\t');
                if (parts.Length < 2) continue;
                // Trimming '\r' as well lets lines ending in "\r\n" parse the same as "\n".
                var key = parts[0].Trim(' ', '\t', '\r', '\n');
                var value = parts[1].Trim(' ', '\t', '\r', '\n');
                if (!mapping.ContainsKey(key))
                {
                    mapping.Add(key, value);
                }
            }

            return mapping;
        }

        static Ctd()
        {
            LicenseManager.Validate(typeof(Ctd));
            // The three cpL.lpT strings come before the literal, so any key they define takes
            // precedence over the same key in the literal.
            FieldMap = Ctd.ParseMapping(cpL.lpT.ThJ() + cpL.lpT.tIz() + cpL.lpT.Sh1() +
                         "SUB\tSUB^\nDL_TYPE\tDL_TYPE^\nRSTR_COD_1\tRSTR_COD_1^\nRSTR_COD_2\tRSTR_COD_^\nRSTR_COD_3\tRSTR_COD_3^\nRSTR_COD_4\tRSTR_COD_4^\n\nDL_TYPE\tDLDCL\nexp_date\tDLDCA\niss date\tDLDCB\ndob\tDBB\nfirst_name\tDAC\nmiddle_name\tDAD\nlast_name\tDCS\nsex\tDBC\neye_color\tDAY\nlicense_#\tDAQ\nissuing_state\tDAJ\nstreet\tDAG\ncity\tDAI\nstate\tDAJ\nZIPCODE\tDAK\nverify\tDAC\nDCA\tDCA\nDCB\tDCB\n");
        }

        public Ctd() : base(21, 8, 1)
        {
        }

        public AG.ParserResult Parse(string source, string data)
        {
            // w08 is the continue flag; Parse checks it after ReadHeader and after E5B.
            this.w08 = true;
            // Replaces "unll" with "null" and then one looked-up substring, before SplitFields
            // inserts the breaks.
            this.k0q = SplitFields(data.Replace("unll", "null").Replace(oBd.YBA.lby(25890), oBd.YBA.lby(25910)));
            // The dictionaries are recreated on every call; J0W holds the output and MapFields
            // reads from M0L.
            this.J0W = new Dictionary<string, string>();
            this.i0m = new Dictionary<string, string>();
            this.M0L = new Dictionary<string, string>();
            // The current Debug.IndentLevel is saved so it can be passed to s0Y when an exception
            // is caught.
            int indentLevel = Debug.IndentLevel;
            try
            {
                this.ReadHeader();
                if (!this.w08)
                {
                    return null;
                }

                this.E5B();
                if (!this.w08)
                {
                    return null;
                }

                this.MapFields(FieldMap);
                var presenter = new AG.IdentityCardPresenter(J0W, "");
                // A missing "DCG" key throws KeyNotFoundException, which is caught below, so a
                // result requires DCG to be present and equal to "JM".
                return J0W["DCG"] != "JM"
                    ? null
                    : new AG.ParserResult(presenter, J0W.Keys.ToArray(), this.e0o.ToArray());
            }
            catch (AG.aamva_parser.ParserException ex)
            {
                ipP.Jtz.s0Y(indentLevel, ex);
                return null;
            }
            catch (Exception ex)
            {
                ipP.Jtz.s0Y(indentLevel, ex);
                return null;
            }
        }

        private string SplitFields(string text)
        {
            // Every occurrence of each key gets a newline in front of it, even inside a longer
            // word. For example, the key state also occurs inside issuing_state, so that text also
            // gets a break before "state".
            foreach (string key in FieldMap.Keys)
            {
                text = text.Replace(key, "\n" + key);
            }

            return text;
        }

        private void ReadHeader()
        {
            // Input no longer than S03 is logged and rejected. Substring(9, 6) still needs at
            // least 15 characters; if a shorter string passes this check, Substring throws and
            // Parse returns null.
            if (this.k0q.Length <= S03)
            {
                IdParser.IdCardParser.LogMessage(string.Format("invalid length {0} < {1}", k0q.Length, S03));
                this.w08 = false;
                return;
            }

            if (this.k0q[0] != '@')
            {
                IdParser.IdCardParser.LogMessage("first char not @");
                this.w08 = false;
                return;
            }

            // Characters 1 to 3 are read one by one, characters 4 to 8 as one five-character
            // field, and characters 9 to 14 go into the output as fileLength.
            this.o0P = this.k0q[1];
            this.U0O = this.k0q[2];
            this.Y0p = this.k0q[3];
            this.V0S = this.k0q.Substring(4, 5);
            this.J0W.Add("fileLength", this.k0q.Substring(9, 6));
            this.B0e = 1;
        }

        private void MapFields(Dictionary<string, string> mapping)
        {
            // If two keys map to the same target, only one value is kept: issuing_state and state
            // both map to DAJ, and first_name and verify both map to DAC.
            foreach (string key in mapping.Keys)
            {
                string value;
                if (M0L.ContainsKey(key) && M0L.TryGetValue(key, out value))
                {
                    string target = mapping[key];
                    if (!this.J0W.ContainsKey(target))
                    {
                        this.AddField(target, value);
                    }
                }
            }
        }

        private string PadToTwo(string value)
        {
            // Prepends one zero whenever the length is not 2, so "3" becomes "03".
            if (value.Length != 2)
            {
                return "0" + value;
            }

            return value;
        }

        private void AddField(string key, string value)
        {
            // Only targets ending in "_CLASS", compared case-insensitively, are rewritten.
            // "03/15/1990 SMITH PES ABC 123456789012" matches with month "03", year "1990" and
            // gender "PES". PES maps to "F", so the value becomes "1990F03". Text that does not
            // match is stored unchanged.
            if (key.EndsWith("_CLASS", StringComparison.OrdinalIgnoreCase))
            {
                Match match = System.Text.RegularExpressions.Regex.Match(value,
                    "(?<month>[0-9]{2})/(?<day>[0-9]{2})/(?<year>[0-9]{4})\\s+(?<last>[^\\x20]+)\\s+(?<gender>[^\\x20]*)\\s+[A-Z\\(\\)]*\\s+[0-9]{12}");
                if (match.Success)
                {
                    string month = PadToTwo(match.Groups["month"].Value);
                    string genderCode = match.Groups["gender"].Value;
                    string year = match.Groups["year"].Value;
                    // An empty gender group or any unlisted code throws KeyNotFoundException here.
                    string gender = GenderCodes[genderCode.ToUpperInvariant()];
                    value = year + gender + month;
                }
            }

            // Add would throw on a repeated key, but MapFields calls this only for targets not yet
            // in J0W.
            this.J0W.Add(key, value);
        }
    }
}
