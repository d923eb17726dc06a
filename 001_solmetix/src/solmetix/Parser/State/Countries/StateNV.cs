/*
 * Binds code "NV" to DefaultState, adding no overrides.
 */
namespace solmetix.Parser.State.Countries
{
    [StateCode("NV")]
    class StateNV : DefaultState { }
}
