namespace AG
{
    /// <summary>
    /// The issuer and code tables the registry and its entries read (AAMVA DL/ID card design
    /// standard: the standard class, endorsement and restriction codes).
    /// </summary>
    internal static partial class AamvaParserResources
    {
        /// <summary>
        /// IIN, jurisdiction code, name, ZIP min, ZIP max, country; one issuer a line. None are
        /// listed.
        /// </summary>
        internal static readonly string dliin = "";

        /// <summary>
        /// Heights are "NNN in" or "NNN cm" (6 characters) for every issuer, the loader's default.
        /// </summary>
        internal static readonly string HeightValueLength = "";

        /// <summary>
        /// "year\tversions" lines per issuer; there are none, so no issuer lists versions by year.
        /// </summary>
        internal static string GetValidAAMVAVersionsForState(string prefix)
        {
            return "";
        }

        internal static string GetClassificationCodeForState(string prefix)
        {
            return "A\nB\nC\nD\nM";
        }

        internal static string GetVehicleClassCodeForState(string prefix)
        {
            return "A\nB\nC\nD\nM";
        }

        internal static string GetEndorsementsCodeForState(string prefix)
        {
            return "H\nN\nP\nS\nT\nX";
        }

        internal static string GetRestrictionCodeForState(string prefix)
        {
            return "B\nC\nD\nE\nF\nG\nH\nI\nJ\nK\nL\nM\nN\nO\nV\nW";
        }
    }
}
