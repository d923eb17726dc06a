/*
 * Tags a rule class with a short code string, exposed through the read-only Code property.
 */
namespace App.Attributes
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Each class carries at most one code, and with Inherited=false a derived rule does not pick
    /// up its base class's code.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited=false, AllowMultiple=false), LicenseProvider(typeof(TALNOZO.jBN))]
    internal sealed class RuleCodeAttribute : Attribute
    {
        static RuleCodeAttribute()
        {
            LicenseManager.Validate(typeof(RuleCodeAttribute));
        }

        public RuleCodeAttribute(string code)
        {
            this.Code = code;
        }

        public string Code { get; private set; }
    }
}
