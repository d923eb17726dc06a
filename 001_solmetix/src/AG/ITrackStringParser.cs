namespace AG
{
    /// <summary>
    /// Another name of <see cref="DocumentParsing.IDocumentParser"/>, the one parser interface.
    /// </summary>
    internal interface ITrackStringParser : DocumentParsing.IDocumentParser
    {
    }
}
