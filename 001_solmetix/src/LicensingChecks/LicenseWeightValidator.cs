/*
 * Checks that the weight on an ID record fits the kind of weight value its issuer is listed under.
 * Run always reports the check as not performed; the real work is in ValidateWeight, which
 * IdentityValidator calls in its strict set. ValidateWeight applies only for two state values and
 * complete data. It rejects over-long weights, then picks a list of names by weight type and looks
 * up IssuedBy in it. Every result is flagged as a warning, with a weight of 10, 5 or 0.
 */
using AG;
using AG.IDFormatValidity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Messages;
using StringPool;
using LicenseAnalysis;

namespace LicensingChecks
{
    [LicenseProvider(typeof(TALNOZO.jBN))]
    class LicenseWeightValidator : ILicenseAnalyzer
    {
        readonly bool IsWarning;
        readonly int BadValue;
        readonly int WeightForTypeErrorIssuedBy;

        /// <summary>
        /// Returns a fixed not-validated result, with IsValid null and weight 0, whatever the
        /// input.
        /// </summary>
        public LicenseAnalyzerResult Run(ISupportedFields idFrame, string State, ValidationType TypeVerification)
        {
            return new LicenseAnalyzerResult
            {
                Validated = false,
                IsValid = null,
                Issues = null,
                ErrorsCode = string.Empty,
                TypeVerification = TypeVerification,
                Field = ResourceStrings.TvA(4648),
                IsWarning = IsWarning,
                Weight = 0
            };
        }
        public LicenseAnalyzerResult ValidateWeight(IdentityCardPresenter Data, string State, ValidationType TypeVerification)
        {
            // State is upper-cased before the comparison and must not be null. Any other state, a
            // null weight or issuer, or an Empty weight type skips to the not-validated result at
            // the end.
            if ((State.ToUpper() == ResourceStrings.TvA(3130) || State.ToUpper() == ResourceStrings.TvA(3140))
                && Data.WeightKG.Value != null
                && Data.WeightLBS.Value != null
                && Data.IssuedBy.Value != null
                && Data.WeightType != WeightValueType.Empty
                )
            {
                // A weight longer than 8 characters in either unit fails at once with weight 10,
                // before the issuer lookup. For example, a 9-character kilogram value fails even
                // when the pound value is short.
                if (Data.WeightKG.Value.Length > 8 || Data.WeightLBS.Value.Length > 8)
                {
                    return new LicenseAnalyzerResult
                    {
                        Validated = true,
                        IsValid = false,
                        Issues = new[] { ResourceStrings.TvA(4664) },
                        ErrorsCode = ResourceStrings.TvA(4710),
                        Field = ResourceStrings.TvA(4648),
                        IsWarning = IsWarning,
                        Weight = WeightForTypeErrorIssuedBy
                    };
                }
                // Each message text is split on two separators, with empty pieces dropped, giving
                // the list of names to search.
                var TypesWeightForIssuedBy = new List<string>();
                switch (Data.WeightType)
                {
                    case WeightValueType.ExactValue:
                        TypesWeightForIssuedBy = MessageStrings.Message34().Split(new[] { ResourceStrings.TvA(3588), ResourceStrings.TvA(3596) }, StringSplitOptions.RemoveEmptyEntries).ToList();
                        break;
                    case WeightValueType.Range:
                        TypesWeightForIssuedBy = MessageStrings.Message35().Split(new[] { ResourceStrings.TvA(3588), ResourceStrings.TvA(3596) }, StringSplitOptions.RemoveEmptyEntries).ToList();
                        break;
                    case WeightValueType.Empty:
                        TypesWeightForIssuedBy = MessageStrings.Message36().Split(new[] { ResourceStrings.TvA(3588), ResourceStrings.TvA(3596) }, StringSplitOptions.RemoveEmptyEntries).ToList();
                        break;
                }
                // An empty list falls through to the not-validated result rather than failing the
                // card.
                if (TypesWeightForIssuedBy.Count > 0)
                {
                    // Matching is a case-insensitive substring test: IssuedBy "ab" matches an
                    // entry "XABY", so any entry containing the issuer counts. No match gives an
                    // invalid result with weight 5; a match gives a valid one with weight 0.
                    if (TypesWeightForIssuedBy.FindIndex(e => e.ToUpper().Contains(Data.IssuedBy.Value.ToUpper())) < 0) {
                        return new LicenseAnalyzerResult
                        {
                            Validated = true,
                            IsValid = false,
                            Issues = new[] { ResourceStrings.TvA(4722) },
                            ErrorsCode = ResourceStrings.TvA(4764),
                            TypeVerification = TypeVerification,
                            Field = ResourceStrings.TvA(4648),
                            IsWarning = IsWarning,
                            Weight = BadValue
                        };
                    } else
                    {
                        return new LicenseAnalyzerResult
                        {
                            Validated = true,
                            IsValid = true,
                            Issues = null,
                            ErrorsCode = string.Empty,
                            TypeVerification = TypeVerification,
                            Field = ResourceStrings.TvA(4648),
                            IsWarning = IsWarning,
                            Weight = 0
                        };
                    }

                }
            }
            return new LicenseAnalyzerResult
            {
                Validated = false,
                IsValid = null,
                Issues = null,
                ErrorsCode = string.Empty,
                TypeVerification = TypeVerification,
                Field = ResourceStrings.TvA(4648),
                IsWarning = IsWarning,
                Weight = 0
            };
        }
        /// <summary>
        /// IsWarning is true, so BuildValidationResult routes every finding from this class to
        /// warnings, never to errors.
        /// </summary>
        public LicenseWeightValidator()
        {
            IsWarning = true;
            BadValue = 5;
            WeightForTypeErrorIssuedBy = 10;
        }
        static LicenseWeightValidator()
        {
            LicenseManager.Validate(typeof(LicenseWeightValidator));
        }
    }
}
