/*
 * Rebuilds the name from fields 5004 and 5003 with whitespace removed. Only a result of exactly 10
 * characters succeeds. In that case characters 0–1 and 2–3 are each beautified separately and
 * characters 4–9 are kept. Any other length returns false with the name still overwritten.
 */
using AG;

namespace solmetix.Parser.State.Countries
{
    [StateCode("OH")]
    class StateOH : DefaultState
    {
        public override bool NameCorrection(IdentityCardPresenter fields, ref string fullName)
        {
            fullName = RemoveWhitespace(fields.GetField(new string[] { "5004", "5003" }));

            if (fullName.Length < 9)
                return false;

            if (fullName.Length == 10)
            {
                fullName = BeautifyFirst4NameChars(fullName.Substring(0, 2)) + BeautifyFirst4NameChars(fullName.Substring(2, 2)) + fullName.Substring(4, fullName.Length - 4);
                return true;
            }
            return false;
        }
    }
}
