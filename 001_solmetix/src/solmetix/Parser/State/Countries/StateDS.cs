/*
 * Binds code "DS" to DefaultState, adding no overrides.
 */
namespace solmetix.Parser.State.Countries
{
    [StateCode("DS")]
    class StateDS : DefaultState { }
}
