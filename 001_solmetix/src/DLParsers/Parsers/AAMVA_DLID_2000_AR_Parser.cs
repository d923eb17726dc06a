/*
 * Parses the AR layout of AAMVA DL/ID 2000 magnetic-stripe text into a ParserResult. Parse splits
 * the card text at the "DL"/"ID" and "DA" line starts into mainOne, mainTwo and mainThree, and
 * checks them with this class's own Validate. It then runs seventeen ParserBase extractors,
 * including the fixed-position fields of mainThree, and finishes with ProcessResult. A failed
 * match, a failed validation or any exception from the extractors is logged and gives null.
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
    /// Defines AAMVA DL/ID 2000 AR parser.
    /// </summary>
    [DriverLicenseMagneticStripeParser("AAMVA DL/ID 2000 AR", Priority = 2, Guid = "{63D25EC2-A3E7-41FE-BACA-809FC2FF36C9}")]
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal sealed class AAMVA_DLID_2000_AR_Parser : ParserBase, IParser
    {
        /// <summary>
        /// Static constructor for BuildLicFileLicenseProvider.
        /// </summary>
        static AAMVA_DLID_2000_AR_Parser()
        {
            // this is needed for BuildLicFileLicenseProvider.
            LicenseManager.Validate(typeof(AAMVA_DLID_2000_AR_Parser));
        }

        /// <inheritdoc/>
        public ParserResult Parse(string input, string encoding)
        {
            // PreParse must come first, because the extractors add to dict and
            // keysListMissingValues, which it replaces for this call.
            PreParse();

            try
            {
                // Group 2 is the text after the line start "DL" or "ID", up to the line starting
                // "DA"; group 3 is the rest.
                var matchResult = Regex.Match(input, @"@\n\x1e\r(.*)^(?:DL|ID)(.*)^DA(.*)", RegexOptions.Compiled | RegexOptions.Multiline | RegexOptions.Singleline);
                // Both .* groups are greedy and Singleline lets them span lines, so the split
                // falls at the last "DL"/"ID" line start that still has a later "DA" line start,
                // and group 2 runs up to the last such "DA" line. The pattern is not anchored, so
                // the header characters @, LF, 0x1E, CR may appear anywhere in the input.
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

                // Element 1 is mainTwo, so the text right after the "DL" or "ID" prefix must start
                // with ";636".
                if (!Validate(new[] { mainOne, mainTwo, mainThree }))
                {
                    Logger.Error(GetType().FullName + " Parse/Validate error");
                    return null;
                }

                // The call order sets the order of keysListMissingValues. An exception in any
                // extractor, such as int.Parse in the date extractors, ends the run, and the
                // fields gathered so far are lost.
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
            // Replaces ParserBase.Validate with the same sequence of checks ("<= 1" here equals
            // the base's "< 2"), so editing the base version does not change this parser.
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
                Logger.Error(GetType().FullName + " parser parsing error: Second line contains " + splittedInput[1].Substring(1, 3) + " country code doesn't match 636 code");
                return false;
            }
            // Parse always passes three elements, so this check always passes for it.
            if (splittedInput.Length < 3)
            {
                Logger.Error($"{GetType().FullName} parser parsing error: a input length is {splittedInput.Length}, but expected at least 3");
                return false;
            }
            var phoneRegex = FieldValueValidator.PhoneRegex;
            if (!Regex.Match(splittedInput[0], phoneRegex).Success)
            {
                Logger.Error($"{GetType().FullName} parser parsing error: main1 regex error");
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
    }
}
