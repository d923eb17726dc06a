using System;

namespace AG
{
    /// <summary>
    /// A parsed card as plain values, filled from an <see cref="IdentityCardPresenter"/> by
    /// <see cref="SmartCopy.CopyProperties{T}"/>.
    /// </summary>
    public class AamvaCard
    {
        public string Specification { get; set; }
        public string FullName { get; set; }
        public string MiddleName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string NamePrefix { get; set; }
        public string NameSuffix { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string JurisdictionCode { get; set; }
        public string PostalCode { get; set; }
        public string CountryCode { get; set; }
        public string LicenseNumber { get; set; }
        public string IssuedBy { get; set; }
        public string IIN { get; set; }
        public string DocumentType { get; set; }
        public string EndorsementsCode { get; set; }
        public string ClassificationCode { get; set; }
        public string RestrictionCode { get; set; }
        public string Gender { get; set; }
        public string EyeColor { get; set; }
        public string HairColor { get; set; }
        public string Height { get; set; }
        /// <summary>
        /// Both weights stay as text; neither is derived from the other in this class.
        /// </summary>
        public string WeightLBS { get; set; }
        public string WeightKG { get; set; }
        public string Race { get; set; }
        /// <summary>
        /// Nullable, so a date the card does not carry can stay null instead of a default DateTime.
        /// </summary>
        public DateTime? ExpirationDate { get; set; }
        public DateTime? Birthdate { get; set; }
        public DateTime? IssueDate { get; set; }
    }
}
