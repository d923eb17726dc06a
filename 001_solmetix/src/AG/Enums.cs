/*
 * Enumerations shared by the AG namespaces. They cover how a weight value is given, which
 * validation level to run, kinds of code resources, and result codes for code, postal-code and
 * sub-file checks.
 */
namespace AG
{
    public enum WeightValueType
    {
        NotSet,
        ExactValue,
        Range,
        Empty
    }

    public enum ValidationType
    {
        NotSet,
        LightVerification,
        StrictVerification,
        BarcodeParameters
    }

    public enum TypeOfResource
    {
        EndorsementCode,
        RestrictionCode,
        ClassificationCode,
        VehicleClassCode
    }

    public enum ResultOfCheckCodes
    {
        CorrectCodes,
        WrongIssueBy,
        WrongCodes
    }

    public enum ResultOfCheckPostalCode
    {
        /// <summary>
        /// Failures carry explicit numbers from 1200 to 1205 while success stays 0, so casting a
        /// result to int gives a fixed code, and reordering members leaves these values unchanged.
        /// </summary>
        Success = 0,
        WrongPostalCodeFormat = 1200,
        RangeOfPostalCodesNotSetForThisState = 1201,
        WrongPostalCode = 1202,
        PostalCodeNotSet = 1203,
        JurisdictionCodeNotSet = 1204,
        StateNotFoundWhenCheckingPostalCode = 1205
    }

    public enum ResultOfCheckSubFiles
    {
        Success = 0,
        Fail = 500,
        ErrorCheck = 502
    }
}

namespace AG.AamvaPDF417
{
    public enum TypeField
    {
        System,
        Other
    }
}

namespace AG.IDFormatValidity
{
    public enum TypeCheckFormatNumber
    {
        OnlyIssueBy,
        OnlyJuresdictionCode,
        Both
    }
}
