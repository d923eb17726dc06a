namespace zS
{
    /// <summary>
    /// Item keys of LVf.XV5: AAMVA element ids where its comments name the field; the others keep
    /// their own name as key (they reach no card property).
    /// </summary>
    internal static class W8
    {
        public const string Pkn = "DBA";
        public const string rkC = "DBB";
        public const string ak6 = "DBC";
        public const string Hk3 = "DAY";
        public const string zkx = "DAU";
        public const string rko = "DAW";
        public const string okw = "DAZ";
        public const string Nkr = "DCS";
        public const string rkd = "DAC";
        public const string rkb = "DAK";
        public const string Mky = "Mky";
        public const string hkF = "hkF";
        public const string PkY = "PkY";
        public const string rkt = "rkt";
    }
}
