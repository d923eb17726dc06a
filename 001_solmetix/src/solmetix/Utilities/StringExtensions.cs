/*
 * Computes Soundex codes through the ToSoundex extension method, using a letter-to-digit table.
 * The table is built and the license validated only when oBd.YBA.Ubc(244) is true; otherwise
 * SoundexCodes stays null.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using solmetix.Models;

namespace solmetix.Utilities {
    //-> StringExtensions
    [System.ComponentModel.LicenseProviderAttribute(typeof(TALNOZO.jBN))]
    static class StringExtensions {
        private static readonly Dictionary<char, char?> SoundexCodes;

        private static List<char> IgnoredLetters;

        private static List<char> Vowels;

        static StringExtensions()
        {
            if (oBd.YBA.Ubc(244))
            {
                System.ComponentModel.LicenseManager.Validate(typeof(StringExtensions));
                EBU.TBZ.SLV0fFIsptsZtjvFft17();
                // Vowels, H, W and Y map to null, so they break runs of equal digits without
                // adding one. Characters not listed also give null at lookup.
                SoundexCodes = new Dictionary<char, char?>()
                {
                    {'B', '1'}, {'F', '1'}, {'P', '1'}, {'V', '1'},
                    {'C', '2'}, {'G', '2'}, {'J', '2'}, {'K', '2'}, {'Q', '2'}, {'S', '2'}, {'X', '2'}, {'Z', '2'},
                    {'D', '3'}, {'T', '3'},
                    {'L', '4'},
                    {'M', '5'}, {'N', '5'},
                    {'R', '6'}, {'A', null}, {'E', null}, {'I', null}, {'O', null}, {'U', null}, {'H', null}, {'W', null}, {'Y', null}
                };
                Vowels = new List<char>() { 'A', 'E', 'I', 'O', 'U' };
                IgnoredLetters = new List<char>() { 'H', 'W', 'Y' };
            }
        }

        public static SoundexCode? ToSoundex(this string str)
        {
            char first = default(char);
            List<char?> indigoCodesList = null;

            if (oBd.YBA.Ubc(248))
            {
            }
            else
            {
                // Null, empty or whitespace input returns null rather than a code.
                if (string.IsNullOrWhiteSpace(str)) return null;

                str = str.ToUpperInvariant();

                first = str.First();

                // H and W are dropped except at index 0, so the letters on either side of them
                // join into one run.
                indigoCodesList = str.Where((c, i) => i == 0 || (c != 'H' && c != 'W')).Select(c => SoundexCodes.TryGetValue(c, out char? value) ? value : null).ToList();
            }

            // Each code is paired with the one after it and dropped when the two are equal, which
            // keeps one per run. Skip(1) then removes the run holding the head letter, nulls are
            // removed, and zeros pad the result to three digits. Example: "Ashcraft" gives
            // null,2,2,6,null,1,3, then 2,6,1, so A261.
            var codesArray = indigoCodesList
                .Zip(indigoCodesList.Skip(1).Concat(new char?[] { null }), Tuple.Create)
                .Where(l => l.Item1 != l.Item2)
                .Skip(1)
                .Where(l => l.Item1 != null)
                .Select(l => l.Item1.Value)
                .Concat(new[] { '0', '0', '0' })
                .Take(3)
                .ToArray();

            return new SoundexCode { NonHeadChars = codesArray, HeadChar = first };
        }
    }
}
