namespace AG.AamvaPDF417
{
    /// <summary>
    /// Keys of PDF417 fields a card must contain: AAMVA DL/ID element ids.
    /// </summary>
    internal static class Fields_MustBeContained
    {
        public const string LicenseNumber = "DAQ";
        public const string InventoryControlNumber = "DCK";
    }
}
