/*
 * Holds per-state lists of barred license numbers and answers whether a number is absent from its
 * state's list. Init must run first: it loads each list from BlacklistStore, and until then every
 * list is null and every check passes. BlackListCheck maps a state code to its list, and rule does
 * the lookup. Per-state lists are keyed on the number alone, and the shared AAMVA list on
 * "number:version".
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
namespace solmetix.Scanners.US.States.UsaStatesControls
{
    static class BlacklistControl
    {
        /// <summary>
        /// Each list stays null until Init fills it, and rule treats a null list as passing.
        /// </summary>
        static List<string> ct;
        static List<string> ctbl;
        static List<string> sc1;
        static List<string> nj;
        static List<string> le;
        static List<string> fl;
        static List<string> va;
        static List<string> ut;
        static List<string> pa;
        static List<string> or;
        static List<string> nd;
        static List<string> ny;
        static List<string> il;
        static List<string> aamva;
        public static void Init()
        {
            // Entries are split on commas and spaces with empties dropped, so "A1, B2" yields A1
            // and B2, and no entry can contain a space.
            ct = BlacklistStore.Get("CT").Split(new string[] { ",", " " }, System.StringSplitOptions.RemoveEmptyEntries).ToList<string>();
            ctbl = BlacklistStore.Get("CTBL").Split(new string[] { ",", " " }, System.StringSplitOptions.RemoveEmptyEntries).ToList<string>();
            sc1 = BlacklistStore.Get("SC").Split(new string[] { ",", " " }, System.StringSplitOptions.RemoveEmptyEntries).ToList<string>();
            nj = BlacklistStore.Get("NJ").Split(new string[] { ",", " " }, System.StringSplitOptions.RemoveEmptyEntries).ToList<string>();
            le = BlacklistStore.Get("LE").Split(new string[] { ",", " " }, System.StringSplitOptions.RemoveEmptyEntries).ToList<string>();
            fl = BlacklistStore.Get("FL").Split(new string[] { ",", " " }, System.StringSplitOptions.RemoveEmptyEntries).ToList<string>();
            va = BlacklistStore.Get("VA").Split(new string[] { ",", " " }, System.StringSplitOptions.RemoveEmptyEntries).ToList<string>();
            ut = BlacklistStore.Get("UT").Split(new string[] { ",", " " }, System.StringSplitOptions.RemoveEmptyEntries).ToList<string>();
            pa = BlacklistStore.Get("PA").Split(new string[] { ",", " " }, System.StringSplitOptions.RemoveEmptyEntries).ToList<string>();
            or = BlacklistStore.Get("OR").Split(new string[] { ",", " " }, System.StringSplitOptions.RemoveEmptyEntries).ToList<string>();
            nd = BlacklistStore.Get("ND").Split(new string[] { ",", " " }, System.StringSplitOptions.RemoveEmptyEntries).ToList<string>();
            ny = BlacklistStore.Get("NY").Split(new string[] { ",", " " }, System.StringSplitOptions.RemoveEmptyEntries).ToList<string>();
            il = BlacklistStore.Get("IL").Split(new string[] { ",", " " }, System.StringSplitOptions.RemoveEmptyEntries).ToList<string>();
            aamva = BlacklistStore.Get("AAMVA").Split(new string[] { ",", " " }, System.StringSplitOptions.RemoveEmptyEntries).ToList<string>();
        }
        /// <summary>
        /// Returns true when the number is not barred. State codes match case-sensitively, and any
        /// code not listed here, lower case included, passes.
        /// </summary>
        internal static bool BlackListCheck(string dl_state, string dl, string version)
        {
            switch (dl_state)
            {
                case "CT":
                    return rule(ct, dl);
                case "CTBL":
                    return rule(ctbl, dl);
                case "SC":
                    return rule(sc1, dl);
                case "NJ":
                    return rule(nj, dl);
                case "LE":
                    return rule(le, dl);
                case "FL":
                    return rule(fl, dl);
                case "VA":
                    return rule(va, dl);
                case "UT":
                    return rule(ut, dl);
                case "PA":
                    return rule(pa, dl);
                case "OR":
                    return rule(or, dl);
                case "ND":
                    return rule(nd, dl);
                case "NY":
                    return rule(ny, dl);
                // These six states share the AAMVA list, which is keyed by number and version
                // together.
                case "WV":
                    return rule(aamva, dl, version);
                case "WA":
                    return rule(aamva, dl, version);
                case "TX":
                    return rule(aamva, dl, version);
                case "CO":
                    return rule(aamva, dl, version);
                case "CA":
                    return rule(aamva, dl, version);
                case "AZ":
                    return rule(aamva, dl, version);
                // This state must clear both its own list and the AAMVA list; & evaluates both
                // lookups, and a hit in either gives false.
                case "IL":
                    return rule(il, dl) & rule(aamva, dl, version);
                default:
                    return true;
            }
        }
        /// <summary>
        /// The third argument carries the version from BlackListCheck. With no version, the number
        /// must equal an entry exactly, with null counted as empty. With a version, the entry
        /// sought is number:version, so A123 and 08 give "A123:08". Comparison is ordinal and
        /// case-sensitive.
        /// </summary>
        internal static bool rule(List<string> blackList, string dl, string state = default)
        {
            if (blackList == default)
            {
                return true;
            }
            if (string.IsNullOrEmpty(state))
            {
                return blackList.FindIndex(x => x.Equals(dl ?? "")) < 0;
            }
            return blackList.FindIndex(x => x.Equals(dl + ":" + state)) < 0;
        }
    }
}
