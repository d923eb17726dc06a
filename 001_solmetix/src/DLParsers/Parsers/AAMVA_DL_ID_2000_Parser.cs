/*
 * Parses the three-part AAMVA DL/ID 2000 layout with the same split and the same seventeen
 * extractors as the AR parser. It uses its own Validate, which skips the PhoneRegex check, and its
 * own ZIP handling. Parse fills mainOne, mainTwo and mainThree from the "DL"/"ID" and "DA" line
 * starts, validates them and returns ProcessResult. A failed match, a failed validation or any
 * exception gives null.
 */
namespace DLParsers.Parsers
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Text.RegularExpressions;
    using AG;
    using DLParsers.Common;
    using cWP;
    using LogEngine;
    using TALNOZO;

    /// <summary>
    /// Defines AAMVA DL/ID 2000 parser.
    /// </summary>
    [DriverLicenseMagneticStripeParser("AAMVA DL/ID 2000", Priority = 1, Guid = "{A9DBD346-0CF0-4eae-95A2-2222DC807DED}")]
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal sealed class AAMVA_DL_ID_2000_Parser : ParserBase, IParser
    {
        /// <summary>
        /// Static constructor for BuildLicFileLicenseProvider.
        /// </summary>
        static AAMVA_DL_ID_2000_Parser()
        {
            // this is needed for BuildLicFileLicenseProvider.
            LicenseManager.Validate(typeof(AAMVA_DL_ID_2000_Parser));
        }

        public ParserResult Parse(string input, string encoding)
        {
            PreParse();

            try
            {
                // This is the same pattern as the AR parser, but mainTwo keeps group 2 as it is
                // instead of rebuilding it from "DL". Groups 1, 2 and 3 are the text before the
                // line starting "DL" or "ID", the rest up to the line starting "DA", and the rest.
                var matchResult = Regex.Match(input, @"@\n\x1e\r(.*)^(?:DL|ID)(.*)^DA(.*)", RegexOptions.Compiled | RegexOptions.Multiline | RegexOptions.Singleline);
                // As in the AR parser, the greedy groups split at the last "DL"/"ID" line start
                // that still has a later "DA" line start.
                if (matchResult.Success)
                {
                    mainOne = matchResult.Groups[1].Value;
                    mainTwo = matchResult.Groups[2].Value;
                    mainThree = matchResult.Groups[3].Value;
                }
                else
                {
                    Logger.Error(GetType().FullName + " parser parsing error: cant get inputMatch");
                    return null;
                }

                if (!Validate(new[] { mainOne, mainTwo, mainThree }))
                {
                    Logger.Error(GetType().FullName + " Parse/Validate error");
                    return null;
                }

                // ExtractZip resolves to this class's override, which searches mainThree with
                // ZipPlusFourRegex instead of ZipRegex.
                ExtractDOB();
                ExtractIIN();
                ExtractSSN();
                ExtractLicenseNumber();
                ExtractIssueDate();
                ExtractCityInner();
                ExtractStreetAddress();
                ExtractZip();
                ExtractGender();
                ExtractExpirationDate();
                ExtractPostalCode();
                ExtractCity();
                ExtractAddress();
                ExtractNextFeatures1();
                ExtractNextFeatures2();
                ExtractNextFeatures3();
                ExtractNextFeatures4();

                return ProcessResult();
            }
            catch (Exception ex)
            {
                Logger.Error($"{GetType().FullName} parser parsing error. Exception: {ex}");
                ParserBase.SetIndentLevel(Debug.IndentLevel, ex);
                return null;
            }
        }

        /// <inheritdoc />
        protected override bool Validate(string[] splittedInput)
        {
            // Unlike ParserBase.Validate, element 0 is not tested against PhoneRegex and there is
            // no three-element check. Element 1 must still begin with ";636", and element 0 must
            // still not match NonLicenseNumbers.
            if (splittedInput.Length <= 1)
            {
                Logger.Error($"{GetType().FullName} parser parsing error: a input length is {splittedInput.Length}");
                return false;
            }
            if (splittedInput[1][0] != ';')
            {
                Logger.Error($"{GetType().FullName} parser parsing error: first symbol on second line is '{splittedInput[1][0]}', but expected ';'");
                return false;
            }
            if (splittedInput[1][1] != '6')
            {
                Logger.Error($"{GetType().FullName} parser parsing error: first symbol on second line is '{splittedInput[1][1]}', but device code must be 6");
                return false;
            }
            if (splittedInput[1].Substring(1, 3) != "636")
            {
                Logger.Error($"{GetType().FullName} parser parsing error: Second line contains {splittedInput[1].Substring(1, 3)} country code doesn't match 636 code");
                return false;
            }
            var lineWithoutLicenceNumbers = FieldValueValidator.NonLicenseNumbers;
            if (Regex.Match(splittedInput[0], lineWithoutLicenceNumbers).Success)
            {
                Logger.Error($"{GetType().FullName} parser parsing error: null l1str");
                return false;
            }
            return true;
        }

        /// <inheritdoc/>
        protected override void ExtractZip()
        {
            // Reads the ZipPlusFourGroupName group instead of group 1. Only a nine-character value
            // is changed, so "123456789" becomes "12345", ZipCodeSeparator and "6789"; unlike the
            // base version, a six-character value gets no inserted space.
            var match = Regex.Match(mainThree, FieldValueValidator.ZipPlusFourRegex);
            if (match.Success)
            {
                var outStr = match.Groups[FieldValueValidator.ZipPlusFourGroupName].Value.Trim();
                if (!string.IsNullOrEmpty(outStr))
                {
                    if (outStr.Length == 9)
                    {
                        outStr = outStr.Insert(5, FieldValueValidator.ZipCodeSeparator);
                    }
                    dict.Add(DLKeyValuesStrings.DLKeyZipCode, outStr);
                    return;
                }
            }

            // Reached when the pattern finds nothing or the group is blank after trimming.
            AddKeyToMissingValues(DLKeyValuesStrings.DLKeyZipCode);
        }
    }
}
