/*
 * Binds code "OK" to DefaultState, adding no overrides.
 */
namespace solmetix.Parser.State.Countries
{
    [StateCode("OK")]
    class StateOK : DefaultState { }
}
