/*
 * Binds code "OR" to DefaultState, adding no overrides.
 */
namespace solmetix.Parser.State.Countries
{
    [StateCode("OR")]
    class StateOR : DefaultState { }
}
