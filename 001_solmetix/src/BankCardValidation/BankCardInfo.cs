/*
 * Finds a bank card number in text and, if its check digit holds, returns it split into parts.
 * Parse tries two regular expressions in turn, rebuilds the number from named groups, derives a
 * country code for one network value, and runs a Luhn check over the rebuilt digits. The
 * constructor only stores those parts, and the accessors return them unchanged. A failed match or
 * checksum yields null.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
namespace BankCardValidation
{
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal class BankCardInfo
    {
        private readonly string value;
        private readonly string prefix;
        private readonly string middle;
        private readonly string head;
        private readonly string countryCode;
        private readonly string network;
        static BankCardInfo()
        {
            LicenseManager.Validate(typeof(BankCardInfo));
        }
        public BankCardInfo(string value, string prefix, string middle, string head, string countryCode, string network)
        {
            this.value = value;
            this.prefix = prefix;
            this.middle = middle;
            this.head = head;
            this.countryCode = countryCode;
            this.network = network;
        }
        public string Value
        {
            get
            {
                return this.value;
            }
        }
        public string Prefix()
        {
            return this.prefix;
        }
        public string Middle()
        {
            return this.middle;
        }
        public string Head()
        {
            return this.head;
        }
        public string CountryCode
        {
            get
            {
                return this.countryCode;
            }
        }
        public string Network()
        {
            return this.network;
        }
        internal static BankCardInfo Parse(string value)
        {
            Match match = Regex.Match(value, StringPool.ResourceStrings.TvA(31576));
            // A failed match has Length 0, so the second pattern is tried only when the first
            // finds nothing.
            if (match.Length == 0)
            {
                match = Regex.Match(value, StringPool.ResourceStrings.TvA(31714));
                if (match.Length == 0)
                {
                    return null;
                }
            }
            string head = match.Groups[StringPool.ResourceStrings.TvA(6770)].ToString();
            string middle = match.Groups[StringPool.ResourceStrings.TvA(31840)].ToString();
            string network = match.Groups[StringPool.ResourceStrings.TvA(31850)].ToString();
            // The prefix puts the network group before head, and the number appends middle and one
            // more group, so the checks below run on this concatenation rather than on the input
            // text.
            string prefix = network + head;
            string number = prefix + middle + match.Groups[StringPool.ResourceStrings.TvA(31860)].ToString();
            string countryCode;
            if (network == StringPool.ResourceStrings.TvA(6650))
            {
                // Head needs at least three characters here, or Substring throws
                // ArgumentOutOfRangeException.
                countryCode = head.Substring(0, 3);
            }
            else
            {
                countryCode = string.Empty;
            }
            // Reversing puts the check digit at index 0, so the odd indexes are every second digit
            // counting leftward from it, and those are the digits the Luhn method doubles.
            char[] digits = Enumerable.ToArray<char>(Enumerable.Reverse<char>(number));
            int length = digits.Length;
            int sum = 0;
            for (int i = 1; i < length; i++)
            {
                // int.Parse throws FormatException if a group captured a character that is not a
                // digit.
                int digit = int.Parse(digits[i].ToString());
                // A doubled digit is reduced to the sum of its decimal digits: 7 doubles to 14,
                // which counts as 1 + 4 = 5.
                sum += (i % 2 != 0) ? ((digit << 1) % 10 + ((digit << 1) / 10)) : digit;
            }
            // The check digit must bring the total to a multiple of ten: a sum of 67 needs (10 -
            // 7) % 10 = 3, and the outer % 10 turns a sum ending in 0 into check digit 0 rather
            // than 10.
            if ((10 - sum % 10) % 10 == int.Parse(digits[0].ToString()))
            {
                return new BankCardInfo(number, prefix, middle, head, countryCode, network);
            }
            return null;
        }
    }
}
