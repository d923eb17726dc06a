namespace AAMVA
{
    /// <summary>
    /// Dictionary keys of the AAMVA.License parsers, also read by the PDF417 parsers: AAMVA DL/ID
    /// element ids, or a readable key where the standard has none.
    /// </summary>
    internal static class Fields
    {
        public const string Document = "DAQ";
        public const string MiddleName = "DAD";
        public const string FirstName = "DAC";
        public const string LastName = "DCS";
        public const string AddressPostalCode = "DAK";
        public const string AddressStreet1 = "DAG";
        public const string AddressStreet2 = "DAH";
        public const string AddressCity = "DAI";
        public const string AddressState = "DAJ";
        public const string DateOfBirth = "DBB";
        public const string ExpireDate = "DBA";
        public const string IssueDate = "DBD";
        public const string Sex = "DBC";
        public const string EyeColor = "DAY";
        public const string Height = "DAU";
        public const string JurisdictionVehicleClass = "DCA";
        public const string JurisdictionVehicleClassDescription = "DCP";
        public const string Categories = "DCA";
        public const string VIN = "VIN";
    }
}
