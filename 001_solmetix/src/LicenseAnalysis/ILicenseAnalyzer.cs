/*
 * Internal contract that runs analysis on parsed fields under a chosen ValidationType.
 */
using AG;
using AG.IDFormatValidity;

namespace LicenseAnalysis
{
    internal interface ILicenseAnalyzer
    {
        LicenseAnalyzerResult Run(ISupportedFields isf, string issuedBy, ValidationType verificationType);
    }
}
