/*
 * Parses the text of a PDF417 Common Access Card barcode into a field dictionary. Parse resets the
 * shared dictionaries and calls ParseHeader, which picks a fixed-width field layout from the
 * data's leading characters. It then calls ParseText, which slices the data by that layout. Either
 * step may clear CanContinue, which stops the parse with null. The filled fields go to an
 * IdentityCardPresenter, and a result is returned only if its names pass CheckNames. Any exception
 * is logged and yields null.
 */
using AG;
using AG.aamva_parser;
using AG.CAC;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using upk;
using IdParser;
using EBU;

namespace stn
{
    [ParserAttributes.ParserRegistration("Common Access Card PDF 417", Priority = 1, Guid = "{8007FFD4-3A7C-4E1A-AD7D-A8373B22E504}")]
    internal sealed class CacPdf417Parser : BaseCacPaser
    {
        public override ParserResult Parse(string data, string photo)
        {
            // The dictionaries are rebuilt on each call and seeded with two fixed entries, so
            // fields from an earlier parse do not carry over.
            _fields = new Dictionary<string, string> { { oBd.YBA.lby(2978), oBd.YBA.lby(3130) }, { oBd.YBA.lby(6720), oBd.YBA.lby(29838) } };
            _fields_desc = new Dictionary<string, string>();
            _found_bar_codes = new Dictionary<string, string>();

            _source = data;
            // The indent level is saved first so that Error receives the value from before this
            // parse.
            var p = Debug.IndentLevel;
            try
            {
                Debug.IndentLevel++;
                ParseHeader(data);
                if (!CanContinue)
                {
                    return null;
                }

                Debug.IndentLevel--;
                Debug.IndentLevel++;

                ParseText();

                if (!CanContinue)
                {
                    return null;
                }

                Debug.IndentLevel--;

                var presenter = new IdentityCardPresenter(_fields, "");

                if (!CheckNames(presenter))
                {
                    IdCardParser.LogMessage(string.Format(oBd.YBA.lby(29848), GetType().FullName, presenter.FullName));
                    return null;
                }

                if (presenter != null && _fields.Count > 0)
                {
                    return new ParserResult(presenter, _fields.Keys.ToArray(), _failed.ToArray());
                }

                return null;
            }
            catch (ParserException ex)
            {
                Error(p, ex);
                IdCardParser.LogMessage(string.Format(oBd.YBA.lby(29948), GetType().FullName, ex));
                return null;
            }
            catch (Exception ex)
            {
                Error(p, ex);
                IdCardParser.LogMessage(string.Format(oBd.YBA.lby(29998), GetType().FullName, ex));
                return null;
            }
        }

        protected override void ParseText()
        {
            string d = _source;
            int i = 0;
            // Each layout entry takes the next XgZ() characters in order, and an entry with a
            // zgM() delegate has its slice passed through it. Parsing stops once the offset
            // reaches the end of the data, leaving later fields absent. Add throws on a name
            // already in the dictionary, which Parse turns into null.
            foreach (var e in YUa)
            {
                int len = e.XgZ();
                if (i >= d.Length)
                {
                    // short data 
                    return;
                }

                string d2 = d.Substring(i, len);

                i += len;

                if (e.zgM() != null)
                {
                    d2 = e.zgM()(d2);
                }

                _fields.Add(e.Name, d2);
            }
        }

        protected override void ParseHeader(string d)
        {
            // A first character other than _version is accepted only for one two-character prefix
            // with more than 80 characters of data, which selects the Qcd layout instead of Wcn.
            if (_version != d.Substring(0, 1))
            {
                if (d.Substring(0, 2).Equals(oBd.YBA.lby(30226)) && d.Length > 80)
                {
                    YUa = VUN(mp1.Qcd());
                    _fields.Add(oBd.YBA.lby(6140), oBd.YBA.lby(30234));
                    return;
                }

                IdCardParser.LogMessage(string.Format(oBd.YBA.lby(30280), GetType().FullName, d.Substring(0, 1), _version, d.Length));
                CanContinue = false;
                return;
            }

            YUa = VUN(mp1.Wcn());

            _fields.Add(oBd.YBA.lby(6140), oBd.YBA.lby(30490));
        }
    }
}
