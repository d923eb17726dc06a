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
	[ParserAttributes.ParserRegistration("AAMVA DL/ID CANADA", Priority = 1, Guid = "{BFB85123-CE72-40B8-8151-781409AF75D5}", CountryCode ="CAN")]
	sealed class V08_1_CAN: V08, IParser
	{
		/// <summary>
		/// The static constructor runs once per type. If the licence check fails, it throws, so no
		/// instance of this parser can be created.
		/// </summary>
		static V08_1_CAN()
		{
			LicenseManager.Validate(typeof(V08_1_CAN));
		}

		public ParserResult Parse(string data, string resolution)
		{
			// All per-call state is reset here, so one instance can parse several barcodes in
			// turn.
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

				// Canadian post-processing has to run after ParseFields, because it works on the
				// named fields.
				_fields = Postprocess.CAN.CAN_AB(_fields);

				var idc = new IdentityCardPresenter(_fields);

				// Only cards whose country code is "CAN" give a result. A missing code is treated
				// as empty and gives null.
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

		public V08_1_CAN():
			base(21, 8, 3)
		{
		}

		protected override void ParseHeader()
		{
			// The reads below use fixed positions up to index 7, so the data must be longer than
			// the header.
			if (source.Length <= header_length)
			{
				AddLog(string.Format("It is impossible to parse barcode with {0} data length", source.Length));
				CanContinue = false;
				return;
			}

			if (source[0] != '@')
			{
				AddLog("Invalid CODE");
				CanContinue = false;
				return;
			}

			// The three separator characters come straight after the leading '@', at positions 1
			// to 3.
			data_element_separator = source[1];
			record_separator = source[2];
			segment_terminator = source[3];
			file_type = source.Substring(3, 5);

			Match m;
			m = Regex.Match(source, "(?<val>\\d)\\n");
			if (m.Success)
			{
				_fields.Add(AamvaParserResources.Version, m.Groups["val"].Value);
			}
			number_of_entries = 1;
		}

	}
}
