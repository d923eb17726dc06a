/*
 * Binds code "WA" to DefaultState, adding no overrides.
 */
namespace solmetix.Parser.State.Countries
{
    [StateCode("WA")]
    class StateWA : DefaultState { }
}
