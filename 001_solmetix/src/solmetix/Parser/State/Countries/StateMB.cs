/*
 * Binds code "MB" to HW8, adding no overrides.
 */
using sWS;

namespace solmetix.Parser.State.Countries
{
    [StateCode("MB")]
    class StateMB : HW8
    { }
}
