/*
 * Reports whether every value matches one regex fetched from oBd.YBA.lby; an empty array yields
 * true.
 */
using System.Linq;
using System.Text.RegularExpressions;
using AG;

namespace solmetix.Parser
{
    internal static class FieldMatcher
    {
        public static bool AllMatch(string[] values)
        {
            return values.All(value => Regex.IsMatch(value, oBd.YBA.lby(46104), RegexOptions.Compiled));
        }
    }
}
