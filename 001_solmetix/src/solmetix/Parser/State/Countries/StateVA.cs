/*
 * Binds code "VA" to DefaultState, adding no overrides.
 */
namespace solmetix.Parser.State.Countries
{
    [StateCode("VA")]
    class StateVA : DefaultState { }
}
