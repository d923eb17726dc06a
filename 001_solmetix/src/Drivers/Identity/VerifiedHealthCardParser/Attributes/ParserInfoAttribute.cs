using System;
using System.ComponentModel;
using AG;
namespace Drivers.Identity.VerifiedHealthCardParser.Attributes
{
    /// <summary>
    /// Mandatory Attribute class for all Parser classes
    /// </summary>
    [LicenseProvider (typeof (TALNOZO.jBN))]
    [AttributeUsage (AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    internal sealed class ParserInfoAttribute : Attribute, IParserAttribute
    {
        /// <summary>
        /// Parser class version.
        /// </summary>
        private readonly string _version;
        /// <summary>
        /// Priority, Guid, CountryCode and JC are set through named attribute arguments. They
        /// default to 0 or null when omitted.
        /// </summary>
        private int _priority;
        private string _guid;
        private string _countryCode;
        private string _jurisdiction;
        /// <summary>
        /// Initializes a new instance of the <see cref="ParserInfoAttribute"/> class.
        /// </summary>
        /// <param name="ver">The version.</param>
        public ParserInfoAttribute(string ver)
        {
            // The version is fixed at construction and is read-only afterwards.
            _version = ver;
        }

        static ParserInfoAttribute()
        {
            // Licence validation runs once, before the attribute type is first used.
            LicenseManager.Validate(typeof(ParserInfoAttribute));
        }

        /// <summary>
        /// Property to get parser version information.
        /// </summary>
        public string Version => _version;

        /// <summary>
        /// Gets the parser handled specific priority.
        /// </summary>
        public int Priority
        {
            get { return _priority; }
            set { _priority = value; }
        }

        /// <summary>
        /// Gets the parser guid.
        /// </summary>
        public string Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Gets the type of the parser.
        /// </summary>
        public ParserType ParserType
        {
            // The type is always CountrySpecial, whatever the other settings are.
            get { return ParserType.CountrySpecial; }
        }

        /// <summary>
        /// Gets the country code.
        /// </summary>
        public string CountryCode
        {
            get { return _countryCode; }
            set { _countryCode = value; }
        }

        /// <summary>
        /// Gets the jurisdiction.
        /// </summary>
        public string JC
        {
            get { return _jurisdiction; }
            set { _jurisdiction = value; }
        }
    }
}
