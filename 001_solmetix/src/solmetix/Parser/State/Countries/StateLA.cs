/*
 * Binds code "LA" to DefaultState, adding no overrides.
 */
namespace solmetix.Parser.State.Countries
{
    [StateCode("LA")]
    class StateLA : DefaultState { }
}
