/*
 * Attaches parser metadata to a class through AG.IParserAttribute. The version comes from the
 * constructor, and Priority, Guid, CountryCode and JC are set as named arguments, as the parsers
 * do for Priority and Guid.
 */
using System;
using System.ComponentModel;

namespace ParsersV3.Attributes
{
    [LicenseProvider(typeof(TALNOZO.jBN))]
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    sealed class ParserTypeAttribute : Attribute, AG.IParserAttribute
    {
        private readonly string _version;
        int _priority;
        string _guid;
        string _countryCode;
        string _jc;

        static ParserTypeAttribute()
        {
            LicenseManager.Validate(typeof(ParserTypeAttribute));
        }

        public ParserTypeAttribute(string version)
        {
            _version = version;
        }

        public string Version => _version;

        public int Priority { get => _priority; set => _priority = value; }

        public string Guid { get => _guid; set => _guid = value; }

        public AG.ParserType ParserType => AG.ParserType.Mrz;

        public string CountryCode { get => _countryCode; set => _countryCode = value; }

        public string JC { get => _jc; set => _jc = value; }
    }
}
