using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace AG
{
    /// <summary>
    /// Patterns and codes of the AAMVA DL/ID 2000 magnetic stripe (public layout): track 1
    /// "%" jurisdiction(2) city(≤13) "^" (absent after a full-length city) name(≤35, family$given$middle$suffix) "^" address(≤29) "^";
    /// track 2 ";" IIN(6) licence number(≤13) "=" expiry YYMM, birth date CCYYMMDD; track 3 "%" or
    /// "#", template and security versions(2), postal code(11), class(2), restrictions(10),
    /// endorsements(4), sex(1), height(3), weight(3), hair(3), eyes(3).
    /// </summary>
    internal static class FieldValueValidator
    {
        /// <summary>Track 1; each group is named by the AAMVA element id of its field.</summary>
        public const string Track1Regex = @"%(?<DAJ>[A-Z]{2})(?<DAI>[^\^]{1,13})\^?(?<DAA>(?<DCS>[^$\^]*)\$?(?<DAC>[^$\^]*)\$?(?<DAD>[^$\^]*)\$?(?<DCU>[^$\^]*))\^(?<DAG>[^\^?]*)";
        /// <summary>Track 2: licence number DAQ, expiry year and month, birth date DBB and its month and day.</summary>
        public const string Track2Regex = @";(?<IIN>6\d{5})(?<DAQ>[^=]{1,13})=(?<yy>\d{2})(?<mm>\d{2})(?<DBB>\d{4}(?<bm>\d{2})(?<bd>\d{2}))";
        /// <summary>Track 3; each group is named by the AAMVA element id of its field.</summary>
        public const string Track3Regex = @"[%#](?<ver>\w{2})(?<DAK>[0-9A-Z ]{11})(?<DCA>[0-9A-Z ]{2})(?<DCB>[0-9A-Z ]{10})(?<DCD>[0-9A-Z ]{4})(?<DBC>[0-9A-Z ])(?<DAU>[0-9 ]{3})(?<DAW>[0-9 ]{3})(?<DAZ>[A-Z ]{3})(?<DAY>[A-Z ]{3})";

        public const string LicenseNumberRegex = @";6\d{5}(?<DriverLicenseNr>[^=]{1,13})=";
        public const string LicenseNumberReplaceRegex = @"[^A-Z0-9]";
        public const string LicenseNumberCheckRegex = @"^[A-Z0-9]{1,13}$";
        public const string NonLicenseNumbers = @"DD\dDD\dDE\d";
        public const string PhoneRegex = @"\d{3}\D?\d{3}\D?\d{4}";
        public const string CityRegex = @"%[A-Z]{2}([^\^]{1,13})\^?";
        public const string StreetAddressRegex = @"%[A-Z]{2}[^\^]{0,13}\^?[^\^]*\^([^\^?]*)";
        /// <summary>Expiry year, expiry month, birth month, birth day.</summary>
        public const string DateRegex = @"=(\d{2})(\d{2})\d{4}(\d{2})(\d{2})";
        public const string DoBRegex = @"=\d{4}(\d{4})(\d{4})";
        public const string IssueDateRegex = @"DBD(?<Year>\d{4})(?<Month>\d{2})(?<Day>(\d{2}))";
        public const string GenderRegex = @"DBC(\d)";
        public const string ZipRegex = @"^[%#].{2}([0-9A-Z]{5,9})";
        public const string ZipPlusFourRegex = @"^[%#].{2}(?<zip>\d{9}|\d{5})";
        public const string ZipPlusFourGroupName = "zip";
        public const string ZipCodeSeparator = "-";
        public const string ElementIDStrRegex = @"^[%#](?<ElementIDStr>[^?]*)";
        public const string DigitalGroupRegex = @"^\d{3}$";
        public const string ColorRegex = @"^[A-Z]{3}$";
        public const string XRegex = "X";

        /// <summary>Expiry months with a meaning of their own: never expires, end of the birth month, on the birthday.</summary>
        public const string NonExpiringMonthCode = "77";
        public const string MonthEndExpirationCode = "88";
        public const string FullDateExpirationCode = "99";
        public const string DLDataFormat = "yyyyMMdd";

        /// <summary>
        /// The trimmed text of <paramref name="group"/> in the first match, or an empty string.
        /// </summary>
        internal static string Find(string text, string pattern, string group)
        {
            return Regex.Match(text, pattern).Groups[group].Value.Trim();
        }

        /// <summary>
        /// The expiry of track 2 as <see cref="DLDataFormat"/>, or an empty string: month 77 never
        /// expires (DateTime.MaxValue), 88 runs to the end of the birth month (the first day after
        /// it), 99 ends on the birthday, any other month on the birth day of that month. The
        /// two-digit year is widened by <paramref name="twoDigitYearMax"/> when it lies in 99..9999.
        /// </summary>
        internal static string ExpirationDate(string track2, int twoDigitYearMax)
        {
            var m = Regex.Match(track2, Track2Regex);
            if (!m.Success) return string.Empty;
            var calendar = new GregorianCalendar();
            if (twoDigitYearMax >= 99 && twoDigitYearMax <= 9999) calendar.TwoDigitYearMax = twoDigitYearMax;
            var year = calendar.ToFourDigitYear(int.Parse(m.Groups["yy"].Value)).ToString(CultureInfo.InvariantCulture);
            var month = m.Groups["mm"].Value;
            var birthMonth = m.Groups["bm"].Value;
            DateTime date;
            if (month == NonExpiringMonthCode) return DateTime.MaxValue.ToString(DLDataFormat);
            if (month == MonthEndExpirationCode)
                return DateTimeExtension.TryParseExact(year + birthMonth + "1", DLDataFormat, null, DateTimeStyles.None, out date) ? date.AddMonths(1).ToString(DLDataFormat) : string.Empty;
            if (month == FullDateExpirationCode) month = birthMonth;
            var day = DateTimeExtension.ValidateDaysInMonth(year, month, m.Groups["bd"].Value);
            return DateTimeExtension.TryParseExact(year + month + day, DLDataFormat, null, DateTimeStyles.None, out date) ? date.ToString(DLDataFormat) : string.Empty;
        }
    }
}
