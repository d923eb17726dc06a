namespace Plugins
{
    /// <summary>
    /// Dictionary keys of the MRZ plugin parsers: AAMVA DL/ID element ids, or a readable key where
    /// the standard has none.
    /// </summary>
    internal static class MrzFieldKeys
    {
        public const string LastName = "DCS";
        public const string FirstName = "DAC";
        public const string MiddleName = "DAD";
        public const string FullName = "DAA";
        public const string PreviousLastName = "PreviousLastName";
        public const string LicenseNumber = "DAQ";
        public const string IdNumber = "IdNumber";
        public const string Birthdate = "DBB";
        public const string ExpirationDate = "DBA";
        public const string OptionalData = "OptionalData";
        public const string Country = "DCG";
    }
}
