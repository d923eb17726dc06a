/*
 * Binds code "NS" to HW8, adding no overrides.
 */
using sWS;

namespace solmetix.Parser.State.Countries
{
    [StateCode("NS")]
    class StateNS : HW8
    { }
}
