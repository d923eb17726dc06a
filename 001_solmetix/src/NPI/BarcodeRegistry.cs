using System;
using System.Collections.Generic;
using AG;

namespace NPI
{
    /// <summary>
    /// The issuer registry: one entry per issuer (IIN, abbreviation, name, ZIP range, country),
    /// read by hVj from the issuer table. The code lists and versions of an entry load on first use.
    /// </summary>
    internal static class BarcodeRegistry
    {
        public static List<State> WVR = new List<State>();
        /// <summary>
        /// Versions not tied to an issuer, and the barcode sizes per series. Nothing fills them here.
        /// </summary>
        public static List<AAMVAVersion> iVL = new List<AAMVAVersion>();
        public static List<BarcodeParameters> BarcodeParameterses = new List<BarcodeParameters>();

        /// <summary>
        /// Index of the issuer with this abbreviation, or -1 when it is not in the registry.
        /// </summary>
        public static int qVw(string issuedBy)
        {
            return WVR.FindIndex(s => s.Prefix == issuedBy);
        }

        /// <summary>
        /// Tab-separated lines: IIN, abbreviation and name, then optional zip min, zip max and
        /// country. Shorter lines are skipped.
        /// </summary>
        public static void hVj()
        {
            foreach (var line in AamvaParserResources.dliin.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                var arr = line.Trim().Split('\t');
                if (arr.Length >= 3)
                    WVR.Add(new State
                    {
                        IIN = arr[0],
                        Prefix = arr[1],
                        Name = arr[2],
                        ZipMin = arr.Length >= 4 ? arr[3] : string.Empty,
                        ZipMax = arr.Length >= 5 ? arr[4] : string.Empty,
                        Country = arr.Length >= 6 ? arr[5] : string.Empty
                    });
            }
        }
    }
}
