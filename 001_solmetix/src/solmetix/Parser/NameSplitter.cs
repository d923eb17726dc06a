/*
 * Splits a full name into first, middle and last parts and returns them in a c6x. Each getter
 * receives the same split on ',', '$' and '@', so all three choose the same case. With three or
 * more pieces the order is last, first, middle. With two pieces, the second holds the first and
 * middle names separated by spaces. With fewer, the whole name is read by spaces as first, middle,
 * last. A null name throws at the first Split; an empty name yields three empty strings.
 */
using System;
using System.Text.RegularExpressions;
using AG;
using y6J;

namespace solmetix.Parser
{
    internal static class NameSplitter
    {
        /// <summary>
        /// Anchored at both ends, so it matches only a whole token such as "JR." or "3RD", never
        /// text inside a longer word.
        /// </summary>
        private const string SuffixPattern = "^(?<suffix>JR|SR|JR\\.|SR\\.|III|II|IV|MD|PHD|PH\\.D|M\\.D\\.|4TH|2ND|3RD|1ST|4TH|IV|5TH|6TH|7TH|VIII|VII|8TH|VI|9TH)$";

        public static c6x SplitName(string name)
        {
            string[] parts = name.Split(new char[] { ',', '$', '@' }, StringSplitOptions.RemoveEmptyEntries);
            string firstName = GetFirstName(parts, name);
            string middleName = GetMiddleName(parts, name);
            string lastName = GetLastName(parts, name);
            return new c6x { FirstName = firstName, MiddleName = middleName, LastName = lastName };
        }

        private static string GetFirstName(string[] parts, string name)
        {
            if (parts.Length > 2)
                return parts[1];

            if (parts.Length > 1)
            {
                // A split count of 3 keeps any tail together, so "JOHN PAUL Q" still gives "JOHN".
                parts = parts[1].Trim().Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                return parts.Length > 0 ? parts[0] : string.Empty;
            }

            if (string.IsNullOrEmpty(name))
                return string.Empty;

            parts = name.Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            return parts.Length > 0 ? parts[0] : string.Empty;
        }

        private static string GetMiddleName(string[] parts, string name)
        {
            if (parts.Length > 2)
                return parts[2];

            if (parts.Length > 1)
            {
                // A split count of 2 leaves everything after the first word as the middle name:
                // "DOE,JOHN PAUL Q" gives "PAUL Q".
                parts = parts[1].Trim().Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length > 1)
                    return parts[parts.Length - 1];
                return string.Empty;
            }

            if (string.IsNullOrEmpty(name))
                return string.Empty;

            // Only a name with three tokens has a middle name: after CleanName, "JOHN DOE" gives
            // empty and "JOHN PAUL DOE" gives "PAUL".
            parts = CleanName(name).Trim().Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length <= 2)
                return string.Empty;

            return parts[1];
        }

        private static string GetLastName(string[] parts, string name)
        {
            // Two or more delimited pieces put the surname first, so "DOE,JOHN" gives "DOE".
            if (parts.Length > 1)
                return parts[0];

            if (string.IsNullOrEmpty(name))
                return string.Empty;

            // With three tokens the third is the surname, so "A B C D" gives "C D"; two tokens
            // give the second; one token gives empty.
            parts = CleanName(name).Trim().Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length > 2)
                return parts[2];

            if (parts.Length <= 1)
                return string.Empty;

            return parts[1];
        }

        internal static string CleanName(string name)
        {
            // Replaces every case-insensitive match of one looked-up pattern with one looked-up
            // string; the middle and last getters apply it, but GetFirstName does not.
            name = Regex.Replace(name, oBd.YBA.lby(7190), oBd.YBA.lby(3496), RegexOptions.IgnoreCase);
            return name;
        }
    }
}
