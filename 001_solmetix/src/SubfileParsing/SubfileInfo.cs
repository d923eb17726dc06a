/*
 * Describes one subfile by a code, a name and three values taken from a compact descriptor: a side
 * flag, a three-digit index and a SubfilePosition. Create sets the code and name, then parses the
 * descriptor and returns null if it does not fit. The other members are plain accessors over the
 * private fields. The static constructor validates the license on first use.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace SubfileParsing
{
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal class SubfileInfo
    {
        private string code;
        private string name;
        private int index;
        private bool isRight;
        private SubfilePosition pos;

        public string GetCode()
        {
            return code;
        }

        public void SetCode(string value)
        {
            code = value;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public int GetIndex()
        {
            return index;
        }

        public void SetIndex(int value)
        {
            index = value;
        }

        public bool GetIsRight()
        {
            return isRight;
        }

        public void SetIsRight(bool value)
        {
            isRight = value;
        }

        public SubfilePosition GetPosition()
        {
            return pos;
        }

        public void SetPosition(SubfilePosition value)
        {
            pos = value;
        }

        /// <summary>
        /// A malformed descriptor gives null instead of an exception. A null descriptor still
        /// throws ArgumentNullException from Regex.Match.
        /// </summary>
        public static SubfileInfo Create(string code, string name, string descriptor)
        {
            SubfileInfo theThis = new SubfileInfo();
            theThis.SetCode(code);
            theThis.Name = name;
            if (!theThis.ParseDescriptor(descriptor))
                return (null);

            return (theThis);
        }

        private bool ParseDescriptor(string s)
        {
            // The pattern allows optional surrounding whitespace, then S or D, exactly three
            // digits and three uppercase letters. For example, "D123XYZ" gives IsRight false,
            // index 123 and position XYZ when SubfilePosition has that member. "s123XYZ" and
            // "D12XYZ" do not match.
            Match m = Regex.Match(s, @"^\s*([SD])(\d{3})([A-Z]{3})\s*$", RegexOptions.Compiled);
            if (m.Success)
            {
                bool fStandard = (m.Groups[1].Value == "S" ? true : false);
                // Three digits always fit in an int, so the result is 0 to 999 and int.Parse
                // cannot throw here.
                int error_number = int.Parse(m.Groups[2].Value);
                // Enum.Parse throws ArgumentException when the three letters name no
                // SubfilePosition member, even though the regex matched, so such letters
                // are rejected first.
                if (!Enum.IsDefined(typeof(SubfilePosition), m.Groups[3].Value))
                    return (false);
                SubfilePosition critical_or_informational = (SubfilePosition)Enum.Parse(typeof(SubfilePosition),
                    m.Groups[3].Value);

                // The fields are set only on success. On failure Create discards the object, so
                // the partial state is never returned.
                SetIsRight(fStandard);
                SetIndex(error_number);
                SetPosition(critical_or_informational);
            }

            return (m.Success);
        }

        static SubfileInfo()
        {
            LicenseManager.Validate(typeof(SubfileInfo));
        }
    }
}
