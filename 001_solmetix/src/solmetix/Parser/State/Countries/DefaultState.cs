/*
 * Fallback jurisdiction rule: NormalizeName replaces the name with q61.UMz's result and always
 * returns true.
 */
using AG;
using P6I;
using x6k;

namespace solmetix.Parser.State.Countries
{
    class DefaultState : q6i
    {
        public override bool NormalizeName(IdentityCardPresenter fields, ref string fullName)
        {
            fullName = q61.UMz(fullName);
            return true;
        }
    }
}
