using System.Diagnostics;

namespace Yn
{
    /// <summary>
    /// The parsers' log and two-digit-year window, under the names the AAMVA 2000 magnetic-stripe
    /// parsers call (LogEngine.Logger and AAMVA.License.Parsers.ParserSettings forward here).
    /// </summary>
    internal static class Configure
    {
        internal static void WriteError(string message)
        {
            Debug.WriteLine(message);
        }

        /// <summary>
        /// The latest year a two-digit year stands for; 0 (outside 99..9999) keeps the calendar's
        /// own window.
        /// </summary>
        internal static int GetTeltavanYearBucket()
        {
            return 0;
        }
    }
}
