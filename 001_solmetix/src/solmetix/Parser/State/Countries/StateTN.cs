/*
 * Binds code "TN" to DefaultState, adding no overrides.
 */
namespace solmetix.Parser.State.Countries
{
    [StateCode("TN")]
    class StateTN : DefaultState { }
}
