namespace AAMVA.License.Parsers
{
    /// <summary>
    /// The dispatcher's log and two-digit-year window (IdParser.IdCardParser.LogMessage and
    /// GetPriority) under the names the AAMVA.License parsers call.
    /// </summary>
    internal static class ParserSettings
    {
        internal static void LogWarning(string message)
        {
            IdParser.IdCardParser.LogMessage(message);
        }

        internal static int GetTwoDigitYearMax()
        {
            return IdParser.IdCardParser.GetPriority();
        }
    }
}
