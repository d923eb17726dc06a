namespace AAMVA.License.Parsers
{
    /// <summary>
    /// The AAMVA.License parsers' name for the parsers' log and two-digit-year window.
    /// </summary>
    internal static class ParserSettings
    {
        internal static void LogWarning(string message)
        {
            Yn.Configure.WriteError(message);
        }

        internal static int GetTwoDigitYearMax()
        {
            return Yn.Configure.GetTeltavanYearBucket();
        }
    }
}
