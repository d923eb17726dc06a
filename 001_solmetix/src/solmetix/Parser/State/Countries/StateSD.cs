/*
 * Binds code "SD" to DefaultState, adding no overrides.
 */
namespace solmetix.Parser.State.Countries
{
    [StateCode("SD")]
    class StateSD : DefaultState { }
}
