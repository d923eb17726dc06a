/*
 * Binds code "NH" to DefaultState, adding no overrides.
 */
namespace solmetix.Parser.State.Countries
{
    [StateCode("NH")]
    class StateNH : DefaultState { }
}
