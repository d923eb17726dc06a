/*
 * Obscures a string and reports the outcome through Success, ErrorMessage and EncryptedString
 * rather than by return value or exception. Encrypt first calls GetConstants, which draws the
 * random settings into fields and has SetList turn the chosen order number into a section order.
 * Encrypt then pads the input, splits it into three padded sections and reorders them. It shifts
 * each UTF-8 byte by a digit of a key from GetKey, Base64-encodes the bytes and inserts one random
 * character. GetKey and GetChar read the shared fields and supply the key and filler characters,
 * so the fields must be set before they run.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SELVARIA
{
    /// <summary>
    /// Each Encrypt call overwrites the three result properties and every settings field, so an
    /// instance holds only the outcome of its latest call.
    /// </summary>
    public class Encryption
    {
        bool _success;
        /// <summary>
        /// True if the encryption function was called w/o error
        /// </summary>
        public bool Success
        {
            get
            {
                return this._success;
            }
            set
            {
                this._success = value;
            }
        }
        string _message;
        /// <summary>
        /// Contains a message if the function failed
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return this._message;
            }

            set
            {
                this._message = value;
            }
        }

        string _encryptedString;

        public string EncryptedString
        {
            get
            {
                return this._encryptedString;
            }

            set
            {
                this._encryptedString = value;
            }
        }

        /// <summary>
        /// Count of filler characters appended to make the input length divisible by 3, so always 0
        /// to 2; GetKey writes it into the key.
        /// </summary>
        int _startAdjust;
        /// <summary>
        /// Value 0 to 5 that SetList maps to a section order; also a key digit.
        /// </summary>
        int _splitSequence;
        /// <summary>
        /// Value 0 to 9 that selects whether section padding goes before or after; also a key
        /// digit.
        /// </summary>
        int _splitChars;
        CipherKind _scatterMethod;
        /// <summary>
        /// Random characters added to each of the three sections, always 1 to 8 after GetConstants.
        /// </summary>
        int _addCharCount;
        /// <summary>
        /// Value 0 to 8 that selects _scatterMethod; it is the first digit of the key.
        /// </summary>
        int _bufferCharIndex;
        PadPosition _bufferMethod;
        /// <summary>
        /// Section indexes in output order, filled by SetList.
        /// </summary>
        List<int> _sequences;

        /// <summary>
        /// Takes a string and returns an encrypted string
        /// </summary>
        /// <param name="v">The string that will be encrypted</param>
        public void Encrypt(string v)
        {
            var arrPairs = new List<string>();
            StringBuilder sb = new StringBuilder("");

            // Clearing the results first means any early return or exception leaves an empty
            // EncryptedString and Success false.
            Success = false;
            ErrorMessage = "";
            EncryptedString = "";

            // Pick the random settings for this run
            GetConstants();

            string strKeyValues = "";
            int intStartAdjust = 0;
            // Reset because the padding loop below counts up from zero and GetKey reads the count
            // afterwards.
            this._startAdjust = 0;

            try
            {
                // For example, a 4-character input gets 2 filler characters, making length 6 and
                // _startAdjust 2. An empty string passes unchanged. A null input throws here and
                // is reported by the catch block.
                while (v.Length % 3 != 0)
                {
                    this._startAdjust++;
                    // Add characters until string length is divisible by 3
                    v += GetChar();
                }

                // Input of length 9 gives sections of 3 characters starting at 0, 3 and 6.
                int intSectionMax = v.Length / 3;

                // Split the string into three sections
                for (int i = 0; i <= 2; i++)
                {
                    string tmpString = "";

                    // Build the random padding for this section
                    for (int j = 0; j < this._addCharCount; j++)
                    {
                        tmpString += GetChar();
                    }

                    // padding before the section
                    if (this._bufferMethod == PadPosition.Before)
                    {
                        // For section "abc" with 2 padding characters "Qx", this adds "Qxabc".
                        arrPairs.Add(tmpString + v.Substring(i * intSectionMax, intSectionMax));
                    }
                    // padding after the section
                    else
                    {
                        // Same example with padding after: "abcQx".
                        arrPairs.Add(v.Substring(i * intSectionMax, intSectionMax) + tmpString);
                    }
                }

                // Build the key from the random values
                strKeyValues = GetKey();

                // remove any zeros
                strKeyValues = strKeyValues.Replace("0", "");

                // Add sections together based on random order
                foreach (int i in this._sequences)
                {
                    // For order {1, 2, 0}, the second section comes first, then the third, then
                    // the first.
                    sb.Append(arrPairs[i]);
                }

                // Convert to byte array
                byte[] b = System.Text.Encoding.UTF8.GetBytes(sb.ToString());

                List<byte> bytEncrypted = new List<byte>();

                string strBase = "";
                // Position in the key; it wraps so the key is reused cyclically over all bytes.
                int intKeyIndex = 0;

                foreach (byte bt in b)
                {
                    int intNum = 0;
                    byte bytKey = 0;

                    // Add Random Key Value to each byte
                    if (byte.TryParse(strKeyValues[intKeyIndex].ToString(), out bytKey))
                    {
                        // Zeros were removed from the key, and every other character comes from a
                        // non-negative number's digits, so each shift is 1 to 9.
                        intNum = bt + bytKey;
                    }
                    else
                    {
                        Success = false;
                        ErrorMessage = "Error converting " + strKeyValues[intKeyIndex].ToString() + " to a byte.";
                        EncryptedString = "";

                        return;
                    }

                    // Subtract 256 from all overflow
                    if (intNum > 255)
                    {
                        // Keeps the value in byte range: 250 shifted by 9 is 259, stored as 3.
                        intNum -= 256;
                    }

                    bytEncrypted.Add((byte)intNum);
                    intKeyIndex++;

                    // Reset Key when out of bounds
                    if (intKeyIndex > strKeyValues.Length - 1)
                    {
                        // With a 10-digit key, the eleventh byte uses the first digit again.
                        intKeyIndex = 0;
                    }
                }

                // Convert encrypted bytes to base 64
                strBase = Convert.ToBase64String(bytEncrypted.ToArray());

                // Pick a random position for the extra character
                Random r = new Random();

                // Next(n) returns 0 to n-1, so the position is inside the string and at most 98.
                // That fits the two-digit field appended to the key.
                if (strBase.Length < 99)
                {
                    intStartAdjust = r.Next(strBase.Length);
                }
                else
                {
                    intStartAdjust = r.Next(99);
                }

                // One random letter or digit from GetChar, added after Base64 encoding so it is
                // not part of the encoded bytes.
                string seq = GetChar();

                // Insert a random character at that position
                strBase = strBase.Insert(intStartAdjust, seq);

                // Add the random start adjust to the random key
                strKeyValues += intStartAdjust.ToString().PadLeft(2, '0');

                // Output is the zero-free key digits, then the two-digit insert position (which
                // may contain zeros), then the Base64 text with the extra character.
                Success = true;
                ErrorMessage = "No Error";
                EncryptedString = strKeyValues + strBase;
            }
            catch (Exception ex)
            {
                // Any exception in the steps above, including a null input, ends here with the
                // exception text in ErrorMessage.
                Success = false;
                ErrorMessage = string.Format("Exception encrypting string: {0}", ex);
                EncryptedString = "";
            }
        }

        // Create a character sequence
        private string GetKey()
        {
            // Builds the key as a string of decimal digits from the current settings and the
            // clock. Encrypt must call it after the padding loop, because it reads _startAdjust.
            int intHour = 0;
            int intMin = 0;

            // Add a zero padded random number between 0 & current hour of day
            Random rH = new Random();
            // Next with a current hour of 0 returns 0, so the value stays in range at midnight.
            intHour = rH.Next(DateTime.Now.Hour);

            // Add a zero padded random number between 0 & current minute of hour
            Random rM = new Random();
            intMin = rM.Next(DateTime.Now.Minute);

            // Pieces in order: 1 digit, 2-digit second, 1 digit, 2-digit random hour, 1 digit,
            // 3-digit millisecond, 1 digit, 2-digit random minute, last digit _addCharCount.
            // Example: 3, 07, 1, 05, 2, 040, 6, 12, 4 gives "30710520406124", which Encrypt strips
            // to "3715246124". The last digit is 1 to 8, so the stripped key is never empty.
            return this._bufferCharIndex + DateTime.Now.Second.ToString().PadLeft(2, '0') + this._startAdjust + intHour.ToString().PadLeft(2, '0') + this._splitSequence + DateTime.Now.Millisecond.ToString().PadLeft(3, '0') + this._splitChars + intMin.ToString().PadLeft(2, '0') + this._addCharCount;
        }

        // Set starting random values
        private void GetConstants()
        {
            // Random Split Order
            Random rSeq = new Random();
            // Next(6) yields 0 to 5.
            this._splitSequence = rSeq.Next(6);
            // SetList reads _splitSequence, so it must follow the line above.
            SetList();

            // Random value that decides where the padding goes
            var _with1 = new Random();

            // Next(10) yields 0 to 9, and the switch below covers all ten values.
            this._splitChars = _with1.Next(10);

            // Determine padding position
            switch (this._splitChars)
            {
                case 0:
                case 1:
                case 4:
                case 5:
                case 8:
                    this._bufferMethod = PadPosition.Before;
                    break;

                case 2:
                case 3:
                case 6:
                case 7:
                case 9:
                    this._bufferMethod = PadPosition.After;
                    break;
            }

            // How many characters to add when splitting
            Random rChars = new Random();

            // Next(9) yields 0 to 8; the next line turns 0 into 1.
            this._addCharCount = rChars.Next(9);

            // Ensure we have at least one character
            this._addCharCount = this._addCharCount == 0 ? 1 : this._addCharCount;

            // Random value that decides the cipher kind
            Random rBuffer = new Random();
            // Next(9) yields 0 to 8, each of which appears in the switch below.
            this._bufferCharIndex = rBuffer.Next(9);

            // Determine the cipher kind
            switch (this._bufferCharIndex)
            {
                case 0:
                case 1:
                case 2:
                case 4:
                case 9:
                    this._scatterMethod = CipherKind.Out;
                    break;

                case 3:
                case 5:
                case 6:
                case 7:
                case 8:
                    this._scatterMethod = CipherKind.In;
                    break;
            }
        }

        // Set split order
        private void SetList()
        {
            // Value 3 has no case and falls to the default, as any value outside 0, 1, 2, 4 and 5
            // would; Next(6) makes 3 the only such value reached.
            switch (_splitSequence)
            {
                case 0:
                    this._sequences = new List<int>() { 0, 1, 2 };
                    break;

                case 1:
                    this._sequences = new List<int>() { 1, 0, 2 };
                    break;

                case 2:
                    this._sequences = new List<int>() { 1, 2, 0 };
                    break;

                case 4:
                    this._sequences = new List<int>() { 2, 0, 1 };
                    break;

                case 5:
                    this._sequences = new List<int>() { 0, 2, 1 };
                    break;

                default:
                    this._sequences = new List<int>() { 2, 1, 0 };
                    break;
            }
        }

        // Characters allowed in encrypted string
        private string GetChar()
        {
            // Next(152) yields 0 to 151. Values 0 to 51 map once each to A–Z then a–z, and each
            // digit 0 to 9 has ten values, so a digit comes back about 100 times in 152.
            Random r = new Random();
            int i = r.Next(152);

            switch (i)
            {
                case 0:
                    return "A";

                case 1:
                    return "B";

                case 2:
                    return "C";

                case 3:
                    return "D";

                case 4:
                    return "E";

                case 5:
                    return "F";

                case 6:
                    return "G";

                case 7:
                    return "H";

                case 8:
                    return "I";

                case 9:
                    return "J";

                case 10:
                    return "K";

                case 11:
                    return "L";

                case 12:
                    return "M";

                case 13:
                    return "N";

                case 14:
                    return "O";

                case 15:
                    return "P";

                case 16:
                    return "Q";

                case 17:
                    return "R";

                case 18:
                    return "S";

                case 19:
                    return "T";

                case 20:
                    return "U";

                case 21:
                    return "V";

                case 22:
                    return "W";

                case 23:
                    return "X";

                case 24:
                    return "Y";

                case 25:
                    return "Z";

                case 26:
                    return "a";

                case 27:
                    return "b";

                case 28:
                    return "c";

                case 29:
                    return "d";

                case 30:
                    return "e";

                case 31:
                    return "f";

                case 32:
                    return "g";

                case 33:
                    return "h";

                case 34:
                    return "i";

                case 35:
                    return "j";

                case 36:
                    return "k";

                case 37:
                    return "l";

                case 38:
                    return "m";

                case 39:
                    return "n";

                case 40:
                    return "o";

                case 41:
                    return "p";

                case 42:
                    return "q";

                case 43:
                    return "r";

                case 44:
                    return "s";

                case 45:
                    return "t";

                case 46:
                    return "u";

                case 47:
                    return "v";

                case 48:
                    return "w";

                case 49:
                    return "x";

                case 50:
                    return "y";

                case 51:
                    return "z";

                case 52:
                case 98:
                case 99:
                case 100:
                case 101:
                case 102:
                case 103:
                case 104:
                case 105:
                case 106:
                    return "0";

                case 53:
                case 62:
                case 63:
                case 64:
                case 69:
                case 107:
                case 108:
                case 109:
                case 110:
                case 111:
                    return "1";

                case 54:
                case 65:
                case 66:
                case 67:
                case 68:
                case 112:
                case 113:
                case 114:
                case 115:
                case 116:
                    return "2";

                case 55:
                case 70:
                case 71:
                case 72:
                case 73:
                case 117:
                case 118:
                case 119:
                case 120:
                case 121:
                    return "3";

                case 56:
                case 74:
                case 75:
                case 76:
                case 77:
                case 122:
                case 123:
                case 124:
                case 125:
                case 126:
                    return "4";

                case 57:
                case 78:
                case 79:
                case 80:
                case 81:
                case 127:
                case 128:
                case 129:
                case 130:
                case 131:
                    return "5";

                case 58:
                case 82:
                case 83:
                case 84:
                case 85:
                case 132:
                case 133:
                case 134:
                case 135:
                case 136:
                    return "6";

                case 59:
                case 86:
                case 87:
                case 88:
                case 89:
                case 137:
                case 138:
                case 139:
                case 140:
                case 141:
                    return "7";

                case 60:
                case 90:
                case 91:
                case 92:
                case 93:
                case 142:
                case 143:
                case 144:
                case 145:
                case 146:
                    return "8";

                case 61:
                case 94:
                case 95:
                case 96:
                case 97:
                case 147:
                case 148:
                case 149:
                case 150:
                case 151:
                    return "9";

                default:
                    return "5";
            }
        }

        /// <summary>
        /// Starts with empty message and result, Out as the cipher kind and an empty order list;
        /// Encrypt replaces all of these.
        /// </summary>
        public Encryption()
        {
            //Initialize Variables
            this._message = "";
            EncryptedString = "";
            this._scatterMethod = CipherKind.Out;
            this._sequences = new List<int>();
        }
    }
}
