using System.Collections.Generic;
using AG;

namespace NPI
{
    internal static partial class BarcodeRegistry
    {
        /// <summary>
        /// Versions not tied to an issuer, and the barcode sizes per series; both start empty.
        /// </summary>
        public static List<AAMVAVersion> AAMVAVersions = new List<AAMVAVersion>();
        public static List<BarcodeParameters> BarcodeParameterses = new List<BarcodeParameters>();
    }
}
