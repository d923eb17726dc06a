/*
 * Binds code "PR" to DefaultState, adding no overrides.
 */
namespace solmetix.Parser.State.Countries
{
    [StateCode("PR")]
    class StatePR : DefaultState { }
}
