namespace AG
{
    /// <summary>
    /// What every parser registration attribute tells the dispatcher about its parser.
    /// </summary>
    internal interface IParserAttribute
    {
        string Version { get; }
        int Priority { get; }
        /// <summary>
        /// Must be a valid GUID string.
        /// </summary>
        string Guid { get; }
        ParserType ParserType { get; }
        string CountryCode { get; }
        string JC { get; }
    }
}
