/*
 * Holds a Soundex result as a head character plus the code digits after it; ToSoundex fills it
 * with three digits. ToString joins them, so R with 1, 6, 3 gives "R163".
 */
using System.Collections.Generic;
using System.Linq;

namespace solmetix.Models {
    struct SoundexCode {

        private char headChar;

        public char HeadChar {
            get { return headChar; }
            set { headChar = value; }
        }


        private char[] nonHeadChars;
        public char[] NonHeadChars
        {
            get { return nonHeadChars; }
            set { nonHeadChars = value; }
        }

        static SoundexCode()
        {
            System.ComponentModel.LicenseManager.Validate(typeof(SoundexCode));
        }

        /// <summary>
        /// Yields the head character, then each digit. In a default struct NonHeadChars is null,
        /// and Concat throws ArgumentNullException.
        /// </summary>
        public IEnumerable<char> AllCharacters()
        {
            return Enumerable.Concat(new[] { HeadChar }, NonHeadChars);
        }

        public override string ToString()
        {
            return HeadChar.ToString() + new string(NonHeadChars);
        }
    }
}
