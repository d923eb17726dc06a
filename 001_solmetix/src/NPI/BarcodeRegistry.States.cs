/*
 * Keeps one shared list of State records. LoadStates fills it from tab-separated lines of a
 * bundled text. getIndexState finds a record by prefix and appends a prefix-only record when none
 * matches. LoadStates appends without clearing, so a second call duplicates every entry.
 */
using System;
using System.Collections.Generic;
using AG;
namespace NPI
{
    internal static partial class BarcodeRegistry
    {
        private static int stateIndex = -1;
        public static List<State> States;
        /// <summary>
        /// Exact, case-sensitive match, first hit wins. For example, with an empty list, "XX" is
        /// added and 0 returned, and a later call with "XX" returns 0 again.
        /// </summary>
        public static int getIndexState(string TestPrefix)
        {
            int index = -1;
            index = States.FindIndex(delegate(State st)
            {
                return st.Prefix == TestPrefix;
            });
            if (index < 0)
            {
                States.Add(new State { Prefix = TestPrefix });
                index = States.Count - 1;
            }
            return index;
        }
        static BarcodeRegistry()
        {
            stateIndex = -1;
            States = new List<State>();
        }
        public static void LoadStates()
        {
            // Loading runs only when this resource check is true; otherwise States is left
            // unchanged.
            if (Hashing.ResourceStrings.irOXIcP9Y(228))
            {
                // Splits on two resource separator strings and drops empty pieces.
                string[] strings = AamvaParserResources.dliin.Split(new string[] { Hashing.ResourceStrings.QuITZc9km(2500), Hashing.ResourceStrings.QuITZc9km(5364) }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string strline in strings)
                {
                    if (!string.IsNullOrEmpty(strline))
                    {
                        // Columns are IIN, Prefix and Name, then optional ZipMin, ZipMax and
                        // Country, which default to empty.
                        string[] arr = strline.Trim().Split(new char[] { '\t' });
                        // A line with under three fields throws while the record is built, before
                        // Add, so that line is skipped.
                        try
                        {
                            States.Add(new State
                            {
                                IIN = arr[0],
                                Prefix = arr[1],
                                Name = arr[2],
                                ZipMin = (arr.Length >= 4) ? arr[3] : string.Empty,
                                ZipMax = (arr.Length >= 5) ? arr[4] : string.Empty,
                                Country = (arr.Length >= 6) ? arr[5] : string.Empty
                            });
                        }
                        catch (Exception) { }
                    }
                }
            }
        }
    }
}
