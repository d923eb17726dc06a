/*
 * Marks a class, once and not through inheritance, as a health-card parser. The constructor keeps
 * the version string, Priority and Guid are set as named arguments, and ParserType is fixed to
 * HealthCard. CountryCode and JC can only be set from inside this attribute.
 */
using System;
using AG;

namespace Drivers.Identity.VerifiedHealthCardParser.Attributes
{
    [global::System.AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    [System.ComponentModel.LicenseProviderAttribute(typeof(TALNOZO.jBN))]

    sealed class HealthCardParserAttribute : Attribute, IParserAttribute
    {
        readonly string _Version;
        public HealthCardParserAttribute(String Version)
        {
            EBU.TBZ.SLV0fFIsptsZtjvFft17();

            _Version = Version;
        }

        /// <summary>
        /// Runs LicenseManager.Validate once per type, before the first instance is created or a
        /// static member is used. A failure there leaves the type unusable.
        /// </summary>
        static HealthCardParserAttribute()
        {
            System.ComponentModel.LicenseManager.Validate(typeof(HealthCardParserAttribute));
        }

        public string Version => _Version;

        int _Priority;
        public int Priority
        {
            get { return _Priority; }
            set { _Priority = value; }
        }

        String _Guid;
        public string Guid
        {
            get { return _Guid; }
            set { _Guid = value; }
        }

       public ParserType ParserType => ParserType.HealthCard;

       String _CountryCode;
     


       public string CountryCode
        {
            get { return _CountryCode; }
            private set { _CountryCode = value; }
        }

            String _JurisdictionCode;
                


      
       public string JC
        {
            get { return _JurisdictionCode; }
            private set { _JurisdictionCode = value; }
        }

    }

}
