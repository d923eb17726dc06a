/*
 * Binds code "MS" to DefaultState, adding no overrides.
 */
namespace solmetix.Parser.State.Countries
{
    [StateCode("MS")]
    class StateMS : DefaultState { }
}
