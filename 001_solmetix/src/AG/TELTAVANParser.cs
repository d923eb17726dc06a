namespace AG
{
    /// <summary>
    /// Dictionary keys of the AAMVA 2000 magnetic-stripe parsers (Aamva2000Parser,
    /// Aamva2000CanadaParser, Aamva2000DocumentParser): AAMVA DL/ID element ids, or the
    /// presenter's readable key where the standard has none.
    /// </summary>
    internal static class TELTAVANParser
    {
        public const string DriverName = "DAA";
        public const string LastName = "DCS";
        public const string FirstName = "DAC";
        public const string MiddleName = "DAD";
        public const string Address1Street1 = "DAG";
        public const string City = "DAI";
        public const string State = "DAJ";
        public const string PostalCode = "DAK";
        public const string ExpirationDate = "DBA";
        public const string DateOfBirth = "DBB";
        public const string Gender = "DBC";
        public const string Weight = "DAW";
        public const string HairColor = "DAZ";
        public const string Race = "DCL";
        public const string BirthPlaceState = "DCI";
        public const string CountryIssuer = "DCG";
        public const string CountryResidence = "CountryResidence";
        public const string DocumentNumber = "DAQ";
    }
}
