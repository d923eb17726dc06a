namespace AG.Constants
{
    /// <summary>
    /// Dictionary keys of the AG magnetic-stripe parsers. The values are the AAMVA DL/ID element
    /// ids (or the presenter's readable key where the standard has none), so the presenter reads
    /// these keys like those of every other parser family.
    /// </summary>
    internal static class Id
    {
        public const string LicenceNumber = "DAQ";
        public const string FullName = "DAA";
        public const string SurName = "DCS";
        public const string FirstNameAndNames = "DAC";
        public const string MiddleName = "DAD";
        public const string NameSuffix = "DCU";
        public const string Address = "DAG";
        public const string City = "DAI";
        public const string PostCode = "DAK";
        public const string State = "DAJ";
        public const string DOB = "DBB";
        public const string DateOfExpiration = "DBA";
        public const string DocumentClass = "DCA";
        public const string Restrictions = "DCB";
        public const string Endorsements = "DCD";
        public const string Sex = "DBC";
        public const string DocumentID = "DocumentType";
    }
}
