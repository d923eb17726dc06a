/*
 * Rebuilds the name from fields 5004 and 5003 without whitespace and rejects results under 13
 * characters. A longer result has its last two characters moved to the front, so "ABCDEFGHIJKLMXY"
 * becomes "XYABCDEFGHIJKLM". The first two characters are then beautified.
 */
using AG;

namespace solmetix.Parser.State.Countries
{
    [StateCode("MN")]
    class StateMN : DefaultState
    {
        public override bool NameCorrection(IdentityCardPresenter fields, ref string fullName)
        {
            fullName = RemoveWhitespace(fields.GetField(new string[] { "5004", "5003" }));

            if (fullName.Length < 13)
                return false;

            if (fullName.Length > 13)
                fullName = fullName.Substring(fullName.Length - 2, 2) + fullName.Substring(0, fullName.Length - 2);

            fullName = BeautifyFirst4NameChars(fullName.Substring(0, 2)) + fullName.Substring(2, fullName.Length - 2);

            return true;
        }
    }
}
