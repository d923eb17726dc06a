/*
 * Binds code "MO" to DefaultState, adding no overrides.
 */
namespace solmetix.Parser.State.Countries
{
    [StateCode("MO")]
    class StateMO : DefaultState { }
}
