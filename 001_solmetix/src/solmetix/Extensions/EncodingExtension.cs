using System;
using System.Diagnostics.CodeAnalysis;
namespace solmetix.Extensions
{
    /// <summary>
    /// Extensions for string types are encodings
    /// </summary>
    static class EncodingExtension
    {
        /// <summary>
        /// Convert base-32 string of Ascii digits to its numeric value
        /// </summary>
        public static double ToAbolute(this string str)
        {
            // Each character is a base-32 digit weighted from the left, so "1A" = 1*32 + 10 = 42.
            // Letters from 'A' map to 10 upward, and lowercase is not treated separately.
            double _result = default;
            // An empty string gives 0.
            double _power = str.Length - 1;
            foreach (char c in str)
            {
                var _num = Convert.ToInt32(c);
                double _digit = (_num >= 'A') ? _num - 'A' + 10 : _num - '0';
                _result += _digit * Math.Pow(32, _power--);
            }
            return _result;
        }
        /// <summary>
        /// Convert number of days since 1 January 1000 to DateTime
        /// </summary>
        public static DateTime ToDateTime(this double d)
        {
            // Fractional days carry into the time of day; 0 gives 1 January 1000.
            var _span = TimeSpan.FromDays(d);
            return new DateTime(1000, 1, 1) + _span;
        }
    }
}
