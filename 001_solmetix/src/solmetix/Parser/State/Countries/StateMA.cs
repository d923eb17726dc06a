/*
 * Rebuilds the name from GetField over 5004 and 5003 with whitespace removed. Only a result of
 * exactly 10 characters succeeds, with its first two characters beautified. A 9-character result
 * passes the first check but still returns false. The name stays overwritten either way.
 */
using AG;

namespace solmetix.Parser.State.Countries
{
    [StateCode("MA")]
    class StateMA : DefaultState
    {
        public override bool NameCorrection(IdentityCardPresenter fields, ref string fullName)
        {
            fullName = RemoveWhitespace(fields.GetField(new string[] { "5004", "5003" }));

            if (fullName.Length < 9)
                return false;

            if (fullName.Length == 10)
            {
                fullName = BeautifyFirst4NameChars(fullName.Substring(0, 2)) + fullName.Substring(2, fullName.Length - 2);
                return true;
            }
            return false;
        }

    }
}
