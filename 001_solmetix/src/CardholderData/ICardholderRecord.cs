/*
 * Internal read-only shape of a cardholder record. Every property is a string except the IsSponsor
 * flag, and each one carries a SupportedVersions attribute listing the record versions that
 * include it.
 */
namespace CardholderData
{
    internal interface ICardholderRecord
    {
        /// <summary>
        /// SupportedVersions takes an int array of version numbers. Every member lists 1, 2 and 3
        /// except ExpiryDate.
        /// </summary>
        [SupportedVersions(new int[] { 1, 2, 3 })]
        bool IsSponsor { get; }

        [SupportedVersions(new int[] { 1, 2, 3 })]
        string Name { get; }

        [SupportedVersions(new int[] { 1, 2, 3 })]
        string Cardholder { get; }

        [SupportedVersions(new int[] { 1, 2, 3 })]
        string Address { get; }

        [SupportedVersions(new int[] { 1, 2, 3 })]
        string Height { get; }

        [SupportedVersions(new int[] { 1, 2, 3 })]
        string Weight { get; }

        [SupportedVersions(new int[] { 1, 2, 3 })]
        string HairColor { get; }

        [SupportedVersions(new int[] { 1, 2, 3 })]
        string EyeColor { get; }

        /// <summary>
        /// Dates and Age are held as strings, so this interface implies no parsing or format check.
        /// </summary>
        [SupportedVersions(new int[] { 1, 2, 3 })]
        string DateOfBirth { get; }

        [SupportedVersions(new int[] { 1, 2, 3 })]
        string City { get; }

        [SupportedVersions(new int[] { 1, 2, 3 })]
        string State { get; }

        [SupportedVersions(new int[] { 1, 2, 3 })]
        string PostalCode { get; }

        [SupportedVersions(new int[] { 1, 2, 3 })]
        string Street { get; }

        [SupportedVersions(new int[] { 1, 2, 3 })]
        string Phone { get; }

        [SupportedVersions(new int[] { 1, 2, 3 })]
        string Email { get; }

        [SupportedVersions(new int[] { 1, 2, 3 })]
        string Occupation { get; }

        [SupportedVersions(new int[] { 1, 2, 3 })]
        string Nationality { get; }

        [SupportedVersions(new int[] { 1, 2, 3 })]
        string CardIssueDate { get; }

        [SupportedVersions(new int[] { 1, 2, 3 })]
        string CardExpirationDate { get; }

        [SupportedVersions(new int[] { 1, 2, 3 })]
        string Eyes { get; }

        [SupportedVersions(new int[] { 1, 2, 3 })]
        string MaritalStatus { get; }

        [SupportedVersions(new int[] { 1, 2, 3 })]
        string Age { get; }

        /// <summary>
        /// Signature and Photo are strings as well, and their encoding is not fixed here.
        /// </summary>
        [SupportedVersions(new int[] { 1, 2, 3 })]
        string Signature { get; }

        [SupportedVersions(new int[] { 1, 2, 3 })]
        string Photo { get; }

        /// <summary>
        /// ExpiryDate is left out of version 1 and listed only for 2 and 3, next to
        /// CardExpirationDate, which all three versions include.
        /// </summary>
        [SupportedVersions(new int[] { 2, 3 })]
        string ExpiryDate { get; }

        [SupportedVersions(new int[] { 1, 2, 3 })]
        string Notes { get; }

        [SupportedVersions(new int[] { 1, 2, 3 })]
        string Remarks { get; }
    }
}
