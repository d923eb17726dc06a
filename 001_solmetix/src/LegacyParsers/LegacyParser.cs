/*
 * Empty parser subclass marked obsolete as an error, so any reference to it stops compilation. Its
 * static constructor still runs the license check.
 */
using System;

namespace LegacyParsers
{
    [Obsolete("Use CommonParser", true)]
    [System.ComponentModel.LicenseProvider(typeof(TALNOZO.jBN))]
    internal class LegacyParser : IdParser.IdCardParser
    {
        public LegacyParser()
        {
        }

        static LegacyParser()
        {
            //License Check
            System.ComponentModel.LicenseManager.Validate(typeof(LegacyParser));
        }
    }
}
