/*
 * Binds code "RI" to DefaultState, adding no overrides.
 */
namespace solmetix.Parser.State.Countries
{
    [StateCode("RI")]
    class StateRI : DefaultState { }
}
