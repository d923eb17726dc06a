/*
 * Binds code "TX" to DefaultState, adding no overrides.
 */
namespace solmetix.Parser.State.Countries
{
    [StateCode("TX")]
    class StateTX : DefaultState { }
}
