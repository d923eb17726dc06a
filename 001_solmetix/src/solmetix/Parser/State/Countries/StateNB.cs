/*
 * Binds code "NB" to HW8, adding no overrides.
 */
using sWS;

namespace solmetix.Parser.State.Countries
{
    [StateCode("NB")]
    class StateNB : HW8
    { }
}
