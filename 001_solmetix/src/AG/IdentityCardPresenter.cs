using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using AG.Functional;
using AG.IDFormatValidity;

namespace AG
{
    /// <summary>
    /// A parsed card: the raw fields a parser wrote, turned into typed fields.
    /// </summary>
    /// <remarks>
    /// Every parser family writes its dictionary with its own key constants. Most use the AAMVA
    /// DL/ID element ids as key values (DCS family name, DAC first name, DAQ licence number, ...),
    /// or readable keys where the standard has no element; the MRZ reader's Tags are readable
    /// names, read beside the element ids. So this one mapping, in the constructor, serves all of
    /// them. A field the dictionary does not give holds
    /// no value (never a null field); a few are inferred from other fields.
    /// </remarks>
    public partial class IdentityCardPresenter : ISupportedFields
    {
        /// <summary>
        /// The date forms the parsers write: AAMVA MMDDCCYY (U.S.) and CCYYMMDD (Canada), and the
        /// yyyy/MM/dd of the AG magnetic-stripe parsers. A Canadian date never reads as a U.S. one,
        /// since its first two digits (the century) are no month.
        /// </summary>
        private static readonly string[] DateFormats = { "MMddyyyy", "yyyyMMdd", "yyyy/MM/dd" };

        /// <summary>
        /// Canadian province and territory codes (with the older NF and PQ); any other two-letter
        /// jurisdiction is taken as a U.S. one.
        /// </summary>
        private static readonly string[] CanadianJurisdictions =
            { "AB", "BC", "MB", "NB", "NF", "NL", "NS", "NT", "NU", "ON", "PE", "PQ", "QC", "SK", "YT" };

        /// <summary>
        /// Separators of the parts of a full name (AAMVA DAA: family, given, middle).
        /// </summary>
        private static readonly char[] NameSeparators = { ',', '$', '@', ' ' };

        /// <summary>
        /// Characters trimmed from the ends of a name or a name part.
        /// </summary>
        public static readonly char[] TrimChars = { ' ', '\t', ',', '$', '@', '.' };

        private readonly Dictionary<string, string> fields;

