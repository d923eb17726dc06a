/*
 * Turns the text read from a PDF417 ID-card barcode into a name-to-value field map. Each
 * constructor builds an element table from a tab-separated resource, keyed by element id. Parse
 * clears the per-call dictionaries and reads the fixed header. It then calls CreateDictionary and
 * copies each found code whose id is in the table into _fields under that element's name. Any
 * exception is logged through Error and gives a null result.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;
using AG.aamva_parser;
using PDF417Element = SubfileParsing.SubfileInfo;
namespace AG.AamvaPDF417
{
    [ParserAttributes.ParserRegistration("AAMVA DL/ID 2014", Priority = 1, Guid = "{073D2AE1-7650-4CFA-9C01-7900D2DFC7A0}")]
    class V08 : AamvaPDF417, IParser
    {
        protected readonly Dictionary<string, PDF417Element> _elements;
        protected int jurisdiction_version_number;

        /// <summary>
        /// Only lines that are not blank, do not start with '#' and have at least four
        /// tab-separated columns are used: column 0 is the id, 1 the name and 3 the details, while
        /// column 2 is ignored. A line is dropped when Create returns null, and for a repeated id
        /// the first line wins.
        /// </summary>
        private static Dictionary<string, PDF417Element> ParseElements(string table)
        {
            if (string.IsNullOrEmpty(table)) throw new ArgumentException("ModuleName");
            var trim = new Func<string, string>(text => text.Trim(' ', '\t', '\r', '\n'));
            var elements = new Dictionary<string, PDF417Element>();
            // Splitting on '\n' alone leaves a trailing '\r' when the text uses CRLF line endings;
            // trim strips it from each column that is used.
            var lines = table.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                var line = lines[i];
                if (string.IsNullOrEmpty(line) || line.StartsWith("#")) continue;
                var columns = line.Split('\t');
                if (columns.Length < 4) continue;
                var id = trim(columns[0]);
                var name = trim(columns[1]);
                var details = trim(columns[3]);
                var element = PDF417Element.Create(id, name, details);
                if (element != null && !elements.ContainsKey(id)) elements.Add(id, element);
            }
            return elements;
        }

        public ParserResult Parse(string data, string parameter)
        {
            // These dictionaries are instance state that is reset on every call, so two Parse
            // calls on the same instance must not overlap.
            _fields = new Dictionary<string, string>();
            fields_desc = new Dictionary<string, string>();
            found_bar_codes = new Dictionary<string, string>();
            _fields.Add("Entity", "X. Y.");
            source = data;
            try
            {
                // The order matters: ParseHeader reads the separators and adds IIN first, and
                // ParseFields only sees what is in found_bar_codes after CreateDictionary has run.
                ParseHeader();
                CreateDictionary();
                ParseFields(_elements);
                return new ParserResult(new IdentityCardPresenter(_fields), _fields.Keys.ToArray(), _failed.ToArray());
            }
            catch (ParserException parserException)
            {
                Error(Debug.IndentLevel, parserException);
                return null;
            }
            catch (Exception exception)
            {
                Error(Debug.IndentLevel, exception);
                return null;
            }
        }

        protected void ParseFields(Dictionary<string, PDF417Element> elements)
        {
            // Codes go out in table key order, and an existing name such as Entity or IIN, or the
            // first id mapped to a name, is never overwritten.
            foreach (var key in elements.Keys.Where(HasBarCode))
            {
                string value;
                if (found_bar_codes.TryGetValue(key, out value))
                {
                    var pdf417Element = elements[key];
                    var name = pdf417Element.Name;
                    value = FormatValue(pdf417Element, value);
                    if (!_fields.ContainsKey(name)) _fields.Add(name, value);
                }
            }
        }

        string FormatValue(PDF417Element element, string value)
        {
            return value;
        }

        public V08()
            : base(21, 99, 7)
        {
            _elements = ParseElements(AamvaParserResources.Aamva2D08Elements);
        }

        protected V08(int headerLength, int maxVersion, int minVersion)
            : base(headerLength, maxVersion, minVersion)
        {
            _elements = ParseElements(AamvaParserResources.Aamva2D08Elements);
        }

        protected virtual void ParseHeader()
        {
            // The header has a fixed layout: '@' at index 0, three separators at 1–3, file type at
            // 4–8, IIN at 9–14, version at 15–16 and entry count at 19–20.
            if (source.Length <= header_length)
                throw new ParserException(AamvaParserResources.ErrorHeaderSize);
            if (source[0] != '@')
                throw new ParserException(AamvaParserResources.ComplianceIndicatorNotFound);
            data_element_separator = source[1];
            record_separator = source[2];
            segment_terminator = source[3];
            // A terminator at or above '@' counts as absent and is replaced by a newline.
            if (segment_terminator >= '@')
                segment_terminator = '\n';
            file_type = source.Substring(4, 5);
            _fields.Add("IIN", source.Substring(9, 6));
            // For example, "08" gives 8, which lies inside the default range of 7 to 99; non-digit
            // text throws a FormatException, which Parse catches.
            var version = Convert.ToInt32(source.Substring(15, 2));
            if (min_aamva_version_number > version || max_aamva_version_number < version)
                throw new ParserException(AamvaParserResources.RecordSeparatorNotFound);
            int.TryParse(source.Substring(19, 2), out number_of_entries);
            // A count that cannot be parsed, or is zero or negative, falls back to 1.
            if (number_of_entries <= 0) number_of_entries = 1;
        }

        bool HasBarCode(string key)
        {
            return found_bar_codes.ContainsKey(key);
        }
    }
}
