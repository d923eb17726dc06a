/*
 * Several parsers turn a raw magnetic-stripe string into a ParserResult that maps field keys from
 * Constants.Id to text values. Each parser class carries a
 * DriverLicenseMagneticStripeParserAttribute holding a version label, a priority, a Guid, a parser
 * type and optionally a country code. Every Parse call stores the input and checks its header
 * shape, returning null if the check fails. It then runs field extractors in a fixed order that
 * add values to an items dictionary, and then builds the result. Any exception inside Parse is
 * caught and also yields null. The three AAMVA parsers inherit their extractors and state from
 * IdentityCardParserBaseDLID and override only the header check and the licence-number extraction;
 * the Australian and WH parsers keep their own state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace AG {
    /// <summary>
    /// Attribute for driver license parser classes (<see cref="AG.Parsers.Aamva2000Parser"/>, <see cref="AG.Parsers.Aamva2019Parser"/>, and <see cref="AG.Parsers.Aamva2000AnrParser"/>)
    /// </summary>
    /// <remarks>
    /// Initialize a new instance of the <see cref="AG.DriverLicenseMagneticStripeParserAttribute"/> class
    /// </remarks>
    /// <param name="version"></param>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    internal sealed class DriverLicenseMagneticStripeParserAttribute : Attribute, IParserAttribute {
        /// <summary>
        /// Set only by the constructor and never changed afterwards.
        /// </summary>
        private readonly string _version;
        private int _priority;
        private string _guid;
        private ParserType _parserType;
        private string _countryCode;
        private string _jurisdiction;

        /// <summary>
        /// Defaults ParserType to AamvaMagneticStripe. C# applies named attribute arguments after
        /// the constructor runs, so a usage such as ParserType = ParserType.MagneticStripe on
        /// MagneticStripeWhParser replaces this default.
        /// </summary>
        public DriverLicenseMagneticStripeParserAttribute(string version) {
            this._parserType = ParserType.AamvaMagneticStripe;
            this._version = version;
        }

        public string Version {
            get {
                return this._version;
            }
        }

        /// <summary>
        /// Assigned through a named argument; the parsers in this file use values 1 to 3, and two
        /// parsers share each of the values 1 and 3.
        /// </summary>
        public int Priority {
            get {
                return this._priority;
            }
            set {
                this._priority = value;
            }
        }

        public string Guid {
            get {
                return this._guid;
            }
            set {
                this._guid = value;
            }
        }

        public ParserType ParserType {
            get {
                return this._parserType;
            }
            set {
                this._parserType = value;
            }
        }

        public string CountryCode {
            get {
                return this._countryCode;
            }
            set {
                _countryCode = value;
            }
        }

        /// <summary>
        /// Reads and writes the _jurisdiction field; among the parsers here only Aamva2019Parser
        /// sets it.
        /// </summary>
        public string JC {
            get {
                return this._jurisdiction;
            }
            set {
                _jurisdiction = value;
            }
        }
    }
}

namespace AG.Parsers {
    /// <summary>
    /// Implements a parser for aamva 2000 standard documents.
    /// </summary>
    [DriverLicenseMagneticStripeParser("AAMVA DL/ID 2000", Priority = 3, Guid = "{8838BE87-228A-40C3-A537-47F78549E794}")]
    sealed class Aamva2000AnrParser : IdentityCardParserBaseDLID, IParser {
        /// <summary>
        /// Does no splitting: the whole input becomes _buffer1, which the inherited extractors
        /// read. Only the licence number, last name, city and post code are extracted.
        /// </summary>
        public AG.ParserResult Parse(string buffer, string uid) {
            this.InitData();
            try {
                this._buffer1 = buffer;

                // checks the header
                if (!this.ValidateSplitBuffer(new string[] { null, _buffer1, null })) {
                    Debug.WriteLine(this.GetType().FullName + @".Parse, check header failed, return null.");
                    return null;
                }

                // GetFullName is the override below; the other three calls are inherited and add
                // their own keys to the items, or record them as missing.
                this.GetFullName();
                this.GetLastName();
                this.GetCity();
                this.GetPostCode();
                return this.GetResult();
            } catch (Exception ex) {
                Debug.WriteLine(string.Format(@"{0}.Parse, exception occured. Exception={1}", this.GetType().FullName, ex));
                // Restores Debug.IndentLevel from the current level after a failure, so the
                // exception path leaves the indent level set.
                IdentityCardParserBaseDLID.ResetDebugIndentLevel(Debug.IndentLevel, ex);
                return null;
            }
        }

        /// <summary>
        /// The buffer is accepted when the array has at least two elements, element 1 is at least
        /// three characters long and its second character is '6'. For example ";636..." passes,
        /// while "%B..." fails on the '6' test and ";6" fails on length.
        /// </summary>
        protected override bool ValidateSplitBuffer(string[] splitBuffer) {
            if (splitBuffer.Length > 1) {
                if (splitBuffer[1].Length > 2) {
                    if (splitBuffer[1][1] != '6') {
                        Debug.WriteLine(string.Format(@"{0}.Parse, split buffer 2nd character at 2nd element (char={1}) not '6'.", this.GetType().FullName, splitBuffer[1][1]));
                        return false;
                    }
                } else {
                    Debug.WriteLine(string.Format(@"{0}.Parse, split buffer 2nd element length ({1}) less than 3.", this.GetType().FullName, splitBuffer[1].Length));
                    return false;
                }
            } else {
                Debug.WriteLine(string.Format(@"{0}.Parse, split buffer length ({1}) less than 1.", this.GetType().FullName, splitBuffer.Length));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the name from the decoded buffer (reversed order).
        /// Uses regular expressions to find values.
        /// </summary>
        /// <remarks>
        /// Adds the value to the licence number item.
        /// </remarks>
        protected override void GetFullName() {
            // Regex.Match uses greedy groups, so group 1 runs from "ANR" to the last "DCT" that
            // still has a "DBA" after it, and group 2 runs up to the last "DBA". The dot does not
            // match a newline, so all three markers must be on one line. Example:
            // "ANRSMITHDCTJOHNDBA" gives group 1 "SMITH" and group 2 "JOHN".
            Match m = Regex.Match(_buffer1, @"ANR(.*)DCT(.*)DBA");
            if (m.Success) {
                // Group 2 is placed before group 1, so the example gives "JOHNSMITH". Only the
                // outer whitespace is trimmed, and the value is stored under the licence-number
                // key.
                string fullName = (m.Groups[2].Value + m.Groups[1].Value).Trim();
                if (!string.IsNullOrEmpty(fullName)) {
                    _items.Add(Constants.Id.LicenceNumber, fullName);
                    return;
                }
            }

            // Reached when there is no match or the joined text trims to empty, so the key is
            // recorded as missing instead of being added.
            this.AddNotExistsList(Constants.Id.LicenceNumber);
        }
    }
}

namespace AG.Parsers {
    /// <summary>
    /// Implements a parser for aamva 2000 standard documents.
    /// </summary>
    [DriverLicenseMagneticStripeParser("AAMVA DL/ID 2000", Priority = 2, Guid = "{D41A226D-F666-445f-BFC0-A0BCEE0841E8}")]
    sealed class Aamva2000Parser : IdentityCardParserBaseDLID, IParser {
        public AG.ParserResult Parse(string buffer, string uidName) {
            this.InitData();
            try {
                // Because the pattern is a capturing group, Regex.Split keeps each matched
                // delimiter as its own element, so markers such as "DAQ" or "DL" appear between
                // the text pieces. Elements of one character or less are then dropped, and so are
                // elements made only of '.' and '*'. Indexes into the result therefore count both
                // data pieces and kept delimiters.
                string[] splitBuffer = Regex.Split(buffer, @"(ANSI.*\d|DL|DAQ|CO|COM|DD|DD.\d*)").
                                       Where(l => l.Length > 1).
                                       Where(l => !string.IsNullOrEmpty(l.Replace(@".", "").Replace(@"*", ""))).
                                       ToArray();

                // checks the header
                if (!this.ValidateSplitBuffer(splitBuffer)) {
                    Debug.WriteLine(this.GetType().FullName + @".Parse, check header failed, return null.");
                    return null;
                }

                // ValidateSplitBuffer has already required at least four elements, so indexes 0 to
                // 2 exist. Elements 0 and 2 are used without any content check.
                this._buffer2 = splitBuffer[2];
                this._buffer1 = splitBuffer[1];
                this._buffer0 = splitBuffer[0];

                // All of these extractors are inherited. Each one adds its key to the items or
                // records it as missing before GetResult builds the result.
                this.GetFullName();
                this.GetName();
                this.GetFirstName();
                this.GetMiddleName();
                this.GetLastName();
                this.GetNameSuffix();
                this.GetDOB();
                this.GetAddress();
                this.GetCity();
                this.GetPostCode();
                this.GetState();
                this.GetDocumentClass();
                this.GetDocumentID();
                this.GetEndorsements();
                this.GetRestrictions();
                this.GetSex();
                this.GetExpirationDate();
                return this.GetResult();
            } catch (Exception ex) {
                Debug.WriteLine(string.Format(@"{0}.Parse, exception occured. Exception={1}", this.GetType().FullName, ex));
                IdentityCardParserBaseDLID.ResetDebugIndentLevel(Debug.IndentLevel, ex);
                return null;
            }
        }

        /// <summary>
        /// Element 1 must start with ';' followed by "636". Element 1 has at least two characters
        /// after filtering, so the index checks are safe, but an element shorter than four
        /// characters makes Substring throw, and Parse then returns null. Element 3 must contain
        /// "DC", "DD" and "DE" each followed by one digit, in that order, and must not contain the
        /// same run that starts with "DD". For example ";636014..." with element 3 "DC1DD2DE3"
        /// passes.
        /// </summary>
        protected override bool ValidateSplitBuffer(string[] splitBuffer) {
            if (splitBuffer.Length >= 2) {
                if (splitBuffer[1][0] != ';') {
                    Debug.WriteLine(string.Format(@"{0}.Parse, split buffer first character at 2nd element (char={1}) not ';'.", this.GetType().FullName, splitBuffer[1][0]));
                    return false;

                } else if (splitBuffer[1][1] != '6') {
                    Debug.WriteLine(string.Format(@"{0}.Parse, split buffer 2nd character at 2nd element (char={1}) not '6'.", this.GetType().FullName, splitBuffer[1][1]));
                    return false;

                } else if (splitBuffer[1].Substring(1, 3) != "636") {
                    Debug.WriteLine(this.GetType().FullName + ".Parse, split buffer 3 characters at 2nd element=\"" + splitBuffer[1].Substring(1, 3) + "\", expected \"636\".");
                    return false;
                }
            } else {
                Debug.WriteLine(string.Format(@"{0}.Parse, split buffer length ({1}) less than 2.", this.GetType().FullName, splitBuffer.Length));
                return false;
            }

            if (splitBuffer.Length >= 4) {
                if (!Regex.Match(splitBuffer[3], @"DC\dDD\dDE\d").Success) {
                    Debug.WriteLine(this.GetType().FullName + @".Parse, split buffer regular expression ""DC\dDD\dDE\d"" did not match.");
                    return false;
                } else if (Regex.Match(splitBuffer[3], @"DD\dDD\dDE\d").Success) {
                    Debug.WriteLine(this.GetType().FullName + @".Parse, split buffer regular expression ""DD\dDD\dDE\d"" did match, return null.");
                    return false;
                }
            } else {
                Debug.WriteLine(string.Format(@"{0}.Parse, split buffer length ({1}) less than 4.", this.GetType().FullName, splitBuffer.Length));
                return false;
            }

            return true;
        }
    }
}

namespace AG.Parsers {
    /// <summary>
    /// Implements a parser for aamva 2019 standard documents.
    /// </summary>
    [DriverLicenseMagneticStripeParser("AAMVA DL/ID 2019", Priority = 1, Guid = "{570F68F2-57A2-4D5D-AC00-125D077B72AC}", CountryCode = "USA", JC = "MN")]
    sealed class Aamva2019Parser : IdentityCardParserBaseDLID, IParser {
        public AG.ParserResult Parse(string buffer, string uid) {
            InitData();
            try {
                // Splits with the same pattern as the 2000 parser. The dots-and-stars filter here
                // also trims whitespace, so blank pieces are dropped too. Each kept element then
                // loses surrounding double quotes and spaces.
                string[] splitBuffer = Regex.Split(buffer, @"(ANSI.*\d|DL|DAQ|CO|COM|DD|DD.\d*)").
                                                       Where(l => (l.Length > 1)).
                                                       Where(l => !string.IsNullOrEmpty(l.Replace(@".", "").Replace(@"*", "").Trim())).
                                                       Select(l => l.Trim('"', ' ')).
                                                       ToArray();

                // checks the header
                if (!ValidateSplitBuffer(splitBuffer)) {
                    Debug.WriteLine(this.GetType().FullName + @".Parse, check header failed, return null.");
                    return null;
                }

                // Elements 0 and 2 are assigned to _buffer2 and _buffer0 in the opposite order
                // from Aamva2000Parser, while element 1 is _buffer1 in both.
                _buffer2 = splitBuffer[0];
                _buffer1 = splitBuffer[1];
                _buffer0 = splitBuffer[2];

                GetFullName();
                GetName();
                GetFirstName();
                GetMiddleName();
                GetLastName();
                GetNameSuffix();
                GetDOB();
                GetAddress();
                GetCity();
                GetPostCode();
                GetState();
                GetDocumentClass();
                GetDocumentID();
                GetEndorsements();
                GetRestrictions();
                GetSex();
                GetExpirationDate();

                return GetResult();
            } catch (Exception ex) {
                Debug.WriteLine(string.Format(@"{0}.Parse, exception occured. Exception={1}", this.GetType().FullName, ex));
                IdentityCardParserBaseDLID.ResetDebugIndentLevel(Debug.IndentLevel, ex);
                return null;
            }
        }

        /// <summary>
        /// Gets the doc ID from the decoded buffer by regular expression.
        /// </summary>
        /// <remarks>
        /// Adds the value to the licence number item.
        /// </remarks>
        protected override void GetFullName() {
            // Group 1 is "DAQ" followed by a run of characters outside the class, which excludes
            // digits and the escaped character. Group 2 is the digit run right after it. A
            // successful match always begins with "DAQ", so the trimmed text has at least three
            // characters and the substrings below cannot go out of range.
            Match m = Regex.Match(_buffer1, @"(DAQ[^\33\d]*)(\d*)");
            if (m.Success) {
                string docNumber = (m.Groups[1].Value + m.Groups[2].Value).Trim();
                if (!string.IsNullOrEmpty(docNumber)) {
                    // Moves the first two characters to the end. For example "DAQ123" becomes
                    // "Q123" + "DA" = "Q123DA".
                    docNumber = docNumber.Substring(2, docNumber.Length - 2) + docNumber.Substring(0, 2);
                    this._items.Add(Constants.Id.LicenceNumber, docNumber);
                    return;
                }
            }

            this.AddNotExistsList(Constants.Id.LicenceNumber);
        }
    }
}

namespace AG.Parsers {
    /// <summary>
    /// Implements a parser for Australian driver licence documents.
    /// </summary>
    [DriverLicenseMagneticStripeParser("Australian DL", Priority = 1, Guid = "{3A00C27C-D864-4E57-B484-1F9CFA472619}", CountryCode = "AUS")]
    sealed class AustralianDriverLicenseParser : IParser {
        /// <summary>
        /// Recreated by InitData at the start of every Parse, so no results carry over between
        /// calls on one instance.
        /// </summary>
        private List<string> _notExistsList;
        private string _buffer = string.Empty;
        private Dictionary<string, string> _items;

        /// <summary>
        /// Sets Debug.IndentLevel to the level passed in; Parse passes the current level after a
        /// caught exception.
        /// </summary>
        private static void ResetDebugIndentLevel(int indentLevel, Exception ex) {
            Debug.IndentLevel = indentLevel;
        }

        private void InitData() {
            this._items = new Dictionary<string, string>();
            this._notExistsList = new List<string>();
        }

        /// <summary>
        /// Adds an element to the not exists list.
        /// </summary>
        /// <param name="elementName">Element field name.</param>
        private void AddNotExistsList(string elementName) {
            this._notExistsList.Add(elementName);
        }

        /// <summary>
        /// Validates the buffer.
        /// </summary>
        /// <param name="buffer">The ID buffer.</param>
        /// <returns><c>true</c> if the buffer is valid; otherwise, <c>false</c>.</returns>
        private bool ValidateBuffer(string buffer) {
            // The buffer is accepted when it has at least two characters, starts with '%' and has
            // a digit second. It must also not contain "DD" digit "DD" digit "DE" digit. For
            // example "%1SMITH" passes, while "%" and "" fail. A null buffer throws, and Parse
            // returns null.
            if (buffer.Length >= 1) {
                if (buffer[0] != '%') {
                    Debug.WriteLine(string.Format(@"{0}.Parse, buffer first character (value={1}) not '%'.", this.GetType().FullName, buffer[0]));
                    return false;
                } else if (buffer.Length > 1) {
                    if (!char.IsDigit(buffer[1])) {
                        Debug.WriteLine(string.Format(@"{0}.Parse, buffer 2nd character (value={1}) not digit 0 - 9.", this.GetType().FullName, buffer[1]));
                        return false;
                    }
                } else {
                    Debug.WriteLine(string.Format(@"{0}.Parse, split buffer length ({1}) less than 1.", this.GetType().FullName, buffer.Length));
                    return false;
                }

                if (Regex.Match(buffer, @"DD\dDD\dDE\d").Success) {
                    Debug.WriteLine(this.GetType().FullName + @".Parse, split buffer regular expression ""DD\dDD\dDE\d"" did match, return null.");
                    return false;
                }
            } else {
                Debug.WriteLine(string.Format(@"{0}.Parse, buffer length ({1}) less than 0.", this.GetType().FullName, buffer.Length));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the full name from the buffer.
        /// Uses regular expressions to find values.
        /// </summary>
        private void GetName() {
            // Takes "%1" plus the longest following run of characters outside the escaped class.
            // Validation accepts any digit after '%', so "%2..." passes the header but fails here
            // and records FullName as missing.
            Match m = Regex.Match(_buffer, @"%1[^\3]*");
            if (m.Success) {
                string fullName = m.Groups[0].Value.Trim();
                if (!string.IsNullOrEmpty(fullName)) {
                    this._items.Add(Constants.Id.FullName, fullName);
                    return;
                }
            }

            this.AddNotExistsList(Constants.Id.FullName);
        }

        /// <summary>
        /// Gets the licence number from the buffer.
        /// Uses regular expressions to find values.
        /// </summary>
        private void GetFullName() {
            // Matches "%1", then everything up to the first '^', that '^', and everything up to
            // the next '^'. For "%1ABC^DEF^GHI" the stored value is "%1ABC^DEF", prefix included,
            // under the licence-number key.
            Match m = Regex.Match(_buffer, @"%1[^\^]*\^[^\^]*");
            if (m.Success) {
                string fullName = m.Groups[0].Value.Trim();
                if (!string.IsNullOrEmpty(fullName)) {
                    this._items.Add(Constants.Id.LicenceNumber, fullName);
                    return;
                }
            }

            this.AddNotExistsList(Constants.Id.LicenceNumber);
        }

        /// <summary>
        /// Returns null when no items were added. Parse always calls AddProps first, so a buffer
        /// that passes the header check always yields a result here.
        /// </summary>
        private ParserResult GetResult() {
            var idenitityCard = new IdentityCardPresenter(_items, "");
            string[] items = System.Linq.Enumerable.ToArray(_items.Keys);
            string[] notExist = _notExistsList.ToArray();
            if (idenitityCard != null && _items.Count > 0) {
                return new ParserResult(idenitityCard, items, notExist);
            }

            return null;
        }

        /// <summary>
        /// Parse the given string.
        /// </summary>
        /// <param name="buffer">The string to scan.</param>
        /// <param name="uidName"></param>
        public AG.ParserResult Parse(string buffer, string uidName) {
            this.InitData();
            try {
                _buffer = buffer;
                // Checks the header
                if (!this.ValidateBuffer(_buffer)) {
                    Debug.WriteLine(this.GetType().FullName + @".Parse, check header failed, return null.");
                    return null;
                }

                // Each extractor writes a different key. InitData has emptied the dictionary, so
                // Dictionary.Add cannot meet a duplicate during one call.
                this.GetFullName();
                this.GetName();
                this.AddProps();

                return GetResult();
            } catch (Exception ex) {
                Debug.WriteLine(string.Format(@"{0}.Parse, exception occured. Exception={1}", this.GetType().FullName, ex));
                ResetDebugIndentLevel(Debug.IndentLevel, ex);
                return null;
            }
        }

        /// <summary>
        /// Adds a fixed DocumentID value, whatever the buffer contains.
        /// </summary>
        private void AddProps() {
            this._items.Add(Constants.Id.DocumentID, "Austrian DL");
        }
    }
}

namespace AG.Parsers {
    /// <summary>
    /// Implements a parser for MagneticStripe WH documents.
    /// </summary>
    [DriverLicenseMagneticStripeParser("MagneticStripe WH", Priority = 3, Guid = "{5E270B12-9266-4CD3-A151-DCEC6E442B57}", ParserType = ParserType.MagneticStripe)]
    sealed class MagneticStripeWhParser : IParser {
        /// <summary>
        /// Overwritten on each Parse call.
        /// </summary>
        private string _buffer = "";
        /// <summary>
        /// Created once per instance and never cleared by Parse, so entries build up across calls
        /// on the same instance.
        /// </summary>
        protected Dictionary<string, string> _items = new Dictionary<string, string>();

        /// <summary>
        /// Parse the given string.
        /// </summary>
        /// <param name="buffer">The string to scan.</param>
        /// <param name="uidName"></param>
        public AG.ParserResult Parse(string buffer, string uidName) {
            // Unlike the other parsers, a result is returned even when no tab produced an item,
            // and its missing-fields list is always empty.
            _buffer = buffer;
            try {
                if (CheckHeaderTab()) {
                    ApplyTabRules();
                    return new ParserResult(new IdentityCardPresenter(_items, ""), _items.Keys.ToArray(), new string[] { });
                }

                return null;
            } catch (Exception ex) {
                Debug.WriteLine(string.Format(@"{0}.Parse, exception occured. Exception={1}", this.GetType().FullName, ex));
                return null;
            }
        }

        //Check header
        private bool CheckHeaderTab() {
            // The only header rule is a leading 'A'; everything after that character is treated as
            // tab data.
            if (!_buffer.StartsWith(@"A")) {
                Debug.WriteLine(
                    this.GetType().FullName
                    + @".Parse, buffer not start with """ + (_buffer.Length >= 3 ? @"A" + _buffer.Substring(0, 3) + @"""." : ""));
                return false;
            }

            return true;
        }

        // Apply rules for each tabs
        private void ApplyTabRules() {
            /* Non global Tabs */
            foreach (var tab in _buffer.Substring(1).Split(new char[] { '^' })) {
                switch (tab.Substring(0, 2)) {
                    // CitizenNumber
                    case "AA":
                        // Replace removes every "AA" in the tab, not only the prefix, so "AA1AA2"
                        // yields "12".
                        _items.Add(Constants.Id.LicenceNumber, tab.Replace(@"AA", ""));
                        break;
                    // DateOfBirth
                    case "BA":
                        // Slashes are removed before formatting, so "BA1990/01/02" and
                        // "BA19900102" both pass "19900102" to TryFormatDate.
                        TryFormatDate(tab.Replace(@"BA", "").Replace(@"/", ""), Constants.Id.DOB);
                        break;
                    // ExpirationDate
                    case "BB":
                        TryFormatDate(tab.Replace(@"BB", "").Replace(@"/", ""), Constants.Id.DateOfExpiration);
                        break;
                    default:
                        break;
                }

                // Any tab that contains a '/' is also split as a name, whatever its two-character
                // prefix, including date tabs written with slashes.
                if (tab.Contains('/')) {
                    ApplySurToMiddleLast(tab);
                }
            }
        }

        /// <summary>
        /// Called only for tabs that contain '/', so Split gives at least two parts. For
        /// "SMITH/J/JOHN" the surname is "SMITH", the middle name "J" and the first names "JOHN".
        /// Parts after the third are ignored.
        /// </summary>
        private void ApplySurToMiddleLast(string tab) {
            var parts = tab.Split(new char[] { '/' });
            
            if (parts.Length >= 1) {
                _items.Add(Constants.Id.SurName, parts[0]);
            }
            if (parts.Length >= 2) {
                _items.Add(Constants.Id.MiddleName, parts[1]);
            }
            if (parts.Length >= 3) {
                _items.Add(Constants.Id.FirstNameAndNames, parts[2]);
            }
        }

        /*Common Tabs*/
        private void TryFormatDate(string input, string key) {
            // Reads the first eight characters as year, month and day and inserts slashes, so
            // "19900102" becomes "1990/01/02". Characters after the eighth are ignored. The value
            // is added only if DateTime.TryParse accepts it under the current culture. Input
            // shorter than eight characters, or a date such as "19901399", adds nothing and
            // records no missing field.
            if (input.Length >= 8) {
                string output = input.Substring(0, 4) + @"/" + input.Substring(4, 2) + @"/" + input.Substring(6, 2);

                DateTime dOut;
                if (DateTime.TryParse(output, out dOut))
                    _items.Add(key, output);
            }
        }
    }
}
