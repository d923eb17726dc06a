/*
 * Holds twenty-five numeric code strings in public static fields of an internal class, all
 * assigned in the static constructor right after the license check. Because the assignments follow
 * LicenseManager.Validate, a failed check stops initialization before any field is set and makes
 * the class unusable. Otherwise every value is in place before any field is first read. The fields
 * are not readonly, so any code in the assembly can overwrite them, and the new value is seen by
 * every later reader.
 */
namespace LocalizedText
{
    [System.ComponentModel.LicenseProvider(typeof(TALNOZO.jBN))]
    internal static class LocalizedStrings
    {
        static LocalizedStrings()
        {
            //License Check
            System.ComponentModel.LicenseManager.Validate(typeof(LocalizedStrings));
            LookupText01 = "4000";
            LookupText02 = "4010";
            LookupText03 = "4012";
            LookupText04 = "4013";
            LookupText05 = "4014";
            LookupText06 = "4018";
            LookupText07 = "4019";
            LookupText08 = "4020";
            // LookupText08 and LookupText09 are given the same string, so they cannot be told
            // apart by value.
            LookupText09 = "4020";
            LookupText10 = "4021";
            LookupText11 = "4150";
            LookupText12 = "4170";
            LookupText13 = "4190";
            LookupText14 = "4200";
            LookupText15 = "4250";
            LookupText16 = "4300";
            LookupText17 = "4375";
            LookupText18 = "4400";
            LookupText19 = "4455";
            LookupText20 = "4475";
            LookupText21 = "4500";
            LookupText22 = "5015";
            LookupText23 = "5500";
            LookupText24 = "5510";
            LookupText25 = "5520";
        }

        // Resources
        public static string LookupText01;
        public static string LookupText02;
        public static string LookupText03;
        public static string LookupText04;
        public static string LookupText05;
        public static string LookupText06;
        public static string LookupText07;
        public static string LookupText08;
        public static string LookupText09;
        public static string LookupText10;
        public static string LookupText11;
        public static string LookupText12;
        public static string LookupText13;
        public static string LookupText14;
        public static string LookupText15;
        public static string LookupText16;
        public static string LookupText17;
        public static string LookupText18;
        public static string LookupText19;
        public static string LookupText20;
        public static string LookupText21;
        public static string LookupText22;
        public static string LookupText23;
        public static string LookupText24;
        public static string LookupText25;
    }
}
