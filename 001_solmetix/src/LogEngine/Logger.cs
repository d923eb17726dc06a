namespace LogEngine
{
    /// <summary>
    /// The dispatcher's log and two-digit-year window (IdParser.IdCardParser.LogMessage and
    /// GetPriority) under the names the DLParsers family calls.
    /// </summary>
    internal static class Logger
    {
        internal static void Error(string message)
        {
            IdParser.IdCardParser.LogMessage(message);
        }

        internal static int GetTwoDigitYearMax()
        {
            return IdParser.IdCardParser.GetPriority();
        }
    }
}
