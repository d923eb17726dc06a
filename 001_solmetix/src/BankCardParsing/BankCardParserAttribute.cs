/*
 * Marks a parser class as a bank-card parser and carries metadata a host can read from it: a
 * version fixed at construction, plus settable priority, GUID, country code and JC values.
 * ParserType always reports ParserType.BankCard, whatever the other values are. A static
 * constructor validates the license, so a missing license surfaces the first time the attribute
 * type is used.
 */
using System;
using System.ComponentModel;
using AG;
namespace BankCardParsing
{
    /// <summary>
    /// Only one instance is allowed per class, and derived classes do not inherit it, so each
    /// parser type must declare its own.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false), LicenseProvider(typeof(TALNOZO.jBN))]
    internal sealed class BankCardParserAttribute : Attribute, IParserAttribute
    {
        private readonly string version;
        private int priority;
        private string guid;
        private string countryCode;
        private string region;
        static BankCardParserAttribute()
        {
            // LicenseManager.Validate throws LicenseException when no valid license is granted,
            // which makes the type initializer fail and leaves the attribute unusable.
            LicenseManager.Validate(typeof(BankCardParserAttribute));
        }
        public BankCardParserAttribute(string version)
        {
            this.version = version;
        }
        public string Version
        {
            get
            {
                return this.version;
            }
        }
        public int Priority
        {
            get
            {
                return this.priority;
            }
            set
            {
                this.priority = value;
            }
        }
        public string Guid
        {
            get
            {
                return this.guid;
            }
            set
            {
                this.guid = value;
            }
        }
        public ParserType ParserType
        {
            get
            {
                return ParserType.BankCard;
            }
        }
        public string CountryCode
        {
            get
            {
                return this.countryCode;
            }
            set
            {
                this.countryCode = value;
            }
        }
        public string JC
        {
            get
            {
                return this.region;
            }
            set
            {
                this.region = value;
            }
        }
    }
}
