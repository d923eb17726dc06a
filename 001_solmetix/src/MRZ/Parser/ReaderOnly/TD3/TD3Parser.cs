/*
 * Turns the two lines of a passport zone, one whose first line starts with P, into named fields.
 * Parse resets enabled, splits and checks the tokens, requires exactly two, stores them in _line1
 * and _line2 and then runs regex rules over them. Each rule adds its field to parsedValues under a
 * key from Tags. The issuer rule has to run first, because its failure clears enabled and stops
 * the parse. Every path that returns null, including a caught exception, first logs through
 * IdParser.IdCardParser.LogMessage.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using AG;
using ParsersV3.Attributes;

namespace MRZ.Parser.ReaderOnly.TD3
{
    [LicenseProvider(typeof(TALNOZO.jBN))]
    [ParserType(
        "Machine Readable Passport",
        Priority = 1,
        Guid = "{277A8641-F69D-44B7-B028-96563DBFDBA4}")]
    class TD3Parser : App.Parsing.TokenParserBase
    {
        /// <summary>
        /// Parse overwrites both fields before the rules run, and the rules read nothing else of
        /// the zone.
        /// </summary>
        protected string _line1;
        protected string _line2;

        static TD3Parser()
        {
            LicenseManager.Validate(typeof(TD3Parser));
        }

        public override ParserResult Parse(string text, string mrzText)
        {
            try
            {
                // enabled is reset on every call, so a failed issuer rule from an earlier parse does
                // not reject this one.
                enabled = true;

                var extracted = SplitTokens(mrzText);
                if (!App.Validation.PatternValidator.AllValid(extracted))
                {
                    IdParser.IdCardParser.LogMessage($"{GetType().FullName} failed to parse");
                    return null;
                }

                // Exactly two tokens are required, so a zone with three or more lines is rejected
                // here.
                if (extracted.Length != 2)
                {
                    IdParser.IdCardParser.LogMessage(string.Format("{0} extracted 1 for Document1. Expected 2: {1}",
                        GetType().FullName, extracted.Length));
                    return null;
                }

                _line1 = extracted[0];
                _line2 = extracted[1];

                parsedValues.Add("DocumentType", "Passport");

                // The issuer rule runs first because only it can abort, by clearing enabled. The
                // remaining rules each add their field only on a match.
                ParseDocumentTypePart();
                if (!enabled) return null;
                ParseSubTypePart();
                ParseNamePart();
                ParseDocumentNumberPart();
                ParseBirthDatePart();
                ParseNationalityPart();
                ParseExpirationDatePart();
                ParseTypeCodePart();

                var idCard = new IdentityCardPresenter(this.parsedValues, "");
                // The result lists every key in parsedValues, including the fixed DocumentType entry added
                // above.
                if (idCard != null && this.parsedValues.Count > 0)
                {
                    var parseResult = new ParserResult(idCard, this.parsedValues.Keys.ToArray(), new string[0]);
                    return parseResult;
                }
                IdParser.IdCardParser.LogMessage(string.Format(
                    "{0}: document was not parsed. Result is null. Parsing rule is failed. idCard is {1}. Number of fields  {2}",
                    GetType().FullName, (idCard == null) ? "null" : "not null", this.parsedValues.Count));
                return null;
            }
            catch (Exception err)
            {
                IdParser.IdCardParser.LogMessage(string.Format("{0}: unhandled exception {1}", GetType().FullName, err));
                SetDebugIndent(Debug.IndentLevel, err);
                return null;
            }
        }

        private void ParseNamePart()
        {
            // Five characters of type and issuer are skipped. The surname ends at the first <<
            // that is followed by a word character, so AAA<<BBB<CC<< yields AAA, BBB and CC. K
            // becomes C everywhere except in the first name.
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

            // This fallback is used when no << is followed by a letter. A single filler separates
            // the parts here, so AAA<BBB<CC gives AAA, BBB and CC.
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
            // Two characters are taken with any fillers, and K becomes C.
            var match = Regex.Match(_line1, @"^([\w<]{2})");
            if (match.Success)
            {
                var typeCode = match.Groups[1].Value.Replace('K', 'C');
                this.parsedValues.Add(Tags.DocumentTypeSubTypeRus, typeCode);
            }
        }

        private void ParseNationalityPart()
        {
            // The three characters after the number and its check position are trimmed of fillers,
            // so D<< gives D, and an empty result adds no field.
            var match = Regex.Match(_line2, @"^[\w<]{9}[\d<]([\w<]{3})");
            if (match.Success)
            {
                var documentIssuer = match.Groups[1].Value.Trim('<');
                if (!string.IsNullOrEmpty(documentIssuer))
                {
                    this.parsedValues.Add(Tags.IssuerOrg, documentIssuer);
                }
            }
        }

        private void ParseExpirationDatePart()
        {
            // The pattern is unanchored. Six birth characters, a check digit and a sex character
            // come before the captured expiry year, month and day.
            var match = Regex.Match(_line2, @"[\d\w]{6}\d[\w\<](\d{2})(\d{2})(\d{2})\d");
            if (match.Success)
            {
                string year = match.Groups[1].Value;
                var month = match.Groups[2].Value;
                var day = match.Groups[3].Value;

                GregorianCalendar gregorianCalendar = new GregorianCalendar();
                // IdParser.IdCardParser.GetTwoDigitYearMax() becomes the two-digit year limit only inside 99..9999. With a limit
                // of 2049, 30 becomes 2030 and 60 becomes 1960.
                if (IdParser.IdCardParser.GetTwoDigitYearMax() >= 99 && IdParser.IdCardParser.GetTwoDigitYearMax() <= 9999)
                {
                    gregorianCalendar.TwoDigitYearMax = IdParser.IdCardParser.GetTwoDigitYearMax();
                }

                if (int.TryParse(year, out int shortYear))
                {
                    year = gregorianCalendar.ToFourDigitYear(shortYear).ToString();
                }
                else
                {
                    year = "19" + year;
                }

                // Month and day are not checked, so the text is yyyyMMdd as read. With a limit of
                // 2049, 251231 becomes 20251231.
                var expirationDate = year + month + day;

                this.parsedValues.Add(Tags.DocExpiredDate, expirationDate);
            }
        }

        private void ParseBirthDatePart()
        {
            var match = Regex.Match(_line2, @"(\d{2})(\d{2})(\d{2})\d[\w\<]\d{6}\d");
            if (match.Success)
            {
                int year = int.Parse(match.Groups[1].Value);
                var month = match.Groups[2].Value;
                var day = match.Groups[3].Value;

                // 1900 is the first guess and becomes 2000 when it is more than 100 years before
                // the current year. In a current year of 2030, 25 gives 2025 and 40 gives 1940, so
                // the same zone can give another year later on.
                var fullYear = 1900 + year;
                if ((DateTime.Now.Year - fullYear) > 100) fullYear = 2000 + year;

                string birthDate = fullYear.ToString() + month + day;

                this.parsedValues.Add(Tags.Birthdate, birthDate);
            }
        }

        private void ParseDocumentNumberPart()
        {
            // A digit among the three characters after the check position makes the whole rule
            // fail, and then no number is stored.
            var match = Regex.Match(_line2, @"^([\w<]{9})(\d|\<)([a-zA-Z<]{3})");
            if (match.Success)
            {
                string documentNumber = match.Groups[1].Value.Trim('<');
                string check = match.Groups[2].Value;
                // When the check position holds a filler, the number is continued in the optional
                // data of line 2: the rest of the number, then its check digit, then a filler.
                if (check == "<")
                {
                    // The first 28 characters are skipped. \w* stops at the first filler and gives
                    // back its last character as the check digit, so optional data 8903<<< appends
                    // 890. If no digit stands right before a filler, only the trimmed nine
                    // characters are kept.
                    match = System.Text.RegularExpressions.Regex.Match(_line2, @"^[\w<]{28}(\w*)(\d)<");
                    if (match.Success)
                    {
                        string extraSymbol = match.Groups[1].Value.Trim('<');
                        string extraSymbolCheck = match.Groups[2].Value;
                        documentNumber += extraSymbol;
                    }
                }

                this.parsedValues.Add(Tags.IssuerOrgCode, documentNumber);
            }
        }

        private void ParseSubTypePart()
        {
            // The line must end with a filler, and the group holds at most 31 characters. On a
            // 44-character line the leftmost fit starts at index 9, so the subtype covers indexes
            // 12 to 42.
            var match = Regex.Match(_line1, @"[\w<]{3}([\w<]{2,31})<$");
            if (match.Success)
            {
                var subType = match.Groups[1].Value.Replace('K', 'C');
                this.parsedValues.Add(Tags.DocumentTypeSubType, subType);
            }
        }

        private void ParseDocumentTypePart()
        {
            // Only zones whose line 1 starts with P are accepted here. The letters of the three
            // characters after the type form the country code.
            var match = Regex.Match(_line1, @"^P[\w<]([a-zA-Z]{1,3})");
            if (match.Success)
            {
                var countryCode = match.Groups[1].Value;
                var countryCodeSuffix = match.Groups[2].Value;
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
