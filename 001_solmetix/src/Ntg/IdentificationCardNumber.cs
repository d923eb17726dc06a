/*
 * Validates a card number string against one of two regex patterns, rebuilds the number from named
 * groups, and keeps it only if it passes a Luhn checksum. Parse is the only builder the shown code
 * uses: it returns null on no match or a failed checksum, and otherwise passes the pieces to the
 * constructor, which stores them unchanged for the read-only accessors.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Ntg
{
    internal class IdentificationCardNumber
    {
        private readonly string _value;
        private readonly string _issuerIdentificationNumber;
        private readonly string _accountNumber;
        private readonly string _issuer;
        private readonly string _countryCode;
        private readonly string _majorIndustryIdentifier;

        public IdentificationCardNumber(
              string v
            , string v2
            , string l
            , string s
            , string i
            , string t
            )
        {
            _value = v;
            _issuerIdentificationNumber = v2;
            _accountNumber = l;
            _issuer = s;
            _countryCode = i;
            _majorIndustryIdentifier = t;
        }

        public string Value
        {
            get
            {
                return _value;
            }
        }

        public string GetIssuerIdentificationNumber() { return _issuerIdentificationNumber; }

        public string GetAccountNumber() { return _accountNumber; }

        public string GetIssuer() { return _issuer; }

        public string CountryCode
        {
            get
            {
                return _countryCode;
            }
        }

        public string GetMajorIndustryIdentifier() { return _majorIndustryIdentifier; }

        internal static IdentificationCardNumber Parse(string number)
        {
            var m = Regex.Match(number, oBd.YBA.lby(31576));
            // The second pattern is tried only when the first gives an empty match, since
            // Regex.Match reports failure as Length zero.
            if (m.Length == 0)
            {
                m = Regex.Match(number, oBd.YBA.lby(31714));
                if (m.Length == 0)
                {
                    return null;
                }
            }
            var s4 = m.Groups[oBd.YBA.lby(6770)].ToString();

            var s = m.Groups[oBd.YBA.lby(31840)].ToString();

            var cc = m.Groups[oBd.YBA.lby(31850)].ToString();

            var v2 = cc + s4;

            var value = v2 + s + m.Groups[oBd.YBA.lby(31860)]?.ToString();

            // The country code is the first three characters of s4 only when cc equals one fixed
            // value; otherwise it is empty.
            string countryCode = cc == oBd.YBA.lby(6650) ? s4.Substring(0, 3) : string.Empty;

            var digits = value.Reverse().ToArray();

            int sum = 0;

            int len = digits.Length;

            // Luhn check: the reversed string puts the check digit at digits[0], and every odd
            // position after it is doubled with its two digits summed. For 79927398713 the sum is
            // 67 and (10 - 7) % 10 = 3 matches the check digit. A non-digit makes int.Parse throw.
            for (int i = 1; i < len; i++)
            {
                int d = int.Parse(digits[i].ToString());

                sum += (i % 2 != 0) ? d * 2 % 10 + d * 2 / 10 : d;
            }

            if ((10 - sum % 10) % 10 == int.Parse(digits[0].ToString()))
            {
                return new IdentificationCardNumber(value, v2, s, s4, countryCode, cc);
            }

            return null;
        }
    }
}
