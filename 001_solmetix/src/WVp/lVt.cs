using System;
using System.Collections.Generic;
using AG;

namespace WVp
{
    /// <summary>
    /// <see cref="AbstractDLParser"/> with the member names LVf.XV5 uses. The extractors XV5
    /// leaves alone run the base's steps at the same place in the parse.
    /// </summary>
    internal abstract class lVt : AbstractDLParser
    {
        protected string V1c { get { return m_class2Type; } set { m_class2Type = value; } }
        protected Dictionary<string, string> R1T { get { return m_rawItemDictionary; } }

        protected void m9d() { ValidateDebugLevel(); }
        protected virtual bool N9h(string[] segments) { return IsValidRawData(segments); }
        protected ParserResult m54() { return GetParserResult(); }
        protected static void j1g(int indentLevel, Exception e) { LogParseException(indentLevel, e); }
        protected void g9O(string key) { LogTELTAVANParsing_ParseError(key); }

        /// <summary>
        /// Eye and hair colour: AAMVA three-letter codes; height and weight: three digits.
        /// </summary>
        protected bool H9t(string s) { return IsValidHairColor(s); }
        protected bool C9Q(string s) { return IsValidHairColor(s); }
        protected bool D97(string s) { return System.Text.RegularExpressions.Regex.IsMatch(s, FieldValueValidator.DigitalGroupRegex); }
        protected bool X9W(string s) { return D97(s); }

        protected virtual void m9I() { ParseJurisdictionHeader(); }
        protected virtual void T95() { DoCountryResidence(); }
        protected virtual void Y5n() { DoAddressStreet(); }
        protected abstract void K5X();
        protected abstract void D5P();
        protected abstract void j5r();
        protected abstract void c5M();
        protected abstract void r99();
        protected abstract void c5j();
        protected abstract void j9i();
        protected abstract void P9q();
        protected abstract void H9z();
        protected abstract void s53();
        protected abstract void O9S();
        protected abstract void N9Y();
        protected abstract void u92();
        protected abstract void r9e();
    }
}
