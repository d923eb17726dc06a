/*
 * Parses a fixed-layout Common Access Card barcode string into named fields and wraps them in an
 * identity-card result. Parse resets the per-call dictionaries and seeds three fixed fields. It
 * then runs ParseHeader and ParseText in that order, returning a default result as soon as either
 * clears CanContinue. ParseText slices the stored source, so it relies on Parse having set _source
 * first. Exceptions and a failed name check also yield a default result after logging.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.SymbolStore;
using System.Linq;
using AG.aamva_parser;
using AG.CAC;
using solmetix.Extensions;

namespace AG
{
    namespace CAC
    {
        [ParserAttributes.ParserRegistration("Common Access Card PDF 417", Priority = 1, Guid = "{2B85CD82-34DD-407B-A7B9-0472CB0AD525}")]
        sealed class ALU_2009_12_06 : BaseCacPaser
        {
            public override ParserResult Parse(string mb_source, string data)
            {
                // State is per call: CanContinue is re-armed and the dictionaries are replaced, so
                // fields from a previous parse never carry into this one.
                CanContinue = true;
                this._fields = new Dictionary<string, string>();
                this._fields_desc = new Dictionary<string, string>();
                this._found_bar_codes = new Dictionary<string, string>();
                this._fields.Add("_dl_type", "pdf417 " + _version);
                this._fields.Add("_dl_state_name", "US Department of Defense");
                this._fields.Add("_dl_state_code", "DOD");
                this._source = mb_source;

                // The starting indent level is kept so either catch block can hand it to Error
                // when a step throws part-way.
                var _l = Debug.IndentLevel;
                try
                {
                    Debug.IndentLevel++;
                    this.ParseHeader(mb_source);
                    if (!this.CanContinue)
                        return default;

                    Debug.IndentLevel--;
                    Debug.IndentLevel++;
                    this.ParseText();
                    if (!this.CanContinue)
                        return default;

                    Debug.IndentLevel--;
                    var _presenter = new IdentityCardPresenter(_fields, "");

                    // A failed name check ends with a default result even though fields were read.
                    if (!this.CheckNames(_presenter))
                    {
                        Kernel32.LogError($"Parser [{GetType().FullName}] has setted false for full or last name [{_presenter.FullName}].");
                        return default;
                    }

                    return ((_presenter != null) && (this._fields.Count > 0))
                        ? new ParserResult(_presenter, this._fields.Keys.ToArray(), this._failed.ToArray())
                        : default;
                }
                catch (ParserException en)
                {
                    Error(_l, en);
                    Kernel32.LogError($"Parser [{GetType().FullName}] was broken with exception: {en}");
                    return default;
                }
                catch (Exception ex)
                {
                    Error(_l, ex);
                    Kernel32.LogError($"Parser [{GetType().FullName}] was broken with unexpected exception: {ex}");
                    return default;
                }
            }

            protected override void ParseText()
            {
                var _text = this._source;
                var _pos = default(int);

                // Fields are taken back to back from position 0 in map order, and the loop stops
                // once the position reaches the end, so trailing map entries are simply absent. A
                // slice running past the end makes Substring throw, and a repeated name makes
                // Dictionary.Add throw; both land in the generic catch in Parse.
                foreach (var _data in aamva_cac_map)
                {
                    var _l = _data.Length();
                    if (_pos >= _text.Length)
                        break;

                    var _value = _text.Substring(_pos, _l);
                    _pos += _l;
                    if (_data.conv != null)
                        _value = _data.conv.Invoke(_value);

                    this._fields.Add(_data.Name, _value);
                }
            }

            protected override void ParseHeader(string mb_source)
            {
                // A source beginning with '@' is rejected outright; otherwise its first character
                // must equal _version exactly.
                var _id = mb_source.StartsWith("@");
                if (_id)
                {
                    Kernel32.LogError($"{GetType().FullName} has BarCaode which isn\'t for it.");
                    this.CanContinue = false;
                    return;
                }
                var _ver = mb_source.Substring(0, 1);
                if ((this._version != _ver))
                {
                    Kernel32.LogError($"{GetType().FullName} parser don\'t know version [{_ver}], but [{this._version}] only.");
                    this.CanContinue = false;
                }
            }

            /// <summary>
            /// Reads the value as base 32 (0-9, then 'A' as 10), counts that many days from 1
            /// January 1000 and formats the date; "10" is 32 days, giving 02/02/1000.
            /// </summary>
            static string CacValue2EULandDate(string mb_value) => EncodingExtension.ToDateTime(EncodingExtension.ToAbolute(mb_value)).ToString("MM/dd/yyyy");
        }
    }
}
