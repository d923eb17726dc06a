/*
 * Binds code "SC" to DefaultState, adding no overrides.
 */
namespace solmetix.Parser.State.Countries
{
    [StateCode("SC")]
    class StateSC : DefaultState { }
}
