/*
 * Reads a South African card from an MRZ string split on '|', by chaining Step delegates. Each
 * step reads the first part of its remaining sequence, stores one value and returns a closure over
 * a shortened sequence. Part 0 goes to LastName, part 1 to FirstName and MiddleName, part 2 to
 * Gender, part 4 to Nationality, part 5 to Birthdate and part 8 to IssueDate. Last, the final part
 * must begin with "PER". Parse resets fields on each call and returns a result only when that last
 * check stored Country.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using AG;
using Drivers.Identity.VerifiedHealthCardParser.Attributes;

namespace SouthAfrica
{
	[ParserInfo("Republic of South Africa", Priority = 1, Guid = "{F2CE5D6D-BF13-4432-8BF7-EC4E649BEAFD}", CountryCode = "ZAF")]
	internal partial class SouthAfricaParser : DocumentParsing.IDocumentParser
	{
		protected Dictionary<string, string> fields = new Dictionary<string, string>();

		/// <summary>
		/// Each step receives the parts still ahead of it. After the first step, the argument is
		/// ignored and the captured sequence is used instead.
		/// </summary>
		private delegate Step Step(IEnumerable<string> l);

		protected static readonly Dictionary<string, string> OfficeCodes = new Dictionary<string, string>
		{
			{
				"PRETORIA",
				"TH"
			},
			{
				"BLOEMFONTEIN",
				"BN"
			},
			{
				"EAST LONDON",
				"EL"
			},
			{
				"JOHANESBURG",
				"JB"
			},
			{
				"KIMBERLEY",
				"KM"
			},
			{
				"MAFIKENG",
				"MK"
			},
			{
				"NELSPRUIT",
				"ND"
			},
			{
				"PIETERMARITZBURG",
				"PM"
			},
			{
				"PORT ELIZABETH",
				"PE"
			},
			{
				"PORT NATAL",
				"PN"
			},
			{
				"PRIVATE BAG",
				"PB"
			},
			{
				"POSBUS",
				"PB"
			}
		};

		private Step ParseNameField(IEnumerable<string> l)
		{
			string text = l.FirstOrDefault();
			if (text == null)
			{
				return null;
			}
			fields.Add(zS.FieldKeys.Nationality, text);
			return _ => ParseIdNumber(l.Skip(1));
		}

		private Step ParseIdNumber(IEnumerable<string> l)
		{
			string text = l.FirstOrDefault();
			if (text == null)
			{
				return null;
			}
			// Not anchored, so the ID may sit anywhere in the part, e.g. "850101M C 7" stores
			// 850101C07 under Birthdate.
			Match match = Regex.Match(text, @"(?'datepart'\d{6})(?'state'M|F)\s(?'id'J|C|PE)\s*(?'postcode'\d*)");
			if (!match.Success)
			{
				return null;
			}
			string text2 = PadCode(match.Groups["postcode"].Value);
			string value2 = match.Groups["id"].Value;
			string value3 = match.Groups["datepart"].Value;
			string text3 = OfficeCodes.TryGetValue(value2.ToUpperInvariant(), out string code) ? code : value2;
			fields.Add(zS.FieldKeys.Birthdate, value3 + text3 + text2);
			// Skipping three parts moves from part 5 to part 8.
			return _ => ParseSecondIdNumber(l.Skip(3));
		}

		private Step ParseSecondIdNumber(IEnumerable<string> l)
		{
			string text = l.FirstOrDefault();
			if (text == null)
			{
				return null;
			}
			Match match = Regex.Match(text, @"(?'datepart'\d{6})(?'state'M|F)\s(?'id'J|C|PE)\s*(?'postcode'\d*)");
			if (!match.Success)
			{
				return null;
			}
			string text2 = PadCode(match.Groups["postcode"].Value);
			string value2 = match.Groups["id"].Value;
			string value3 = match.Groups["datepart"].Value;
			string text3 = OfficeCodes.TryGetValue(value2.ToUpperInvariant(), out string code) ? code : value2;
			fields.Add(zS.FieldKeys.IssueDate, value3 + text3 + text2);
			// ParseCountry gets only the final part of the array.
			return _ => ParseCountry(new string[1]
			{
				l.Last()
			});
		}

		/// <summary>
		/// Only a two-character postcode stays unchanged, so "7" becomes "07".
		/// </summary>
		private string PadCode(string l)
		{
			if (l.Length != 2)
			{
				return "0" + l;
			}
			return l;
		}

		private Step ParseSplitField(IEnumerable<string> l)
		{
			string text = l.FirstOrDefault();
			if (text == null)
			{
				return null;
			}
			// Splits on the first space only: "ANNA MARIE JOY" gives FirstName ANNA and MiddleName
			// MARIE JOY. A single word stores no MiddleName.
			string[] array = text.Split(new char[1]
			{
				' '
			}, 2);
			string text2 = array.First();
			string value = array.Skip(1).FirstOrDefault();
			fields.Add(zS.FieldKeys.FirstName, text2);
			if (value != null)
			{
				fields.Add(zS.FieldKeys.MiddleName, value);
			}
			IEnumerable<string> rest = l.Skip(1);
			return _ => ParseCityField(rest);
		}

		private Step ParseFirstField(IEnumerable<string> l)
		{
			string text = l.FirstOrDefault();
			if (text == null)
			{
				return null;
			}
			fields.Add(zS.FieldKeys.LastName, text.Trim());
			IEnumerable<string> rest = l.Skip(1);
			return _ => ParseSplitField(rest);
		}

		private Step ParseCityField(IEnumerable<string> l)
		{
			string text = l.FirstOrDefault();
			if (text == null)
			{
				return null;
			}
			fields.Add(zS.FieldKeys.Gender, text);
			// Skips part 3 and reads part 4 next.
			return _ => ParseNameField(l.Skip(2));
		}

		private Step ParseCountry(IEnumerable<string> l)
		{
			string text = l.FirstOrDefault();
			// Without the "PER" prefix nothing is stored, Country stays absent and Parse returns
			// null.
			if (text != null && text.StartsWith("PER"))
			{
				fields.Add(zS.FieldKeys.IssuedBy, "Republic of South Africa");
				fields.Add(zS.FieldKeys.Country, "ZAF");
				fields.Add("Regionkey", "garrotro_zaf.id");
			}
			return null;
		}

		public ParserResult Parse(string allText, string mrz)
		{
			try
			{
				fields = new Dictionary<string, string>();
				string[] array = mrz.Split('|');
				// Nine or more parts ensure that parts 0 through 8, which the chain reads, exist.
				if (array.Length < 9)
				{
					return null;
				}
				Step invoke = new Step(ParseFirstField);
				while (invoke != null)
				{
					invoke = invoke(array);
				}
				if (!fields.ContainsKey(zS.FieldKeys.Country))
				{
					return null;
				}
				IdentityCardPresenter identityCardPresenter = new IdentityCardPresenter(fields, string.Empty);
				if (identityCardPresenter != null && fields.Count > 0)
				{
					return new ParserResult(identityCardPresenter, fields.Keys.ToArray(), new string[0]);
				}
				return null;
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
