/*
 * Works on the incoming name rather than card fields. If it starts with the looked-up prefix,
 * exactly one leading character is dropped and the method returns true. Otherwise the name is
 * untouched and the method returns false.
 */
using AG;

namespace solmetix.Parser.State.Countries
{
    [StateCode("UT")]
    class StateUT : DefaultState
    {
        public override bool NameCorrection(IdentityCardPresenter fields, ref string fullName)
        {
            if (fullName.StartsWith(oBd.YBA.lby(6602)))
            {
                fullName = fullName.Substring(1);
                return true;
            }
            return false;
        }

    }
}
