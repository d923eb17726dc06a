namespace Yn
{
    /// <summary>
    /// The dispatcher's log and two-digit-year window (IdParser.IdCardParser.LogMessage and
    /// GetPriority) under the names the AAMVA 2000 magnetic-stripe parsers call.
    /// </summary>
    internal static class Configure
    {
        internal static void WriteError(string message)
        {
            IdParser.IdCardParser.LogMessage(message);
        }

        internal static int GetTeltavanYearBucket()
        {
            return IdParser.IdCardParser.GetPriority();
        }
    }
}
