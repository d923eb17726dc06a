/*
 * Binds code "MT" to DefaultState, adding no overrides.
 */
namespace solmetix.Parser.State.Countries
{
    [StateCode("MT")]
    class StateMT : DefaultState { }
}