        public IdentityCardPresenter(Dictionary<string, string> fields, string cardType = "")
        {
            this.fields = fields;

            FullName = Text("DAA");
            LastName = Text("DCS", "DAB", "DocumentName");
            FirstName = Text("DAC", "DCT", "DocumentFirstName");
            MiddleName = Text("DAD", "Fullname");
            NameSuffix = Text("DCU", "DAE");
            NamePrefix = Text("DAF");
            // A card that gives only the full name: its parts in AAMVA order.
            var nameParts = FullName.Value == null
                ? new string[0]
                : CleanFullName(FullName.Value).Split(NameSeparators, 3, StringSplitOptions.RemoveEmptyEntries);
            if (LastName.Value == null && nameParts.Length > 0) LastName = IDCardHelper.AsInferred(nameParts[0].Trim(TrimChars));
            if (FirstName.Value == null && nameParts.Length > 1) FirstName = IDCardHelper.AsInferred(nameParts[1].Trim(TrimChars));
            if (MiddleName.Value == null && nameParts.Length > 2) MiddleName = IDCardHelper.AsInferred(nameParts[2].Trim(TrimChars));

            Address1 = Text("DAG");
            Address2 = Text("DAH");
            City = Text("DAI");
            PostalCode = Text("DAK");
            // The issuer and the jurisdiction stand in for each other.
            var issuedBy = Text("IssuedBy");
            var jurisdictionCode = Text("DAJ");
            IssuedBy = issuedBy.Value == null && jurisdictionCode.Value != null ? IDCardHelper.AsInferred(jurisdictionCode.Value) : issuedBy;
            JurisdictionCode = jurisdictionCode.Value == null && issuedBy.Value != null ? IDCardHelper.AsInferred(issuedBy.Value) : jurisdictionCode;
            Country = Text("DCG", "DocumentCountryCode");
            CountryCode = Text("DCG", "DocumentCountryCode");
            if (CountryCode.Value == null && JurisdictionCode.Value != null && JurisdictionCode.Value.Length == 2)
                CountryCode = IDCardHelper.AsInferred(CanadianJurisdictions.Contains(JurisdictionCode.Value.ToUpperInvariant()) ? "CAN" : "USA");

            LicenseNumber = Text("DAQ", "IssuerOrgCode");
            IIN = Text("IIN", "IssuerIdentificationNumberIIN");
            AAMVAVersion = Text("AAMVAVersion", "AAMVA_VERSION");
            DocumentType = Text("DocumentType", "DLDCSSubfileType");
            if (DocumentType.Value == null && !string.IsNullOrEmpty(cardType)) DocumentType = IDCardHelper.AsInferred(cardType);
            var specification = Text("Specification");
            Specification = specification.Value == null ? null : specification;

            ExpirationDate = Date("DBA", "DocExpiredDate");
            Birthdate = Date("DBB", "Birthdate");
            IssueDate = Date("DBD");
            CardRevisionDate = Date("DDB");
            HAZMATExpDate = Date("DDC");

            ClassificationCode = Text("DCA", "DAR");
            RestrictionCode = Text("DCB", "DAS");
            EndorsementsCode = Text("DCD", "DAT");
            VehicleClassCode = Text("DCM");
            VehicleClassCodeDescription = Text("DCP");
            EndorsementCodeDescription = Text("DCQ");
            RestrictionCodeDescription = Text("DCR");

            Gender = Text("DBC");
            EyeColor = Text("DAY");
            HairColor = Text("DAZ");
            Race = Text("DCL");
            Height = Text("DAU");
            HeightType = GetHeightType(Height.Value);
            WeightLBS = Text("DAW");
            WeightKG = Text("DAX");
            // Weight is given in one unit; the other is worked out (1 lb = 0.45359237 kg).
            double weight;
            if (WeightKG.Value == null && WeightLBS.Value != null && double.TryParse(WeightLBS.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out weight))
                WeightKG = IDCardHelper.AsInferred(Math.Round(weight * 0.45359237).ToString(CultureInfo.InvariantCulture));
            if (WeightLBS.Value == null && WeightKG.Value != null && double.TryParse(WeightKG.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out weight))
                WeightLBS = IDCardHelper.AsInferred(Math.Round(weight / 0.45359237).ToString(CultureInfo.InvariantCulture));
            WeightType = WeightLBS.Value != null ? WeightValueType.ExactValue
                : Text("DCE").Value != null ? WeightValueType.Range
                : WeightValueType.Empty;

            ComplianceType = Character("DDA");
            // DDA "F": the card fully complies with REAL ID; "N": it does not.
            RealId = ComplianceType.Value == 'F' ? IDCardHelper.AsInferred<bool?>(true)
                : ComplianceType.Value == 'N' ? IDCardHelper.AsInferred<bool?>(false)
                : Absent<bool?>();
            LimitedDurationDocument = Flag("DDD");
            OrganDonor = Flag("DDK");
            Veteran = Flag("DDL");
            // The rule of the card's issuer (by its code) corrects the fields it knows.
            App.Rules.Core.CardRules.Apply(this);
        }

        #region ISupportedFields

        public IDCardField<string> Address1 { get; internal set; }
        public IDCardField<string> Address2 { get; }
        public IDCardField<DateTime?> Birthdate { get; }
        public IDCardField<string> City { get; }
        public IDCardField<string> ClassificationCode { get; }
        public IDCardField<string> Country { get; }
        public IDCardField<string> CountryCode { get; }
        public IDCardField<string> DocumentType { get; }
        public IDCardField<string> EndorsementsCode { get; }
        public IDCardField<DateTime?> ExpirationDate { get; }
        public IDCardField<string> EyeColor { get; }
        public IDCardField<string> FirstName { get; internal set; }
        public IDCardField<string> FullName { get; }
        public IDCardField<string> Gender { get; }
        public IDCardField<string> HairColor { get; }
        public IDCardField<string> Height { get; }
        public IDCardField<string> IIN { get; }
        public IDCardField<DateTime?> IssueDate { get; }
        public IDCardField<string> IssuedBy { get; }
        public IDCardField<string> JurisdictionCode { get; }
        public IDCardField<string> LastName { get; internal set; }
        public IDCardField<string> LicenseNumber { get; internal set; }
        public IDCardField<string> MiddleName { get; internal set; }
        public IDCardField<string> NamePrefix { get; }
        public IDCardField<string> NameSuffix { get; }
        public IDCardField<string> PostalCode { get; }
        public IDCardField<string> Race { get; }
        public IDCardField<string> RestrictionCode { get; }
        public IDCardField<string> WeightKG { get; }
        public IDCardField<string> WeightLBS { get; }
        public IDCardField<bool?> Veteran { get; }
        public IDCardField<bool?> OrganDonor { get; }
        public IDCardField<bool?> LimitedDurationDocument { get; }
        public IDCardField<DateTime?> HAZMATExpDate { get; }
        public IDCardField<DateTime?> CardRevisionDate { get; }
        public IDCardField<char?> ComplianceType { get; }
        public IDCardField<string> RestrictionCodeDescription { get; }
        public IDCardField<string> EndorsementCodeDescription { get; }
        public IDCardField<string> VehicleClassCodeDescription { get; }
        public IDCardField<string> VehicleClassCode { get; }
        public IDCardField<bool?> RealId { get; }

