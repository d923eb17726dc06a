namespace LogEngine
{
    /// <summary>
    /// The dispatcher's log and two-digit-year window (IdParser.IdCardParser.LogMessage and
    /// GetTwoDigitYearMax) for the DLParsers family.
    /// </summary>
    internal static class Logger
    {
        internal static void Error(string message)
        {
            IdParser.IdCardParser.LogMessage(message);
        }

        internal static int GetTwoDigitYearMax()
        {
            return IdParser.IdCardParser.GetTwoDigitYearMax();
        }
    }
}
