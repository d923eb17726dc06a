using System;
using System.Globalization;

namespace AG
{
    /// <summary>
    /// Date helpers of the magnetic-stripe parsers.
    /// </summary>
    internal static class DateTimeExtension
    {
        /// <summary>
        /// DateTime.TryParseExact that also takes a one-digit day, as the parsers build
        /// "yyyy" + "MM" + "1" for the first day of a month. A null provider is the invariant culture.
        /// </summary>
        internal static bool TryParseExact(string s, string format, IFormatProvider provider, DateTimeStyles style, out DateTime result)
        {
            return DateTime.TryParseExact(s, new[] { format, format.Replace("dd", "d") }, provider ?? CultureInfo.InvariantCulture, style, out result);
        }

        /// <summary>
        /// The day, lowered to the last day of the month when it lies past it (31 in April gives
        /// 30); returned unchanged when year, month or day is no number or the month is no month.
        /// </summary>
        internal static string ValidateDaysInMonth(string year, string month, string day)
        {
            int y, m, d;
            if (int.TryParse(year, out y) && int.TryParse(month, out m) && int.TryParse(day, out d)
                && y >= 1 && y <= 9999 && m >= 1 && m <= 12 && d > DateTime.DaysInMonth(y, m))
            {
                return DateTime.DaysInMonth(y, m).ToString("00", CultureInfo.InvariantCulture);
            }
            return day;
        }
    }
}
