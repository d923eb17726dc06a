using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;

namespace AG.aamva_parser {
    [LicenseProvider(typeof(TALNOZO.jBN))]
    public static class Helper {
        /// <summary>
        /// Check if element's code exist and not null
        /// </summary>
        /// <param name="field">parsed aamva field</param>
        /// <param name="fieldId">Element code</param>
        /// <returns>Flag that indicates if element exists</returns>
        public static bool ValidateField(this Dictionary<string, string> field, string fieldId) {
            string code;
	        // A key whose value is null counts as missing.
	        return field.TryGetValue(fieldId, out code) && (code != null);
        }

        /// <summary>
        /// Try find aamva version from barcode data
        /// </summary>
        /// <param name="data">Barcode data</param>
        /// <returns>Aamva Version (null - if not found)</returns>
        public static int? TryFindAamvaVersion(this string data) {
            if (string.IsNullOrWhiteSpace(data)) return null;
            // Newlines become spaces so the six-character wildcard can span header line breaks;
            // e.g. "ANSI 123456" then "08030" gives 8.
            Match m = Regex.Match(data.Replace('\n', ' '), @"ANSI .{6}(\d+)030",
                        RegexOptions.IgnoreCase | RegexOptions.Compiled);
            int aamvaVer = m.Success ? int.Parse(m.Groups[1].Value) : 0;
            // A parsed zero counts as not found.
            if (aamvaVer != 0) return aamvaVer;
            return null;
        }

        /// <summary>
        /// Runs once before any helper is first used; a failed licence check throws, leaving every
        /// helper unusable in this process.
        /// </summary>
        static Helper() {
            LicenseManager.Validate(typeof(Helper));
        }
    }
}
