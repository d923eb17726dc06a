/*
 * Declares the read-only contract for the field values a parsed identity card exposes, each
 * wrapped in IDCardField<T> and marked with DataMember for data-contract serialization. Dates and
 * flags use nullable types, so a field can hold no value, and ParserType is exposed alongside the
 * fields. ILicenseAnalyzer.Run and ILicenseChecker.Check both take an ISupportedFields as their
 * input.
 */
using System;
using System.Runtime.Serialization;

namespace AG
{
    public interface ISupportedFields
    {
        /// <summary>
        /// Besides DataMember, some members carry an Address, Name or Document marker attribute.
        /// Fields such as Birthdate, IIN and Gender carry none, so any selection by these markers
        /// leaves them out.
        /// </summary>
        [DataMember] [Address] IDCardField<string> Address1 { get; }
        [DataMember] [Address] IDCardField<string> Address2 { get; }
        [DataMember] IDCardField<DateTime?> Birthdate { get; }
        [DataMember] [Address] IDCardField<string> City { get; }
        [DataMember] IDCardField<string> ClassificationCode { get; }
        [DataMember] [Address] IDCardField<string> Country { get; }
        [DataMember] [Address] IDCardField<string> CountryCode { get; }
        [DataMember] IDCardField<string> DocumentType { get; }
        [DataMember] IDCardField<string> EndorsementsCode { get; }
        [DataMember] [Document] IDCardField<DateTime?> ExpirationDate { get; }
        [DataMember] IDCardField<string> EyeColor { get; }
        [DataMember] [Name] IDCardField<string> FirstName { get; }
        [DataMember] [Name] IDCardField<string> FullName { get; }
        [DataMember] IDCardField<string> Gender { get; }
        [DataMember] IDCardField<string> HairColor { get; }
        [DataMember] IDCardField<string> Height { get; }
        [DataMember] IDCardField<string> IIN { get; }
        [DataMember] [Document] IDCardField<DateTime?> IssueDate { get; }
        [DataMember] IDCardField<string> IssuedBy { get; }
        [DataMember] [Address] IDCardField<string> JurisdictionCode { get; }
        [DataMember] [Name] IDCardField<string> LastName { get; }
        [DataMember] [Document] IDCardField<string> LicenseNumber { get; }
        [DataMember] [Name] IDCardField<string> MiddleName { get; }
        [DataMember] [Name] IDCardField<string> NamePrefix { get; }
        [DataMember] [Name] IDCardField<string> NameSuffix { get; }
        [DataMember] [Address] IDCardField<string> PostalCode { get; }
        [DataMember] IDCardField<string> Race { get; }
        [DataMember] IDCardField<string> RestrictionCode { get; }
        [DataMember] IDCardField<string> WeightKG { get; }
        [DataMember] IDCardField<string> WeightLBS { get; }
        /// <summary>
        /// The yes/no flags are bool? and ComplianceType is char?, so each can stay unset instead
        /// of defaulting to false or '\0'.
        /// </summary>
        [DataMember] IDCardField<bool?> Veteran { get; }
        [DataMember] IDCardField<bool?> OrganDonor { get; }
        [DataMember] IDCardField<bool?> LimitedDurationDocument { get; }
        [DataMember] IDCardField<DateTime?> HAZMATExpDate { get; }
        [DataMember] IDCardField<DateTime?> CardRevisionDate { get; }
        [DataMember] IDCardField<char?> ComplianceType { get; }
        /// <summary>
        /// These description fields sit beside the raw RestrictionCode, EndorsementsCode and
        /// VehicleClassCode values.
        /// </summary>
        [DataMember] IDCardField<string> RestrictionCodeDescription { get; }
        [DataMember] IDCardField<string> EndorsementCodeDescription { get; }
        [DataMember] IDCardField<string> VehicleClassCodeDescription { get; }
        [DataMember] IDCardField<string> VehicleClassCode { get; }
        [DataMember] IDCardField<bool?> RealId { get; }

        /// <summary>
        /// ParserType is a plain value, not wrapped in IDCardField like the other members.
        /// </summary>
        [DataMember] ParserType ParserType { get; }
    }
}
