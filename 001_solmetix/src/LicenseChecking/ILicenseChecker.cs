/*
 * Internal checker that returns a nullable verdict on fields, with a detail string available from
 * GetDetailRes.
 */
using AG;

namespace LicenseChecking
{
    internal interface ILicenseChecker
    {
        bool? Check(ISupportedFields isf);
        string GetDetailRes();
    }
}
