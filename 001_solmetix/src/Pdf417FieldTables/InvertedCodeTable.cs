/*
 * Loads two string dictionaries from embedded message text into inherited fields, with each line's
 * columns reversed. The base constructor runs first, and only then is a non-positive offset
 * rejected. The static constructor validates the license on first use of the type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Messages;

namespace Pdf417FieldTables
{
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal class InvertedCodeTable : AG.AamvaPDF417.AamvaPDF417
    {
        public InvertedCodeTable(int iOffsetToData, int iIdealNumberOfSubsfiles)
            : base(iOffsetToData, iIdealNumberOfSubsfiles)
        {
            if (iOffsetToData <= 0)
                throw new ArgumentException(StringPool.ResourceStrings.TvA(40532));

            mandatory = this.ParseTable(MessageStrings.Message01());
            SecondaryCodes = this.ParseTable(MessageStrings.Message02());
        }

        private Dictionary<string, string> ParseTable(string strIn)
        {
            Dictionary<string, string> dict;

            if (string.IsNullOrEmpty(strIn))
                throw new ArgumentException(StringPool.ResourceStrings.TvA(22562));

            dict = new Dictionary<string, string>();
            string[] astr = strIn.Split('\n');
            foreach (string strLine in astr)
            {
                if (string.IsNullOrEmpty(strLine))
                    continue;

                string[] astrTabSpace = strLine.Split('\t');

                // The second column is the key and the first is the value, so "AB\tName" maps Name
                // to AB. A repeated second column throws ArgumentException from Add, lines without
                // a tab are skipped, and Trim also strips a trailing carriage return.
                if (astrTabSpace.Length >= 2)
                    dict.Add(astrTabSpace[1].Trim(), astrTabSpace[0].Trim());
            }

            return (dict);
        }

        static InvertedCodeTable()
        {
            LicenseManager.Validate(typeof(InvertedCodeTable));
        }
    }
}
