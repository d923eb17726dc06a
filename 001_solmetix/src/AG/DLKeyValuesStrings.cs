namespace AG
{
    /// <summary>
    /// Dictionary keys of the DLParsers family: AAMVA DL/ID element ids, or a readable key for
    /// the track pieces the standard gives no element id (those reach no presenter property).
    /// </summary>
    internal static class DLKeyValuesStrings
    {
        public const string DLKeyLastName = "DCS";
        public const string DLKeyFirstName = "DAC";
        public const string DLKeyMiddleName = "DAD";
        public const string DLKeyStreet = "DAG";
        public const string DLKeyCity = "DAI";
        public const string DLKeyState = "DAJ";
        public const string DLKeyZipCode = "DAK";
        public const string DLKeyLicenseNumber = "DAQ";
        public const string DLKeyExpirationDate = "DBA";
        public const string DLKeyDob = "DBB";
        public const string DLKeyGender = "DBC";
        public const string DLKeyIssueDate = "DBD";
        public const string DLKeyHeight = "DAU";
        public const string DLKeyWeight = "DAW";
        public const string DLKeyEyeColor = "DAY";
        public const string DLKeyHairColor = "DAZ";
        public const string DLKeyRace = "DCL";
        public const string DLKeyOrganDonor = "DDK";
        public const string DLKeyAddress = "Address";
        public const string DLKeyCityCode = "CityCode";
        public const string DLKeyPostalCode = "PostalCodeExtension";
        public const string DLKeyModel = "Model";
    }
}
