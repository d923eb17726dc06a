using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using AG.aamva_parser;
using System.Linq;
using AG.AamvaPDF417.Postprocess;
using AG.Functional;
using System.ComponentModel;

namespace AG.AamvaPDF417
{
	/// <summary>
	/// http://www.aamva.org/AAMVA-CAN-Driver-License-Identification-Standard/
	/// </summary>
	[LicenseProvider(typeof(TALNOZO.jBN))]
	[ParserAttributes.ParserRegistration("AAMVA DL/ID CANADA", Priority=1, Guid="{45A1030D-1BAA-48E2-9CD6-5371F9DD60D0}", CountryCode= "CAN")]
	sealed class V08_CAN: V08, IParser
	{
		/// <summary>
		/// The licence check runs once per type. If it fails, this type cannot be initialised.
		/// </summary>
		static V08_CAN()
		{
			LicenseManager.Validate(typeof(V08_CAN));
		}

		public ParserResult Parse(string data, string resolution)
		{
			// Parse resets all per-call state, so one instance can be reused.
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

				CreateDictionary();
				if (!CanContinue) return null;

				ParseFields(_elements);

				_fields = Postprocess.CAN.CAN_AB(_fields);

				var idc = new IdentityCardPresenter(_fields);

				// Cards whose country code is missing or not "CAN" give null instead of a result.
				return (idc.CountryCode.Return(string.Empty) == "CAN") ?
					new ParserResult(
						idc,
						_fields.Keys.ToArray(),
						_failed.ToArray()) :
					null;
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

		public V08_CAN():
			base(21, 8, 3)
		{
		}

		protected override void ParseHeader()
		{
			// Empty data throws on source[0]. The general catch in Parse turns that into a null
			// result.
			if (source[0] != '@')
			{
				AddLog(string.Format("Invalid CODE {0} ({1})", source[0], (int)source[0]));
				CanContinue = false;
				return;
			}
			// The segment terminator is always a line feed here and is not read from the data.
			segment_terminator = '\n';
			Match m;
			m = Regex.Match(source, "IIN(?<version>\\d)\\n(?<val>\\d)?");
			if (m.Success)
			{
				int val = int.Parse(m.Groups["version"].Value);
				// Versions outside the min..max range stop parsing. If the pattern does not match,
				// no version is checked or recorded.
				if (min_aamva_version_number > val || max_aamva_version_number < val)
				{
					AddLog(string.Format("Invalid version {0}. {1} - {2} are supported", val, min_aamva_version_number, max_aamva_version_number));
					CanContinue = false;
					return;
				}
				_fields.Add(AamvaParserResources.Version, m.Groups["val"].Value);
			}
			number_of_entries = 1;
		}
	}
}
