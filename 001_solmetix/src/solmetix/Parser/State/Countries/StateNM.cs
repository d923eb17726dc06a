/*
 * Binds code "NM" to DefaultState, adding no overrides.
 */
namespace solmetix.Parser.State.Countries
{
    [StateCode("NM")]
    class StateNM : DefaultState { }
}
