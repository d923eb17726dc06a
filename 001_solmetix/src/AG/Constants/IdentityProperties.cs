namespace AG.Constants
{
    /// <summary>
    /// Dictionary keys of the card properties the MRZ parsers set; the card type is the
    /// presenter's DocumentType.
    /// </summary>
    internal static class IdentityProperties
    {
        public const string IDENTITY_PROPERTY_KEY_CARD_TYPE_ID = "DocumentType";
    }
}
