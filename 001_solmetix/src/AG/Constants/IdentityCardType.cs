namespace AG.Constants
{
    /// <summary>
    /// The card types the MRZ parsers give.
    /// </summary>
    internal static class IdentityCardType
    {
        public const string ACUITY_CARD_TYPE_PASSPORT = "Passport";
        public const string ACUITY_CARD_TYPE_ENHANCED_DRIVERS_LICENSE = "Enhanced Drivers License";
        /// <summary>
        /// Same words as ACUITY_CARD_TYPE_ENHANCED_DRIVERS_LICENSE in another order; the two
        /// strings never compare equal.
        /// </summary>
        public const string ACUITY_CARD_TYPE_DRIVERS_LICENSE_ENHANCED = "Drivers License Enhanced";
        public const string ACUITY_CARD_TYPE_DRIVERS_LICENSE_DETAILED = "Drivers License Detailed";
        public const string ACUITY_CARD_TYPE_DRIVERS_LICENSE_1975 = "Drivers License 1975";
        public const string ACUITY_CARD_TYPE_DRIVERS_LICENSE_1996 = "Drivers License 1996";
        public const string ACUITY_CARD_TYPE_DRIVERS_LICENSE_NO = "Drivers License NO";
        public const string ACUITY_CARD_TYPE_VIC_VA = "Veteran Identity Card";
    }
}
