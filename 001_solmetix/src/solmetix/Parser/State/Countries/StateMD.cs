/*
 * Rebuilds the name from fields 5004 and 5003 without whitespace, rejects results shorter than 13
 * characters, then beautifies the first two characters. The name is overwritten even on rejection.
 */
using AG;

namespace solmetix.Parser.State.Countries
{
    [StateCode("MD")]
    class StateMD : DefaultState
    {
        public override bool NameCorrection(IdentityCardPresenter fields, ref string fullName)
        {
            fullName = RemoveWhitespace(fields.GetField(new string[] { "5004", "5003" }));

            if (fullName.Length < 13)
                return false;

            fullName = BeautifyFirst4NameChars(fullName.Substring(0, 2)) + fullName.Substring(2, fullName.Length - 2);

            return true;
        }
    }
}
