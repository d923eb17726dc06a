/*
 * Binds code "PE" to HW8, adding no overrides.
 */
using sWS;

namespace solmetix.Parser.State.Countries
{
    [StateCode("PE")]
    class StatePE : HW8
    { }
}
