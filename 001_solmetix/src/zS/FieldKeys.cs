namespace zS
{
    /// <summary>
    /// Dictionary keys of the country, health-card, table-driven and AAMVA 2000 parsers: AAMVA DL/ID
    /// element ids, or a readable key where the standard has none. Every parser adds each key once,
    /// so keys one parser uses together are distinct.
    /// </summary>
    internal static class FieldKeys
    {
        public const string FullName = "DAA";
        public const string LastName = "DCS";
        public const string FirstName = "DAC";
        public const string MiddleName = "DAD";
        public const string Address1 = "DAG";
        public const string PostalCode = "DAK";
        public const string LicenseNumber = "DAQ";
        public const string ExpirationDate = "DBA";
        public const string Birthdate = "DBB";
        public const string IssueDate = "DBD";
        public const string Gender = "DBC";
        public const string EyeColor = "DAY";
        public const string Height = "DAU";
        public const string Weight = "DAW";
        public const string HairColor = "DAZ";
        public const string DocumentDiscriminator = "DCF";
        public const string Country = "DCG";
        public const string IssuedBy = "IssuedBy";
        public const string DocumentType = "DocumentType";
        public const string Nationality = "Nationality";
        public const string CardNumber = "CardNumber";
        public const string PersonalNumber = "PersonalNumber";
        public const string DocumentTypeNumber = "DocumentTypeNumber";
        public const string OptionalData = "OptionalData";
        public const string Header = "Header";
        public const string Version = "Version";
        public const string JurisdictionVersion = "JurisdictionVersion";
    }
}
