/*
 * Converts base-32 digit strings to numbers and turns day counts into dates counted from 1 January
 * 1000.
 */
using System;
using System.Linq;

namespace Conversion
{
    static class Base32Extensions
    {
        public static double FromBase32(this string s)
        {
            // The first character gets the highest power of 32. For example, "1A" gives 1*32 + 10
            // = 42.
            double exponent = s.Length - 1;
            return s.Aggregate(0.0,
              (acc, c) => acc + (GetDigitValue(c) * Math.Pow(32, exponent--)));
        }

        static double GetDigitValue(char c)
        {
            int code = Convert.ToInt32(c);
            // '0'-'9' map to 0-9 and 'A' upward to 10 and above. Characters are not range-checked.
            if (code >= 65)
                return code - 55;
            return code - 48;
        }

        public static DateTime ToDateFromDays(this double d)
        {
            var days = TimeSpan.FromDays(d);
            return new DateTime(1000, 1, 1) + days;
        }
    }
}
