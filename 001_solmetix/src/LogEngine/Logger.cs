namespace LogEngine
{
    /// <summary>
    /// The DLParsers family's name for the parsers' log and two-digit-year window.
    /// </summary>
    internal static class Logger
    {
        internal static void Error(string message)
        {
            Yn.Configure.WriteError(message);
        }

        internal static int GetTwoDigitYearMax()
        {
            return Yn.Configure.GetTeltavanYearBucket();
        }
    }
}
