namespace dVD
{
    /// <summary>
    /// Dictionary keys of the MRZ plugin parsers: AAMVA DL/ID element ids, or a readable key where
    /// the standard has none.
    /// </summary>
    internal static class XVW
    {
        public const string A1Q = "DCS";
        public const string g1s = "DAC";
        public const string P1J = "DAD";
        public const string T2B = "DAA";
        public const string t2v = "PreviousLastName";
        public const string R1k = "DAQ";
        public const string t1Z = "IdNumber";
        public const string B2z = "DBB";
        public const string e19 = "DBA";
        public const string b17 = "OptionalData";
        public const string o2K = "DCG";
    }
}
