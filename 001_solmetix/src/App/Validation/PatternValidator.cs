namespace App.Validation
{
    using System.ComponentModel;
    using System.Linq;
    using System.Text.RegularExpressions;

    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal static class PatternValidator
    {
        static PatternValidator()
        {
            LicenseManager.Validate(typeof(PatternValidator));
        }

        /// <summary>
        /// True when no value is a licence number ("D", three digits, a dash, four digits, a dash
        /// and five digits); an empty array gives true.
        /// </summary>
        public static bool AllValid(string[] values)
        {
            return values.All<string>(value => !Regex.IsMatch(value, "(^[D][0-9]{3}[-][0-9]{4}[-][0-9]{5}$)", RegexOptions.Compiled));
        }
    }
}
