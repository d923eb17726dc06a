/*
 * Binds code "ND" to DefaultState, adding no overrides.
 */
namespace solmetix.Parser.State.Countries
{
    [StateCode("ND")]
    class StateND : DefaultState { }
}
