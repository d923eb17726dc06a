using System;
using System.Globalization;
using AG.CAC;
using solmetix.Extensions;

namespace upk
{
    /// <summary>
    /// Layouts of the Common Access Card PDF417 barcode (DoD ID card), field by field. Numbers and
    /// dates are base 32; a date counts days from 1 January 1000. Fields with an AAMVA element
    /// (names, birth, issue and expiry dates, ID number) carry its id.
    /// </summary>
    internal static class mp1
    {
        private static readonly Func<string, string> Text = s => s.Trim();
        private static readonly Func<string, string> Number = s => s.ToAbolute().ToString("0", CultureInfo.InvariantCulture);
        private static readonly Func<string, string> Date = s => s.ToAbolute().ToDateTime().ToString("MMddyyyy", CultureInfo.InvariantCulture);

        /// <summary>
        /// Version 1: 88 characters.
        /// </summary>
        internal static CacField[] Wcn()
        {
            return new[]
            {
                new CacField("Version", 1),
                new CacField("PersonDesignatorIdentifier", 6, Number),
                new CacField("PersonDesignatorType", 1),
                new CacField("DAQ", 7, Number),
                new CacField("DAC", 20, Text),
                new CacField("DCS", 26, Text),
                new CacField("DBB", 4, Date),
                new CacField("PersonnelCategory", 1),
                new CacField("Branch", 1),
                new CacField("PersonnelEntitlementConditionType", 2),
                new CacField("Rank", 6, Text),
                new CacField("PayPlan", 2),
                new CacField("PayGrade", 2),
                new CacField("DBD", 4, Date),
                new CacField("DBA", 4, Date),
                new CacField("CardInstanceIdentifier", 1)
            };
        }

        /// <summary>
        /// The layout chosen by a hidden two-character prefix; it ships absent.
        /// </summary>
        internal static CacField[] Qcd()
        {
            return new CacField[0];
        }
    }
}
