namespace AG
{
    /// <summary>
    /// Dictionary keys of the Gt2 PDF417 parser. The member names do not say what the keys hold:
    /// the values are those of the same steps in AAMVACommon (its literal keys, or the AAMVA DL/ID
    /// element id), so the presenter reads both parsers' dictionaries alike.
    /// </summary>
    internal static class FieldConstant
    {
        public const string FirstName = "AAMVAVersion";
        public const string Format = "NumberOfDataEntries";
        public const string Version = "IssuerIdentificationNumberIIN";
        public const string State = "DLDCSSubfileType";
        public const string SecondName = "Data";
        public const string InventoryControlN = "JurisdictionVersionNumber";
        public const string IssuedBy = "IssuedBy";
        public const string JurisdictionCode = "DAJ";
        public const string JurisdictionCountry = "DCG";
        /// <summary>
        /// An error code, not a key.
        /// </summary>
        public const string AuthenticityMayBeCompromise = "AuthenticityMayBeCompromise";

        internal static class SubfileType
        {
            public const string ID = "ID";
            public const string ZC = "ZC";
            /// <summary>
            /// The four fields AAMVACommon.AdjustNACustomerID cleans: licence number, inventory
            /// control number, VIN and vehicle categories.
            /// </summary>
            public const string ZCS = "DAQ";
            public const string ZCWhite = "DCK";
            public const string ZCDollar = "VIN";
            public const string ZCRed = "DCA";
        }
    }
}
