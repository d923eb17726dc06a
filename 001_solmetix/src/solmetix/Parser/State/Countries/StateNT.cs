/*
 * Binds code "NT" to HW8, adding no overrides.
 */
using sWS;

namespace solmetix.Parser.State.Countries
{
    [StateCode("NT")]
    class StateNT : HW8
    {
    }
}
