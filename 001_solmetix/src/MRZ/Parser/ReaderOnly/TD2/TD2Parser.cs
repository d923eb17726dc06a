/*
 * Turns the two lines of a travel-document machine readable zone into named fields. Parse splits
 * and checks the tokens, keeps the first two in _line1 and _line2, and then runs a chain of regex
 * rules over them. Each rule that matches adds its field to parsedValues under a key from Tags.
 * The issuer rule has to come first, because its failure clears enabled and ends the parse. The
 * added fields are wrapped in an IdentityCardPresenter and returned as a ParserResult, and any
 * exception inside Parse yields null.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using AG;
using ParsersV3.Attributes;

namespace MRZ.Parser.ReaderOnly.TD2
{
    [LicenseProvider(typeof(TALNOZO.jBN))]
    [ParserType(
        "Travel Document MRtd2",
        Priority = 1,
        Guid = "{5EE92129-8405-42C2-A638-B35A1E9E40A4}")]
    class TD2Parser : App.Parsing.TokenParserBase
    {
        /// <summary>
        /// Parse sets these two fields to the first two tokens before any rule runs, and every
        /// Parse*Part method reads only them, so the rules depend on Parse having run first.
        /// </summary>
        protected string _line1;
        protected string _line2;

        static TD2Parser()
        {
            // This runs once, before the type is first used. LicenseManager.Validate throws when
            // the provider grants no license, and the type then cannot be initialised.
            LicenseManager.Validate(typeof(TD2Parser));
        }

        public override ParserResult Parse(string text, string mrzText)
        {
            try
            {
                var extracted = SplitTokens(mrzText);
                if (!App.Validation.PatternValidator.AllValid(extracted))
                    return null;

                if (extracted.Length < 2)
                    return null;

                _line1 = extracted[0];
                _line2 = extracted[1];

                parsedValues.Add("DocumentType", "TravelDocument");

                // The issuer rule runs first because it is the only rule that can abort the parse,
                // by clearing enabled. The later rules simply skip their field when they do not match.
                ParseDocumentTypePart();
                if (!enabled) return null;
                ParseSubTypePart();
                ParseNamePart();
                ParseDocumentNumberPart();
                ParseBirthDatePart();
                ParseNationalityPart();
                ParseExpirationDatePart();
                ParseTypeCodePart();

                // Every key added to parsedValues is reported as a recognised field, so the field list
                // follows whichever rules matched.
                var idCard = new IdentityCardPresenter(this.parsedValues, "");
                if (idCard != null && this.parsedValues.Count > 0)
                {
                    var parseResult = new ParserResult(idCard, this.parsedValues.Keys.ToArray(), new string[0]);
                    return parseResult;
                }

                return null;
            }
            catch (Exception err)
            {
                SetDebugIndent(Debug.IndentLevel, err);
                return null;
            }
        }

        private void ParseNamePart()
        {
            var match = Regex.Match(_line1, @"^[\w<]{5}([\w<]+?)<<(\w+)<?([\w<]*)$");
            if (match.Success)
            {
                var surname = match.Groups[1].Value.Replace('K', 'C');
                var firstname = match.Groups[2].Value;
                var middlename = match.Groups[3].Value.Trim('<').Replace('K', 'C');

                this.parsedValues.Add(Tags.DocumentName, surname);
                this.parsedValues.Add(Tags.DocFirstName, firstname);
                this.parsedValues.Add(Tags.Fullname, middlename);

                return;
            }

            // This is reached when the first pattern fails, for example when no << is followed by
            // a letter. A single filler then ends the surname, so AAA<BBB<CC<<< gives AAA, BBB and
            // CC. If this pattern fails as well, no name field is added.
            match = Regex.Match(_line1, @"^[\w<]{5}(\w+)<(\w+)<?([\w<]*)$");
            if (match.Success)
            {
                var surname = match.Groups[1].Value.Replace('K', 'C');
                var firstname = match.Groups[2].Value;
                var middlename = match.Groups[3].Value.Trim('<').Replace('K', 'C');

                this.parsedValues.Add(Tags.DocumentName, surname);
                this.parsedValues.Add(Tags.DocFirstName, firstname);
                this.parsedValues.Add(Tags.Fullname, middlename);
            }
        }

        private void ParseTypeCodePart()
        {
            var match = Regex.Match(_line1, @"^([\w<]{2})");
            if (match.Success)
            {
                string typeCode = match.Groups[1].Value.Replace('K', 'C');
                this.parsedValues.Add(Tags.DocumentTypeSubTypeRus, typeCode);
            }
        }

        private void ParseExpirationDatePart()
        {
            // The pattern is not anchored, so the first position that fits is used: six birth
            // characters, a check digit, the sex character, then six expiry digits and their check
            // digit.
            var match = Regex.Match(_line2, @"[\d\w]{6}\d[\w\<](\d{2})(\d{2})(\d{2})\d");
            if (match.Success)
            {
                string year = match.Groups[1].Value;
                string month = match.Groups[2].Value;
                string day = match.Groups[3].Value;

                if (int.TryParse(year, out int shortYear))
                {
                    GregorianCalendar gregorianCalendar = new GregorianCalendar();
                    // A TwoDigitYearMax from IdParser.IdCardParser.GetTwoDigitYearMax() is used only when it lies in 99..9999,
                    // the range GregorianCalendar accepts. Otherwise the calendar default applies.
                    // With a maximum of 2049, 49 becomes 2049 and 50 becomes 1950.
                    if (IdParser.IdCardParser.GetTwoDigitYearMax() >= 99 && IdParser.IdCardParser.GetTwoDigitYearMax() <= 9999)
                    {
                        gregorianCalendar.TwoDigitYearMax = IdParser.IdCardParser.GetTwoDigitYearMax();
                    }

                    year = gregorianCalendar.ToFourDigitYear(shortYear).ToString();
                }
                else
                {
                    year = "19" + year;
                }

                string expirationDate = year + month + day;

                this.parsedValues.Add(Tags.DocExpiredDate, expirationDate);
            }
        }

        private void ParseNationalityPart()
        {
            // The rule skips the nine-character number and its check position and trims the next
            // three characters. D<< becomes D, and an all-filler field adds nothing.
            var match = Regex.Match(_line2, @"^[\w<]{9}[\d<]([\w<]{3})");
            if (match.Success)
            {
                var nationality = match.Groups[1].Value.Trim('<');
                if (!string.IsNullOrEmpty(nationality))
                {
                    this.parsedValues.Add(Tags.IssuerOrg, nationality);
                }
            }
        }

        private void ParseBirthDatePart()
        {
            var match = Regex.Match(_line2, @"(\d{2})(\d{2})(\d{2})\d[\w\<]\d{6}\d");
            if (match.Success)
            {
                int year = int.Parse(match.Groups[1].Value);
                string month = match.Groups[2].Value;
                string day = match.Groups[3].Value;

                // The century depends on the clock. 1900 is tried first and is replaced by 2000
                // when it lies more than 100 years back. In a current year of 2030, 25 gives 1925,
                // which is 105 years back, so it becomes 2025, while 40 stays 1940.
                int fullYear = 1900 + year;
                if ((DateTime.Now.Year - fullYear) > 100) fullYear = 2000 + year;

                string birthDate = fullYear.ToString() + month + day;

                this.parsedValues.Add(Tags.Birthdate, birthDate);
            }
        }

        private void ParseDocumentNumberPart()
        {
            // The nine characters of line 2 are the number, then its check position, then three
            // letters or fillers.
            var match = Regex.Match(_line2, @"^([\w<]{9})(\d|\<)([a-zA-Z<]{3})");
            if (match.Success)
            {
                var documentCode = match.Groups[1].Value.Trim('<');

                var check = match.Groups[2].Value;
                // A filler in the check position means the number continues in the optional data
                // of line 2: the rest of the number, then its check digit, then a filler.
                if (check == "<")
                {
                    // The rule skips the 28 fixed characters. The greedy \w* runs to the first
                    // filler and then gives back one character for the digit, so optional data
                    // 8903<<< appends 890 and leaves 3 as its check digit. AB1234567 therefore
                    // becomes AB1234567890.
                    match = System.Text.RegularExpressions.Regex.Match(_line2, @"^[\w<]{28}(\w*)(\d)<");
                    if (match.Success)
                    {
                        var extraSymbol = match.Groups[1].Value.Trim('<');
                        var extraSymbolCheck = match.Groups[2].Value;
                        documentCode += extraSymbol;
                    }
                }

                this.parsedValues.Add(Tags.IssuerOrgCode, documentCode);
            }
        }

        private void ParseSubTypePart()
        {
            // The pattern is anchored only at the end, so the line must end with a filler, and the
            // group holds at most 31 characters. For a 36-character line the leftmost fit starts
            // at index 1, so the group covers indexes 4 to 34.
            var match = Regex.Match(_line1, @"[\w<]{3}([\w<]{2,31})<$");
            if (match.Success)
            {
                string line = match.Groups[1].Value.Replace('K', 'C');
                this.parsedValues.Add(Tags.DocumentTypeSubType, line);
            }
        }

        private void ParseDocumentTypePart()
        {
            // The line must begin with ID or I< followed by one to three ASCII letters. A filler
            // or digit ends the letters, so IDD<< gives D and ID<AB fails.
            var match = Regex.Match(_line1, @"^(I[D<])([a-zA-Z]{1,3})");
            if (match.Success)
            {
                var countryCode = match.Groups[2].Value;
                var countryCodeSuffix = match.Groups[3].Value;
                this.parsedValues.Add(Tags.DocumentCountryCode, countryCode + countryCodeSuffix);
            }
            else
            {
                IdParser.IdCardParser.LogMessage($"{GetType().FullName}: document issuer was not parsed. Parsing rule is failed");
                enabled = false;
            }
        }
    }
}
