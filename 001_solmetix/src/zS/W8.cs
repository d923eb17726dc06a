namespace zS
{
    /// <summary>
    /// Dictionary keys of the country, health-card, table-driven and AAMVA 2000 parsers: AAMVA DL/ID
    /// element ids, or a readable key where the standard has none. Every parser adds each key once,
    /// so keys one parser uses together are distinct.
    /// </summary>
    internal static class W8
    {
        public const string Ykl = "DAA";
        public const string HkI = "DCS";
        public const string Nkr = "DCS";
        public const string Tkh = "DAC";
        public const string rkd = "DAC";
        public const string Ykc = "DAD";
        public const string hkF = "DAG";
        public const string rkb = "DAK";
        public const string CkG = "DAQ";
        public const string Pkn = "DBA";
        public const string rkC = "DBB";
        public const string Ckm = "DBD";
        public const string ak6 = "DBC";
        public const string Hk3 = "DAY";
        public const string zkx = "DAU";
        public const string rko = "DAW";
        public const string okw = "DAZ";
        public const string akP = "DCF";
        public const string ykL = "DCG";
        public const string xkS = "IssuedBy";
        public const string lo2 = "DocumentType";
        public const string Mky = "Nationality";
        public const string rkt = "CardNumber";
        public const string gkT = "PersonalNumber";
        public const string mkW = "DocumentTypeNumber";
        public const string PkY = "OptionalData";
        public const string Dj0 = "Header";
        public const string qky = "Version";
        public const string skf = "JurisdictionVersion";
    }
}
