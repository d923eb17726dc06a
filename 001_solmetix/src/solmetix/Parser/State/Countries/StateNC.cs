/*
 * Binds code "NC" to DefaultState, adding no overrides.
 */
namespace solmetix.Parser.State.Countries
{
    [StateCode("NC")]
    class StateNC : DefaultState { }
}
