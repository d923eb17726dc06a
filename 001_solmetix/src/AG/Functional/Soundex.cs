using System.Text;

namespace AG.Functional
{
    /// <summary>
    /// American Soundex: the first letter, then the digits of the following consonants, equal
    /// digits next to each other (or across H and W) written once, padded with '0' to four
    /// characters. "Robert" gives R163, "Ashcraft" A261; null or no letter gives "".
    /// </summary>
    public static class Soundex
    {
        const string Codes = "01230120022455012623010202";

        public static string Generate(string name)
        {
            var result = new StringBuilder();
            char last = '\0';
            foreach (var c in (name ?? "").ToUpperInvariant())
            {
                if (c < 'A' || c > 'Z')
                    continue;
                var code = Codes[c - 'A'];
                if (result.Length == 0)
                    result.Append(c);
                else if (code != '0' && code != last)
                    result.Append(code);
                if (c != 'H' && c != 'W')
                    last = code;
                if (result.Length == 4)
                    break;
            }
            return result.Length == 0 ? "" : result.ToString().PadRight(4, '0');
        }
    }
}