        /// <summary>
        /// Set by the dispatcher to the type of the parser whose result won.
        /// </summary>
        public ParserType ParserType { get; set; }

        #endregion

        public IDCardField<string> AAMVAVersion { get; }

        /// <summary>
        /// The "Specification" field, or null until the dispatcher sets it.
        /// </summary>
        public IDCardField<string> Specification { get; set; }

        public IDCardField<Guid> ParserGuid { get; set; }

        /// <summary>
        /// The raw fields the parser wrote.
        /// </summary>
        public IDictionary<string, string> ParsedFields
        {
            get { return fields; }
        }

        /// <summary>
        /// Findings the parser made while reading the barcode, added to the validation results.
        /// </summary>
        public List<LicenseAnalyzerResult> ValidCodesAfterParse { get; set; }

        public HeightValueType HeightType { get; }

        public WeightValueType WeightType { get; }

        /// <summary>
        /// The value of the first of <paramref name="keys"/> the parser wrote, or an empty string.
        /// </summary>
        public string GetField(string[] keys)
        {
            return Find(keys) ?? string.Empty;
        }

        /// <summary>
        /// A full name with its runs of blanks made single and its ends trimmed.
        /// </summary>
        public static string CleanFullName(string fullName)
        {
            return Regex.Replace(fullName, @"\s+", " ").Trim(TrimChars);
        }

        private string Find(string[] keys)
        {
            string value;
            foreach (var key in keys)
            {
                if (fields.TryGetValue(key, out value) && !string.IsNullOrEmpty(value))
                    return value;
            }
            return null;
        }

        private static IDCardField<T> Absent<T>()
        {
            return new IDCardField<T>(default(T), false, false);
        }

        private static IDCardField<T> Encoded<T>(T value)
        {
            return new IDCardField<T>(value, true, false);
        }

        private IDCardField<string> Text(params string[] keys)
        {
            var value = Find(keys);
            return value == null ? Absent<string>() : Encoded(value);
        }

        private IDCardField<DateTime?> Date(params string[] keys)
        {
            var value = Find(keys);
            DateTime date;
            if (value != null && DateTime.TryParseExact(value.Trim(), DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return Encoded<DateTime?>(date);
            return Absent<DateTime?>();
        }

        private IDCardField<char?> Character(params string[] keys)
        {
            var value = Find(keys);
            return value == null ? Absent<char?>() : Encoded<char?>(value.Trim().FirstOrDefault());
        }

        /// <summary>
        /// AAMVA flags: "1" yes, "0" no (Y and N are read as well).
        /// </summary>
        private IDCardField<bool?> Flag(params string[] keys)
        {
            switch ((Find(keys) ?? string.Empty).Trim().ToUpperInvariant())
            {
                case "1":
                case "Y":
                    return Encoded<bool?>(true);
                case "0":
                case "N":
                    return Encoded<bool?>(false);
                default:
                    return Absent<bool?>();
            }
        }

        /// <summary>
        /// "5-10" or 5'10" feet and inches; "70 IN" inches, "070 IN" inches with a leading zero;
        /// "178 CM" centimetres, "178" centimetres without the unit.
        /// </summary>
        private static HeightValueType GetHeightType(string height)
        {
            if (height == null) return HeightValueType.NotSet;
            var text = height.Trim().ToUpperInvariant();
            if (text.Length == 0) return HeightValueType.Empty;
            if (text.Contains("-") || text.Contains("'")) return HeightValueType.Foot;
            if (text.EndsWith("CM")) return HeightValueType.Centimeter;
            if (text.EndsWith("IN") || text.EndsWith("\""))
                return text.StartsWith("0") ? HeightValueType.InchFirstSymbolZero : HeightValueType.Inch;
            if (text.All(char.IsDigit)) return HeightValueType.CentimeterWithOutUnit;
            return HeightValueType.NotSet;
        }
    }
}
