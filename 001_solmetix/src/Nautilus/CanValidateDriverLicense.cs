/*
 * Exposes to COM, under a fixed GUID, a nullable validity verdict and an error list, plus a
 * Fake/Suspicious status enum.
 */
using System;
using System.Runtime.InteropServices;

namespace Nautilus
{
    [Guid("04F80F78-FB15-483F-8D08-F122040D7D37")]
    [ComVisible(true)]
    public interface ICanValidateDriverLicense
    {
        bool? IsValid { get; }
        string[] Errors { get; }
    }

    public enum VerificationStatus
    {
        Fake,
        Suspicious
    }
}
