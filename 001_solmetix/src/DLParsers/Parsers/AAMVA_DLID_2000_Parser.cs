/*
 * Parses the two-part AAMVA DL/ID 2000 layout, which has no "DA" section. Parse splits the card
 * text into mainOne and mainTwo at the last line starting "DL" or "ID" and validates those two
 * with its own Validate. It then runs only the eight extractors that read mainOne and mainTwo and
 * finishes with ProcessResult. A failed match, a failed validation or an extractor exception all
 * give null.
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
    /// Defines AAMVA DL/ID 2000.
    /// </summary>
    [LicenseProvider(typeof(TALNOZO.jBN))]
    [DriverLicenseMagneticStripeParser("AAMVA DL/ID 2000", Priority = 2, Guid = "{008D85A7-EA17-4AC5-9D0C-96F12557AB5D}")]
    internal sealed class AAMVA_DLID_2000_Parser : ParserBase, IParser
    {
        /// <summary>
        /// Static constructor for BuildLicFileLicenseProvider.
        /// </summary>
        static AAMVA_DLID_2000_Parser()
        {
            // this is needed for BuildLicFileLicenseProvider.
            LicenseManager.Validate(typeof(AAMVA_DLID_2000_Parser));
        }

        public ParserResult Parse(string input, string encoding)
        {
            // Runs before the match, so dict and keysListMissingValues are fresh for this call.
            PreParse();

            try
            {
                // Group 2 is the text after the line start "DL" or "ID". No ExtractZip or
                // ExtractCity step follows, because mainThree stays empty here.
                var matchResult = Regex.Match(input, @"@\n\x1e\r(.*)^(?:DL|ID)(.*)", RegexOptions.Compiled | RegexOptions.Multiline | RegexOptions.Singleline);
                // Group 2 is greedy up to the end of the input, so mainTwo carries every line
                // after the chosen "DL"/"ID" prefix.
                if (matchResult.Success)
                {
                    mainOne = matchResult.Groups[1].Value;
                    mainTwo = matchResult.Groups[2].Value;
                }
                else
                {
                    Logger.Error(GetType().FullName + " parser parsing error: cant get inputMatch");
                    return null;
                }

                if (!Validate(new[] { mainOne, mainTwo }))
                {
                    Logger.Error(GetType().FullName + " Parse/Validate error");
                    return null;
                }

                // ProcessResult still needs at least two of these eight fields to return a result.
                ExtractDOB();
                ExtractIIN();
                ExtractLicenseNumber();
                ExtractIssueDate();
                ExtractCityInner();
                ExtractStreetAddress();
                ExtractGender();
                ExtractExpirationDate();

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
            // Uses the same checks as ParserBase.Validate except the three-element check, which
            // would reject the two elements Parse passes.
            if (splittedInput.Length <= 1)
            {
                Logger.Error(GetType().FullName + " parser parsing error: a input length is " + splittedInput.Length + "");
                return false;
            }
            // mainTwo must begin with ";636"; a shorter mainTwo that gets past the earlier checks
            // makes the indexing or Substring throw, which Parse catches.
            if (splittedInput[1][0] != ';')
            {
                Logger.Error(GetType().FullName + " parser parsing error: first symbol on second line is '" + splittedInput[1][0] + "', but expected ';'");
                return false;
            }
            if (splittedInput[1][1] != '6')
            {
                Logger.Error(GetType().FullName + " parser parsing error: first symbol on second line is '" + splittedInput[1][1] + "', but device code must be 6");
                return false;
            }
            if (!(splittedInput[1].Substring(1, 3) == "636"))
            {
                Logger.Error($"{GetType().FullName} parser parsing error: Second line contains {splittedInput[1].Substring(1, 3)} country code doesn't match 636 code");
                return false;
            }
            var phoneRegex = FieldValueValidator.PhoneRegex;

            if (!Regex.Match(splittedInput[0], phoneRegex).Success)
            {
                Logger.Error($"{GetType().FullName} parser parsing error: main1 regex error");
                return false;
            }
            if (Regex.Match(splittedInput[0], FieldValueValidator.NonLicenseNumbers).Success)
            {
                Logger.Error($"{GetType().FullName} parser parsing error: null l1str");
                return false;
            }
            return true;
        }
    }
}
