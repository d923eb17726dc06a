/*
 * Parses two embedded tab-separated texts into dictionaries that replace inherited fields, keyed
 * by the first column. The base class is constructed before a non-positive offset is rejected. The
 * type's static constructor validates the license on first use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Messages;

namespace Pdf417NameTables
{
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal class ClassCodeTable : AG.AamvaPDF417.AamvaPDF417
    {
        public ClassCodeTable(int iOffsetToData, int iIdealNumberOfSubsfiles)
            : base(iOffsetToData, iIdealNumberOfSubsfiles)
        {
            if (iOffsetToData <= 0)
                throw new ArgumentException(StringPool.ResourceStrings.TvA(40532));

            mandatory = this.ParseTable(MessageStrings.Message03());
            SecondaryCodes = this.ParseTable(MessageStrings.Message04());
        }

        private Dictionary<string, string> ParseTable(string strIn)
        {
            Dictionary<string, string> dict;

            if (string.IsNullOrEmpty(strIn))
                throw new ArgumentException(StringPool.ResourceStrings.TvA(22562));

            dict = new Dictionary<string, string>();
            string[] astr = strIn.Split('\n');
            // For example, the line "X1\tValue\r" adds key X1 with value Value, because Trim
            // removes the carriage return. A line without a tab, such as "X1", adds nothing. A
            // second line with key X1 throws ArgumentException.
            foreach (string strLine in astr)
            {
                if (string.IsNullOrEmpty(strLine))
                    continue;

                string[] astrTabSpace = strLine.Split('\t');

                if (astrTabSpace.Length >= 2)
                    dict.Add(astrTabSpace[0].Trim(), astrTabSpace[1].Trim());
            }

            return (dict);
        }

        static ClassCodeTable()
        {
            LicenseManager.Validate(typeof(ClassCodeTable));
        }
    }
}
