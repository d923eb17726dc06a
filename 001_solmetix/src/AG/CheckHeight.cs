/*
 * Judges a height field in the IdentityCardPresenter overload, while the ISupportedFields overload
 * always returns a not-validated result with weight 0. For CA or OR issuer arguments and a
 * non-empty height on a card with an issuer, the height length is first compared with that
 * issuer's limit in BarcodeRegistry, and a longer value fails as cut off with weight 20. Otherwise
 * the card's HeightType picks one of six message strings, split into tokens, and the card's issuer
 * must appear inside one of them. A match is valid with weight 0, and a miss fails the format with
 * weight 5.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using AG.IDFormatValidity;
using LicenseAnalysis;
using Messages;
using NPI;

namespace AG
{
    [LicenseProvider(typeof(TALNOZO.jBN))]
    public class CheckHeight : ILicenseAnalyzer
    {
        private readonly bool isWarning;
        private readonly int validWeight;
        private readonly int warningWeight;

        public LicenseAnalyzerResult Run(ISupportedFields analyzeableObject, string issuedBy, ValidationType validationType)
        {
            return new LicenseAnalyzerResult
            {
                Validated = false,
                IsValid = null,
                Issues = null,
                ErrorsCode = string.Empty,
                TypeVerification = validationType,
                Field = "Height",
                IsWarning = isWarning,
                Weight = 0
            };
        }

        /// <summary>
        /// There is no try/catch, so a null issuedBy throws NullReferenceException to the caller.
        /// </summary>
        public LicenseAnalyzerResult Run(IdentityCardPresenter analyzeableObject, string issuedBy, ValidationType validationType)
        {
            // IsNullOrEmpty rejects both null and "", so an absent height never reaches the length
            // test.
            if ((issuedBy.ToUpper() == "CA" || issuedBy.ToUpper() == "OR")
                && !string.IsNullOrEmpty(analyzeableObject.Height.Value)
                && analyzeableObject.IssuedBy.Value != null)
            {
                // idx is the issuer's position in BarcodeRegistry.States; idx >= 0 guards the
                // array access below.
                var idx = BarcodeRegistry.getIndexState(analyzeableObject.IssuedBy.Value);
                // The lookup adds an issuer the registry lacks, so every issuer has a length limit;
                // a height longer than it counts as cut off and carries the larger weight, 20.
                if (idx >= 0
                    && analyzeableObject.Height.Value.Length > BarcodeRegistry.States[idx].HeightValueLength
                    )
                {
                    // Example: with a HeightValueLength of 3, "5-11" has 4 characters and stops
                    // here with weight 20, before any format list is read.
                    return new LicenseAnalyzerResult
                    {
                        Validated = true,
                        IsValid = false,
                        Issues = new[] { "Height isn't valid" },
                        ErrorsCode = "SolmeTixErrorHeightCutOff",
                        TypeVerification = validationType,
                        Field = "Height",
                        IsWarning = isWarning,
                        Weight = warningWeight
                    };
                }
                // It starts empty, so NotSet or any HeightType the switch does not name skips the
                // format check and ends in the not-validated result.
                var heights = new List<string>();
                // The unit chosen here only decides which list is read. Each list is searched for
                // the card's issuer, not for the height text.
                switch (analyzeableObject.HeightType)
                {
                    case HeightValueType.Inch:
                        // The lists are split the same way as the other checks' lists: on '|' and
                        // ' ', with empty pieces dropped.
                        heights = MessageStrings.Message32().Split(new[] { "|", " " }, StringSplitOptions.RemoveEmptyEntries).ToList();
                        break;
                    case HeightValueType.Foot:
                        heights = MessageStrings.Message31().Split(new[] { "|", " " }, StringSplitOptions.RemoveEmptyEntries).ToList();
                        break;
                    case HeightValueType.InchFirstSymbolZero:
                        heights =
                            MessageStrings.Message33().Split(new[] { "|", " " },
                                StringSplitOptions.RemoveEmptyEntries).ToList();
                        break;
                    case HeightValueType.Centimeter:
                        heights =
                            MessageStrings.Message28().Split(new[] { "|", " " }, StringSplitOptions.RemoveEmptyEntries)
                                .ToList();
                        break;

                    case HeightValueType.CentimeterWithOutUnit:
                        heights =
                            MessageStrings.Message29().Split(new[] { "|", " " },
                                StringSplitOptions.RemoveEmptyEntries).ToList();
                        break;

                    case HeightValueType.Empty:
                        heights =
                            MessageStrings.Message30().Split(new[] { "|", " " }, StringSplitOptions.RemoveEmptyEntries).ToList();
                        break;

                    // NotSet leaves heights empty, so nothing is judged for this card.
                    case HeightValueType.NotSet:
                        break;

                }
                if (heights.Count > 0)
                {
                    // This is a substring match after upper-casing, so issuer "ca" matches any
                    // token that contains "CA".
                    if (heights.FindIndex(et => et.ToUpper().Contains(analyzeableObject.IssuedBy.Value.ToUpper())) >=
                        0)
                    {
                        // A passing height adds weight 0.
                        return new LicenseAnalyzerResult
                        {
                            Validated = true,
                            IsValid = true,
                            Issues = null,
                            ErrorsCode = string.Empty,
                            TypeVerification = validationType,
                            Field = "Height",
                            IsWarning = isWarning,
                            Weight = 0
                        };
                    }

                    // A format miss uses entry 20 of SpecificErrorsCodes and validWeight, 5, which
                    // is lower than the cut-off case's 20.
                    return new LicenseAnalyzerResult
                    {
                        Validated = true,
                        IsValid = false,
                        Issues = new[] { "Height is incorrect Format" },
                        ErrorsCode = MessageStrings.SpecificErrorsCodes[20],
                        TypeVerification = validationType,
                        Field = "Height",
                        IsWarning = isWarning,
                        Weight = validWeight
                    };
                }
            }

            // Reached for another issuer argument, an empty height, a null card issuer, or an
            // empty list.
            return new LicenseAnalyzerResult
            {
                Validated = false,
                IsValid = null,
                Issues = null,
                ErrorsCode = string.Empty,
                TypeVerification = validationType,
                Field = "Height",
                IsWarning = isWarning,
                Weight = 0
            };

        }


        /// <summary>
        /// validWeight applies to a format miss and warningWeight to a cut-off height, while
        /// passing and unchecked results use 0.
        /// </summary>
        public CheckHeight()
        {
            isWarning = true;
            validWeight = 5;
            warningWeight = 20;
        }

        static CheckHeight()
        {
            // Runs once before the type is first used; a thrown license exception makes every
            // later use of the type fail.
            LicenseManager.Validate(typeof(CheckHeight));
        }
    }
}
