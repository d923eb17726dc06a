/*
 * Base class for document parsers that implement IDocumentParser. Subclasses supply Parse and can
 * keep results in the shared parsedValues dictionary. The static SplitTokens helper turns raw text
 * into meaningful lines.
 */
namespace App.Parsing
{
    using AG;
    using DocumentParsing;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Text.RegularExpressions;

    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal abstract class TokenParserBase : IDocumentParser
    {
        /// <summary>
        /// Starts true for every new parser, and it can be changed from anywhere in the assembly.
        /// </summary>
        internal bool enabled;
        /// <summary>
        /// Created empty in the constructor, so subclasses can add to it without a null check.
        /// </summary>
        protected Dictionary<string, string> parsedValues;

        static TokenParserBase()
        {
            LicenseManager.Validate(typeof(TokenParserBase));
        }

        protected TokenParserBase()
        {
            this.enabled = true;
            this.parsedValues = new Dictionary<string, string>();
        }

        public abstract ParserResult Parse(string data, string context);

        /// <summary>
        /// Splits into lines and keeps only lines longer than one character that still hold
        /// something besides "!", "-" and spaces.
        /// </summary>
        protected static string[] SplitTokens(string text)
        {
            // Runs of CR/LF count as one break, so blank lines give no tokens. For example,
            // "AB\r\n\r\n!!-\r\nX\r\nName" yields "AB" and "Name". The line "!!-" is removed
            // because nothing is left once "!", "-" and spaces are stripped, and "X" is removed
            // for being one character. Null text throws.
            return Regex.Split(text, "[\r\n]+")
                .Where<string>(token => token.Length > 1)
                .Where<string>(token => !string.IsNullOrEmpty(token.Replace("!", "").Replace("-", "").Trim()))
                .ToArray<string>();
        }

        /// <summary>
        /// Debug.IndentLevel is global for the trace listeners, so this changes the indentation of
        /// all later Debug output, not only this parser's.
        /// </summary>
        protected static void SetDebugIndent(int level, Exception error)
        {
            Debug.IndentLevel = level;
        }
    }
}
