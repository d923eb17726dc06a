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
        public const string AddressPostalCode = "DAK";
        public const string DateOfBirth = "DBB";
        public const string ExpireDate = "DBA";
        public const string JurisdictionVehicleClass = "DCA";
        public const string Categories = "DCA";
        public const string VIN = "VIN";
    }
}
