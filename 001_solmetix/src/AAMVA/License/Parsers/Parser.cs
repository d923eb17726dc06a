namespace AAMVA.License.Parsers
{
    /// <summary>
    /// Another name of <see cref="DocumentParsing.IDocumentParser"/>, the one parser interface.
    /// </summary>
    internal interface Parser : DocumentParsing.IDocumentParser
    {
    }
}
