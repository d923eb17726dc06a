/*
 * Decides whether a state needs a check for a given region text by looking the state up in a
 * per-region list split from a resource string. Each list is built on first use and kept in a
 * static field for later calls. A state found in the list means no check is needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AG.Checkers
{
    internal static class StatesAndCheckValid
    {
        /// <summary>
        /// Lists stay null until their region is first asked for, then hold one entry per non-empty
        /// resource line.
        /// </summary>
        static List<string> _Region1_States = null, _Region2_States = null, _Region5_States = null, _Region3_States = null;

        public static bool NeedCheckForThisState(string region, string state)
        {
            switch (region)
            {
                case "Unspecified subfile in the header id: 1":
                    if (_Region1_States == null)
                        _Region1_States = AamvaParserResources.UnspecifiedSubfileInTheHeader_2000.Split(new string[] { "\r\n", Environment.NewLine },
                            StringSplitOptions.RemoveEmptyEntries).ToList();
                    // Matching is exact and case-sensitive, so a listed state returns false and
                    // anything else, null included, returns true.
                    return _Region1_States.FindIndex(x => x.Equals(state)) < 0;
                case "No subfile specified in the header id: 2":
                    if (_Region2_States == null)
                        _Region2_States = AamvaParserResources.NoSubfileSpecifiedInTheHeader_2001.Split(new string[] { "\r\n", Environment.NewLine },
                            StringSplitOptions.RemoveEmptyEntries).ToList();
                    return _Region2_States.FindIndex(x => x.Equals(state)) < 0;
                case "Wrong second latter in subfile type id: 5":
                    if (_Region5_States == null)
                        _Region5_States = AamvaParserResources.WrongSecondLatterInSubfileType_2005.Split(new string[] { "\r\n", Environment.NewLine },
                           StringSplitOptions.RemoveEmptyEntries).ToList();
                    return _Region5_States.FindIndex(x => x.Equals(state)) < 0;
                case "Wrong line break id: 3":
                    if (_Region3_States == null)
                        _Region3_States = AamvaParserResources.WrongLineBreak_3000.Split(new string[] { "\r\n", Environment.NewLine },
                           StringSplitOptions.RemoveEmptyEntries).ToList();
                    return _Region3_States.FindIndex(x => x.Equals(state)) < 0;
                default:
                    // Any region text not matched above always needs a check.
                    return true;
            }
        }
    }
}
