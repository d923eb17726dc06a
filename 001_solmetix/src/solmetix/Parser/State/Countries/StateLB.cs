/*
 * Rebuilds the name from GetField over 5004 and 5003 with whitespace removed. It rejects results
 * shorter than 10 characters; otherwise it passes the first two characters through
 * BeautifyFirst4NameChars and keeps the rest. The name is overwritten even on rejection.
 */
using AG;
using sWS;

namespace solmetix.Parser.State.Countries
{
    [StateCode("LB")]
    class StateLB : HW8
    {
        public override bool NameCorrection(IdentityCardPresenter fields, ref string fullName)
        {
            fullName = RemoveWhitespace(fields.GetField(new string[] { "5004", "5003" }));

            if (fullName.Length < 10)
                return false;

            fullName = BeautifyFirst4NameChars(fullName.Substring(0, 2)) + fullName.Substring(2, fullName.Length - 2);

            return true;
        }
    }
}
