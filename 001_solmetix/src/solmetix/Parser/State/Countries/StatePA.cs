/*
 * Binds code "PA" to DefaultState, adding no overrides.
 */
namespace solmetix.Parser.State.Countries
{
    [StateCode("PA")]
    class StatePA : DefaultState { }
}
