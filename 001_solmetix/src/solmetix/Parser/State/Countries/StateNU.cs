/*
 * Binds code "NU" to HW8, adding no overrides.
 */
using sWS;

namespace solmetix.Parser.State.Countries
{
    [StateCode("NU")]
    class StateNU : HW8
    { }
}
