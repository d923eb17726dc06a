/*
 * Marks a class as a bank-card parser, with a version from the constructor plus settable priority,
 * GUID, country code and JC; ParserType is fixed to BankCard.
 */
using System;
using static AG.ParserType;

namespace qth
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    internal sealed class BankCardParserAttribute : Attribute, AG.IParserAttribute
    {
        public BankCardParserAttribute(string s)
        {
            Version = s;
        }

        public string Version { get; }

        public int Priority { get; set; }

        public string Guid { get; set; }

        public AG.ParserType ParserType { get { return BankCard; } }

        public string CountryCode { get; set; }

        public string JC { get; set; }
    }
}
