/*
 * Parses a Canadian AAMVA PDF417 licence or ID payload using V08's parsing, with AAMVA_VERSION
 * preset to "03". Parse resets the shared dictionaries, stores the source, then runs ParseHeader,
 * CreateDictionary and ParseFields in that order. A result is returned only when the presenter
 * built from the fields reports country CAN; otherwise, or after logging any exception, it returns
 * null.
 */
using AG.aamva_parser;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace AG.AamvaPDF417
{
    [ParserAttributes.ParserRegistration("AAMVA DL/ID CANADA", Priority = 1,
        Guid = "{45A1030D-1BAA-48E2-9CD6-5371F9DD60D0}", CountryCode = "CAN")]
    internal sealed class V03_CAN : V08, IParser
    {
        public ParserResult Parse(string source, string orgString)
        {
            // New dictionaries on each call keep fields from an earlier parse on this instance out
            // of the result.
            _fields = new Dictionary<string, string>();
            fields_desc = new Dictionary<string, string>();
            found_bar_codes = new Dictionary<string, string>();
            _fields.Add("AAMVA_VERSION", "03");
            base.source = source;
            try
            {
                ParseHeader();
                CreateDictionary();
                ParseFields(_elements);
                IdentityCardPresenter idcard_presenter = new IdentityCardPresenter(_fields);
                if (string.Equals(idcard_presenter.CountryCode.Value, "CAN"))
                    return new ParserResult(idcard_presenter, _fields.Keys.ToArray(), _failed.ToArray());
            }
            catch (ParserException ex)
            {
                AamvaPDF417.Error(Debug.IndentLevel, ex);
            }
            catch (Exception ex)
            {
                AamvaPDF417.Error(Debug.IndentLevel, ex);
            }
            return null;
        }

        public V03_CAN() : base(21, 8, 3) { }

        protected override void ParseHeader()
        {
            if (header_exists)
            {
                if (source.Length <= header_length)
                    throw new ParserException(AamvaParserResources.ErrorHeaderSize);
                if (source[0] != '@')
                    throw new ParserException(AamvaParserResources.ComplianceIndicatorNotFound);
                data_element_separator = '\n';
                record_separator = '\n';
                segment_terminator = '\n';
                // Takes the five characters starting at index 3.
                file_type = source.Substring(3, 5);
                // The two digits after ZC and one more digit become the jurisdiction version, so
                // "ZC103" yields "03"; without a match the key stays absent.
                Match m = Regex.Match(source, @"ZC\d(\d{2})");
                if (m.Success)
                    _fields.Add("AAMVA_JURISDICTION_VERSION_NUMBER", m.Groups[1].Value);
                number_of_entries = 1;
            }

        }
    }
}
