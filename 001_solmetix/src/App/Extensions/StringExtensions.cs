/*
 * Turns an ID number string into its first nine digits with the decimal text of a fixed constant
 * spliced in after the fifth digit.
 */
namespace App.Extensions
{
    using System;
    using System.ComponentModel;
    using System.Linq;

    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal static class StringExtensions
    {
        static StringExtensions()
        {
            LicenseManager.Validate(typeof(StringExtensions));
        }

        public static string FormatIdNumber(this string value)
        {
            // Null or whitespace input comes back unchanged. The appended "0" lets four-digit
            // input reach the five characters Insert(5, ...) needs, so "12-34" becomes "12340".
            // Input with three or fewer digits throws ArgumentOutOfRangeException. With nine or
            // more digits, Take(9) drops the padding.
            return (string.IsNullOrWhiteSpace(value) ? value : new string(Enumerable.ToArray<char>(Enumerable.Take<char>(Enumerable.Where<char>((value + "0").ToArray<char>(), new Func<char, bool>(char.IsDigit)), 9))).Insert(5, 0x3089.ToString()));
        }
    }
}
