using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace AG
{
    /// <summary>
    /// Any reference to this type fails to compile.
    /// </summary>
    [LicenseProvider(typeof(TALNOZO.jBN))]
    [Obsolete("Use IdentityCardPresenter", true)]
    public class AamvaProxy : IdentityCardPresenter
    {
        /// <summary>
        /// Validated once per app domain; a failed check leaves the type unusable, and every later
        /// use throws TypeInitializationException.
        /// </summary>
        static AamvaProxy () { LicenseManager.Validate(typeof(AamvaProxy)); }

        /// <param name="map">Dictionary of AAMVA tag keys and their data</param>
        public AamvaProxy (Dictionary<string, string> map) : base (map, "") { }
    }

    /// <summary>Mark a class property, method or argument with an address type</summary>
    [LicenseProvider(typeof(TALNOZO.jBN))]
    public class AddressAttribute : Attribute
    {
        static AddressAttribute () { LicenseManager.Validate(typeof(AddressAttribute)); }

        public AddressAttribute () { }
    }
}
