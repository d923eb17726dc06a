/*
 * Passes only Arkansas licenses whose document type is "D" and whose number is exactly seven
 * characters long. For example, "1234567" passes. A missing type or number, any other type, or any
 * other length returns false, never null.
 */
using AG;
using Metadata2;
using AG.IDFormatValidity;
using LicenseChecking;
using AG.Checkers;

namespace Identity.Checkers.IDFormatValidity.Rules
{
    [CountryRule("AR", "USA")]
    public class ArkansasLicenseLengthRule : ILicenseChecker
    {
        public bool? Check(ISupportedFields front)
        {
            if (!string.IsNullOrEmpty(front.DocumentType.Value))
            {
                // Any non-"D" document type fails immediately.
                if (!(front.DocumentType.Value == "D"))
                    return false;
                
                    if (!string.IsNullOrEmpty(front.LicenseNumber.Value))
                    {
                        if (front.LicenseNumber.Value.Length == 7)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
            }
            else
            {
                return false;
            }
        }

        public string GetDetailRes()
        {
            return string.Empty;
        }
    }
}
