/*
 * Abstract base for document parsers. Each instance starts active with an empty field dictionary,
 * and subclasses implement Parse over the raw data and a code, cutting text with SplitFields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using AG;

namespace solmetix.Parser
{
    internal abstract class ParserBase : DocumentParsing.IDocumentParser
    {
        internal bool active;
        protected Dictionary<string, string> fields;

        public abstract ParserResult Parse(string data, string code);

        /// <summary>
        /// Drops pieces of one character or fewer, and pieces that are blank once two looked-up
        /// strings are removed.
        /// </summary>
        protected static string[] SplitFields(string text)
        {
            return Regex.Split(text, oBd.YBA.lby(10618))
                .Where(part => part.Length > 1)
                .Where(part => !string.IsNullOrEmpty(part.Replace(oBd.YBA.lby(5378), "").Replace(oBd.YBA.lby(3596), "").Trim()))
                .ToArray();
        }

        protected static void SetDebugIndent(int level, Exception exception)
        {
            Debug.IndentLevel = level;
        }

        protected ParserBase()
        {
            active = true;
            fields = new Dictionary<string, string>();
        }
    }
}
