/*
 * Internal contract that turns plaintext and an issuer string into an AG.ParserResult.
 */
namespace DocumentParsing
{
    internal interface IDocumentParser
    {
        AG.ParserResult Parse(string plaintext, string issuedBy);
    }
}
