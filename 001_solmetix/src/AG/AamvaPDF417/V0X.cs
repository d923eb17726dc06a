using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using AG.aamva_parser;
using PDF417Element = SubfileParsing.SubfileInfo;
using System.Linq;
using AG.Functional;
using System.ComponentModel;

namespace AG.AamvaPDF417
{
	/// <summary>
	/// Unlike the Canadian subclasses, this parser returns a result whatever the country code.
	/// </summary>
	[LicenseProvider(typeof(TALNOZO.jBN))]
	[ParserAttributes.ParserRegistration("AAMVA DL/ID 2019", Priority = 1, Guid = "{BA5EBA11-0000-0000-0000-000000000000}")]
	class V0X : AamvaPDF417, IParser
	{
		private readonly Dictionary<string, PDF417Element> _aamvaElements;

		/// <summary>
		/// The licence check runs once per type. If it fails, the type cannot be initialised.
		/// </summary>
		static V0X()
		{
			LicenseManager.Validate(typeof(V0X));
		}

		public V0X()
			: base(21, 99, 7)
		{
			// The element table is built per instance from resources. ParseElements throws if the
			// resource is empty.
			_aamvaElements = ParseElements(AamvaParserResources.Aamva2D08Elements);
		}

		/// <summary>
		/// This constructor lets subclasses pass their own status, version number and header
		/// length.
		/// </summary>
		protected V0X(int status, int versionNumber, int headerLength)
			: base(status, versionNumber, headerLength)
		{
			_aamvaElements = ParseElements(AamvaParserResources.Aamva2D08Elements);
		}

		#region Implementation of IParser
		public ParserResult Parse(string data, string resolution)
		{
			CanContinue = true;
			_fields = new Dictionary<string, string>();
			fields_desc = new Dictionary<string, string>();
			found_bar_codes = new Dictionary<string, string>();

			_fields.Add(AamvaParserResources.DocumentType, AamvaParserResources.DriversLicense);
			source = data;

			try
			{
				ParseHeader();
				if (!CanContinue) return null;

				AddDocumentType(source);
				CreateDictionary();
				if (!CanContinue) return null;

				ParseFields(_aamvaElements);

				return new ParserResult(
					new IdentityCardPresenter(_fields),
					_fields.Keys.ToArray(),
					_failed.ToArray());
			}
			catch (ParserException ex)
			{
				AamvaPDF417.Error(Debug.IndentLevel, ex);
				return null;
			}
			catch (Exception ex)
			{
				AamvaPDF417.Error(Debug.IndentLevel, ex);
				return null;
			}
		}

		protected void ParseFields(Dictionary<string, PDF417Element> _elements)
		{

			// Only keys found in the barcode are visited. A field name already in _fields, such as
			// DocumentType, keeps its first value and is never overwritten.
			foreach (var code in _elements.Keys.Where(IsFound))
			{
				if (found_bar_codes.TryGetValue(code, out var field_value))
				{

					var element = _elements[code];
					var name = element.Name;
					field_value = CheckValue(element, field_value);
					if (!_fields.ContainsKey(name))
					{
						_fields.Add(name, field_value);
					}
				}
			}

		}

		private string CheckValue(PDF417Element element, string fv)
		{
			return fv;
		}

		protected virtual void ParseHeader()
		{
			if (source[0] != '@')
			{
				AddLog(string.Format("Invalid CODE {0} ({1})", source[0], (int)source[0]));
				CanContinue = false;
				return;
			}
			segment_terminator = '\n';
			Match m;

			m = Regex.Match(source, "IIN(?<version>\\d)\\n(?<val>\\d)?");
			if (m.Success)
			{
				var val = int.Parse(m.Groups["version"].Value);
				if (min_aamva_version_number > val || max_aamva_version_number < val)
				{
					AddLog(string.Format("Invalid version {0}. {1} - {2} are supported",
						val, min_aamva_version_number, max_aamva_version_number));
					CanContinue = false;
					return;
				}
				_fields.Add(AamvaParserResources.Version, m.Groups["val"].Value);
			}
			number_of_entries = 1;
		}

		private bool IsFound(string code)
		{
			return found_bar_codes.ContainsKey(code);
		}

		private static Dictionary<string, PDF417Element> ParseElements(string elements)
		{
			// A null or empty table is rejected, so every instance has a non-empty source for its
			// elements.
			if (string.IsNullOrEmpty(elements))
			{
				throw new ArgumentException("arg1");
			}

			// CR is trimmed as well, so tables with Windows line endings give clean names and
			// codes.
			Func<string, string> func = s => s.Trim(new[] { ' ', '\t', '\r', '\n' });

			var dictionary = new Dictionary<string, PDF417Element>();
			// Rows are split on LF. Blank rows and rows whose first character is '#' are skipped.
			var array = elements.Split('\n');
			for (var i = 0; i < array.Length; i++)
			{
				var text = array[i];
				if (string.IsNullOrEmpty(text) || text.StartsWith("#"))
				{
					continue;
				}

				// Columns are tab-separated: 0 is the name, 1 the code and 3 the format. Column 2
				// is never read. For example, "A\tB\tC\tD" gives name A, code B and format D.
				var array2 = text.Split('\t');
				if (array2.Length < 4)
				{
					continue;
				}

				var name = func(array2[0]);
				var code = func(array2[1]);
				var format = func(array2[3]);

				var pDF417Element = PDF417Element.Create(name, code, format);
				// Rows for which Create returns null are dropped. When a name repeats, the first
				// row wins.
				if (pDF417Element != null && !dictionary.ContainsKey(name))
				{
					dictionary.Add(name, pDF417Element);
				}
			}

			return dictionary;
		}
	}
	#endregion
}
