/*
 * Passes exactly when the card was read by the MRZ parser. It supplies no detail text.
 */
using AG;
using Metadata2;
using AG.Checkers;
using AG.IDFormatValidity;
using LicenseChecking;


namespace Identity.Checkers.IDFormatValidity.Rules
{
    [CountryRule("**", "USA")]
    public class MrzParserRule : ILicenseChecker
    {
        public bool? Check(ISupportedFields front)
        {
            return front.ParserType == ParserType.Mrz;
        }

        public string GetDetailRes()
        {
            return string.Empty;
        }
    }
}
