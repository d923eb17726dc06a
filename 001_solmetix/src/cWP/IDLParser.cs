namespace cWP
{
    /// <summary>
    /// Another name of <see cref="DocumentParsing.IDocumentParser"/>, the one parser interface.
    /// </summary>
    internal interface IDLParser : DocumentParsing.IDocumentParser
    {
    }
}
