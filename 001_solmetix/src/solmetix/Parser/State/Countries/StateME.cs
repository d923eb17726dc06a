/*
 * Binds code "ME" to DefaultState, adding no overrides.
 */
namespace solmetix.Parser.State.Countries
{
    [StateCode("ME")]
    class StateME : DefaultState { }
}
