using System.Collections.Generic;

namespace AG.AamvaPDF417.Postprocess
{
    /// <summary>
    /// Post-processing of the named fields of Canadian cards.
    /// </summary>
    internal static class CAN
    {
        /// <summary>
        /// An Alberta card that gives its given names in one element (DCT, AAMVA versions 02 and
        /// 03) gets them as first name (DAC) and middle names (DAD), split at the first comma or
        /// blank. Other cards are returned as they are.
        /// </summary>
        public static Dictionary<string, string> CAN_AB(Dictionary<string, string> fields)
        {
            string jurisdiction, givenNames;
            if (!fields.TryGetValue("DAJ", out jurisdiction) || jurisdiction != "AB"
                || !fields.TryGetValue("DCT", out givenNames) || fields.ContainsKey("DAC"))
                return fields;

            var names = givenNames.Split(new[] { ',', ' ' }, 2);
            fields["DAC"] = names[0].Trim();
            if (names.Length > 1 && !fields.ContainsKey("DAD"))
                fields["DAD"] = names[1].Trim(' ', ',');
            return fields;
        }
    }
}
