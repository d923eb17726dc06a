/*
 * Pulls labelled values out of text that starts with "IDVIQ", using a field table loaded once in
 * the constructor. Each table row gives a regex start pattern, and the next row's first column
 * gives its end pattern. Parse adds header and version fields from fixed positions, then one value
 * for each entry whose pattern matches, then fixed Regionkey and DocumentType values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using AG;
using FieldTables;

namespace TableParsers
{
	internal abstract class TableDrivenParser : DocumentParsing.IDocumentParser
	{
		private readonly Dictionary<string, FieldEntry> entries;

		/// <summary>
		/// A data table of AAMVA DL/ID elements, each on its own line of the text and stored under
		/// its element id. A blank row after each gives an empty end pattern, so the value runs to
		/// the end of the element's line.
		/// </summary>
		protected const string AamvaElementTable = "\\nDCS\tDCS\n\n\\nDAC\tDAC\n\n\\nDAD\tDAD\n\n\\nDBB\tDBB\n\n\\nDBA\tDBA\n\n\\nDBD\tDBD\n\n\\nDBC\tDBC\n\n\\nDAY\tDAY\n\n\\nDAU\tDAU\n\n\\nDAG\tDAG\n\n\\nDAI\tDAI\n\n\\nDAJ\tDAJ\n\n\\nDAK\tDAK\n\n\\nDAQ\tDAQ\n\n";

		protected TableDrivenParser(string dataTable)
		{
			entries = LoadTable(dataTable);
		}

		protected static Dictionary<string, FieldEntry> LoadTable(string l)
		{
			Func<string, string> func = s => s.Trim(' ', '\t', '\r', '\n');
			if (string.IsNullOrEmpty(l))
			{
				throw new ArgumentException("invalid data table");
			}
			Dictionary<string, FieldEntry> dictionary = new Dictionary<string, FieldEntry>();
			List<string> list = l.Split('\n').ToList();
			for (int i = 0; i < list.Count; i++)
			{
				string text = list[i].TrimEnd('\r');
				if (string.IsNullOrEmpty(text) || text.StartsWith("#"))
				{
					continue;
				}
				string[] array = text.Split('\t');
				string text2 = func(array[1]);
				string list2 = func(array[0]);
				// The end pattern is the first column of the next raw line, even if that line is
				// blank or a comment. The last line gets null.
				string text3 = ((i >= list.Count - 1) ? null : func(list[i + 1].Split('\t')[0]));
				// Column 0 is both the start pattern and the code, and column 1 is the name.
				FieldEntry value = FieldEntry.Create(text2, list2, text3, list2);
				// When names repeat, the first row is kept.
				if (!dictionary.ContainsKey(text2))
				{
					dictionary.Add(text2, value);
				}
			}
			return dictionary;
		}

		public virtual ParserResult Parse(string allText, string mrz)
		{
			if (!mrz.StartsWith("IDVIQ"))
			{
				return null;
			}
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			// Header is the first 14 characters with '<' removed. Version comes from positions
			// 14–15 and the jurisdiction version from 18–19.
			dictionary.Add(zS.FieldKeys.Header, mrz.Substring(0, 14).Replace("<", ""));
			if (mrz.Length >= 20)
			{
				dictionary.Add(zS.FieldKeys.Version, mrz.Substring(14, 2));
				dictionary.Add(zS.FieldKeys.JurisdictionVersion, mrz.Substring(18, 2));
			}
			foreach (FieldEntry value in entries.Values)
			{
				string list = value.GetStartPattern();
				string endPattern = value.GetEndPattern() ?? ")";
				string name = value.Name;
				// '.' stops at a newline, so with an empty end pattern the value runs to the end
				// of its line: a line DCSSMITH yields SMITH under DCS.
				Match match = Regex.Match(mrz, list + "(?<value>.*)" + endPattern);
				if (!match.Success)
				{
					continue;
				}
				string fieldValue = match.Groups["value"].Value.Trim();
				// An FGs value longer than three characters is dropped when any entry's code
				// begins with its first three characters.
				if (!name.Equals("FGs") || fieldValue.Length <= 3 || entries.Values.FirstOrDefault((FieldEntry entry) => entry.GetCode().StartsWith(fieldValue.Substring(0, 3))) == null)
				{
					dictionary.Add(name, fieldValue);
				}
			}
			dictionary.Add("Regionkey", zS.wy0.sM9());
			dictionary.Add(zS.FieldKeys.DocumentType, "DL");
			IdentityCardPresenter identityCardPresenter = new IdentityCardPresenter(dictionary, string.Empty);
			if (identityCardPresenter != null && dictionary.Count > 0)
			{
				return new ParserResult(identityCardPresenter, dictionary.Keys.ToArray(), new string[0]);
			}
			return null;
		}
	}
}
