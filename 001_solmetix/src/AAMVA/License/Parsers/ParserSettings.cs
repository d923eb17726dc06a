namespace AAMVA.License.Parsers
{
    /// <summary>
    /// The dispatcher's log and two-digit-year window (IdParser.IdCardParser.LogMessage and
    /// GetTwoDigitYearMax) for the AAMVA.License parsers.
    /// </summary>
    internal static class ParserSettings
    {
        internal static void LogWarning(string message)
        {
            IdParser.IdCardParser.LogMessage(message);
        }

        internal static int GetTwoDigitYearMax()
        {
            return IdParser.IdCardParser.GetTwoDigitYearMax();
        }
    }
}
