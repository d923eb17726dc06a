/*
 * Class-level attribute that tags a parser with a version string, plus an optional priority,
 * country code, jurisdiction and Guid string, and implements AG.IParserAttribute. The version is
 * fixed by the constructor. The other properties are set as named arguments and stay at zero or
 * null when omitted. The parser type is always AamvaPdf417, and reading the attribute by
 * reflection constructs it and so runs the license check.
 */
using System;

namespace ParserAttributes
{
    /// <summary>
    /// A class may carry this attribute only once, and subclasses do not inherit it.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    [System.ComponentModel.LicenseProvider(typeof(TALNOZO.jBN))]
    internal sealed class ParserRegistrationAttribute : System.Attribute, AG.IParserAttribute
    {
        private readonly string version;
        private int priority;
        private string countryCode;
        private string jurisdiction;
        private string guid;

        public ParserRegistrationAttribute(string version)
        {
            this.version = version;
        }

        public string Version
        {
            get { return this.version; }
        }

        public int Priority
        {
            get { return this.priority; }
            set { this.priority = value; }
        }

        /// <summary>
        /// Returns the same parser type for every instance, whatever was set on the attribute.
        /// </summary>
        public AG.ParserType ParserType
        {
            get { return AG.ParserType.AamvaPdf417; }
        }

        public string CountryCode
        {
            get { return this.countryCode; }
            set { this.countryCode = value; }
        }

        /// <summary>
        /// JC reads and writes the jurisdiction field.
        /// </summary>
        public string JC
        {
            get { return this.jurisdiction; }
            set { this.jurisdiction = value; }
        }

        public string Guid
        {
            get { return this.guid; }
            set { this.guid = value; }
        }

        static ParserRegistrationAttribute()
        {
            //License Check
            System.ComponentModel.LicenseManager.Validate(typeof(ParserRegistrationAttribute));
        }
    }
}
