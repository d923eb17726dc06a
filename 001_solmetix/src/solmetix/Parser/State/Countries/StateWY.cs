/*
 * Binds code "WY" to DefaultState, adding no overrides.
 */
namespace solmetix.Parser.State.Countries
{
    [StateCode("WY")]
    class StateWY : DefaultState { }
}
