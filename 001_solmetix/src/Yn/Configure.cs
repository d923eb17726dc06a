namespace Yn
{
    /// <summary>
    /// The dispatcher's log and two-digit-year window (IdParser.IdCardParser.LogMessage and
    /// GetTwoDigitYearMax) for the AAMVA 2000 magnetic-stripe parsers.
    /// </summary>
    internal static class Configure
    {
        internal static void WriteError(string message)
        {
            IdParser.IdCardParser.LogMessage(message);
        }

        internal static int GetTeltavanYearBucket()
        {
            return IdParser.IdCardParser.GetTwoDigitYearMax();
        }
    }
}
