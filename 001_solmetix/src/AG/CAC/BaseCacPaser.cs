using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;

namespace AG.CAC
{
    /// <summary>
    /// Base of the Common Access Card barcode parsers: the field tables of one parse, the version
    /// character the barcode must start with, and the fixed-width layout the text is cut by.
    /// </summary>
    [LicenseProvider(typeof(TALNOZO.jBN))]
    internal abstract class BaseCacPaser : DocumentParsing.IDocumentParser
    {
        protected readonly string _version = "1";
        protected bool CanContinue = true;
        protected string _source;
        protected Dictionary<string, string> _fields;
        protected Dictionary<string, string> _fields_desc;
        protected Dictionary<string, string> _found_bar_codes;
        protected List<string> _failed = new List<string>();
        protected List<CacField> YUa;

        static BaseCacPaser()
        {
            LicenseManager.Validate(typeof(BaseCacPaser));
        }

        public abstract ParserResult Parse(string data, string photo);

        protected abstract void ParseHeader(string d);

        protected abstract void ParseText();

        /// <summary>
        /// A card without a last name is no card.
        /// </summary>
        protected bool CheckNames(IdentityCardPresenter presenter)
        {
            return !string.IsNullOrWhiteSpace(presenter.LastName.Value);
        }

        /// <summary>
        /// Restores the indent level saved before the parse.
        /// </summary>
        protected static void Error(int level, Exception error)
        {
            Debug.IndentLevel = level;
        }

        protected static List<CacField> VUN(IEnumerable<CacField> layout)
        {
            return layout.ToList();
        }
    }

    /// <summary>
    /// One fixed-width field of the layout: its name, its width and the converter of its raw slice
    /// (null keeps the slice).
    /// </summary>
    internal sealed class CacField
    {
        private readonly int length;
        private readonly Func<string, string> conv;

        public CacField(string name, int length, Func<string, string> conv = null)
        {
            Name = name;
            this.length = length;
            this.conv = conv;
        }

        public string Name { get; }

        public int XgZ()
        {
            return length;
        }

        public Func<string, string> zgM()
        {
            return conv;
        }
    }
}
