/*
 * Reads a Puerto Rico card from MRZ text by chaining Step delegates. Each step matches the
 * remaining text with a regex, stores one value in fields and returns a closure that runs the next
 * step on the unmatched rest. The order is name, ID number, street, house number, street suffix,
 * two filler lines, city, then country. The chain stops at the first step that fails or after
 * ParseCountry. Parse clears fields first and accepts the result only when more than three values
 * were stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using AG;
using Drivers.Identity.VerifiedHealthCardParser.Attributes;

namespace PuertoRico
{
	[ParserInfo("Puerto Rico", Priority = 1, Guid = "{3514F605-395C-47AB-AC79-ABAB67E3DB0D}", CountryCode = "PRI")]
	internal partial class PuertoRicoParser : DocumentParsing.IDocumentParser
	{
		protected Dictionary<string, string> fields = new Dictionary<string, string>();

		/// <summary>
		/// A step returns the next step, or null to stop. After the first step, each step ignores
		/// its argument and works on the text captured in its closure.
		/// </summary>
		private delegate Step Step(string l);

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

		/// <summary>
		/// Steps run in order, each matching one line and handing the lines after it (its "rest"
		/// group) to the next.
		/// </summary>
		private Step ParseName(string l)
		{
			// fname is the leading run of non-digits. The first line must end with one or more '<'.
			Match match = Regex.Match(l, "^(?'fname'(?:(?:\\D)*))\\d*<*(?'sname'\\d*(?:\\D)*)<+(?:\\n(?'rest'[\\s\\S]*))?$");
			if (!match.Success)
			{
				return null;
			}
			string value = match.Groups["fname"].Value;
			string rest = match.Groups["rest"].Value;
			fields.Add(zS.FieldKeys.Nationality, value);
			return _ => ParseIdNumber(rest);
		}

		/// <summary>
		/// A two-character code stays as it is, and any other length gets one '0' in front, so "7"
		/// becomes "07" and an empty postcode becomes "0".
		/// </summary>
		private string PadCode(string l)
		{
			if (l.Length != 2)
			{
				return "0" + l;
			}
			return l;
		}

		private Step ParseIdNumber(string l)
		{
			// The pattern is anchored at both ends, so the whole line must fit.
			Match match = Regex.Match(l, "^(?'datepart'\\d{6})(?'state'M|F)\\s(?'id'J|C|PE)\\s*(?'postcode'\\d*)(\\w)*(?:\\n(?'rest'[\\s\\S]*))?$");
			if (!match.Success)
			{
				return null;
			}
			string text = PadCode(match.Groups["postcode"].Value);
			string value = match.Groups["id"].Value;
			string text2 = match.Groups["datepart"].Value;
			// When the upper-cased id group is not an office name, the id itself is used.
			string text3 = OfficeCodes.TryGetValue(value.ToUpperInvariant(), out string code) ? code : value;
			// E.g. datepart 850101, id C and postcode 7 store 850101C07.
			fields.Add(zS.FieldKeys.ExpirationDate, text2 + text3 + text);
			string rest = match.Groups["rest"].Value;
			return _ => ParseStreet(rest);
		}

		private Step ParseStreet(string l)
		{
			Match match = Regex.Match(l, "^(?'value'(?:(?:\\w|-)+ ?)+)(?:\\n(?'rest'[\\s\\S]*))?$");
			if (!match.Success)
			{
				return null;
			}
			string value = match.Groups["value"].Value;
			fields.Add(zS.FieldKeys.FirstName, value);
			string rest = match.Groups["rest"].Value;
			return _ => ParseHouseNumber(rest);
		}

		private Step ParseHouseNumber(string l)
		{
			// Not anchored at the start, so text before the number is skipped. An optional "NO "
			// or "NO. " just before the number is left out of the value, e.g. "NO. 12 CALLE SOL"
			// gives "12 CALLE SOL".
			Match match = Regex.Match(l, "(?:(?:NO\\.? ){0,1}(?'value'(?:\\d|-)+ ?(?:\\w+ ?)+)) ?(?:\\n(?'rest'[\\s\\S]*))?$");
			if (!match.Success)
			{
				return null;
			}
			string text = match.Groups["value"].Value;
			text = Regex.Replace(text, "\\.", "", RegexOptions.IgnoreCase);
			fields.Add(zS.FieldKeys.MiddleName, text);
			string rest = match.Groups["rest"].Value;
			return _ => ParseStreetSuffix(rest);
		}

		private Step ParseStreetSuffix(string l)
		{
			// Case-insensitive and not anchored at the start. The value must be one of the listed
			// street-type words and may be followed by an apartment, unit, suite or similar tail,
			// which is dropped.
			Match match = Regex.Match(l, "(?:(?:\\w|\\.)*)+(?:' ?)?(?'value'(?:GRDNS|GDNS|ARC|ARCADE|AV|AVE|AVIN|BLVD|CIR|CL|CALLE|COLLEGE|CR|CSWY|CT|CL DE|DR|DRIV|E|EST|EXT|FWY|HBR|LN|LOIP|LP|MALL|MNR|MTWY|MTWYS|NIGHTRIDE|OV|PATH|PKY|PKWY|L|L|RD|REAR|RR|RT|S|SE|SQR|N|SW|ST|STN|STOP|TR|W)(?:\\.)*)(?: *(?:APT|PMB|P\\.M\\.B|P M B|Unit|Bus|Station|Suite).*)?(?:\\n(?'rest'[\\s\\S]*))?$", RegexOptions.IgnoreCase);
			if (!match.Success)
			{
				return null;
			}
			string text = match.Groups["value"].Value;
			// Unlike the match, String.Replace is case-sensitive here, so only an upper-case CALLE
			// is shortened to C.
			text = Regex.Replace(text, "\\.", "", RegexOptions.IgnoreCase).Replace("CALLE", "C").Trim();
			fields.Add(zS.FieldKeys.LastName, text);
			string rest = match.Groups["rest"].Value;
			// The outer ParseFiller skips one line and hands the rest to an inner ParseFiller,
			// which skips another before ParseCity runs.
			return _ => ParseFiller(rest, s => ParseFiller(s, ParseCity));
		}

		private Step ParseFiller(string l, Step p)
		{
			// Anchored at both ends: a filler line is all digits, or word characters and spaces
			// ending in a space. Nothing from it is stored.
			Match match = Regex.Match(l, "^(?:(\\d+)|(?:(\\w| )+ )+)(?:\\n(?'rest'[\\s\\S]*))?$");
			if (!match.Success)
			{
				return null;
			}
			string rest = match.Groups["rest"].Value;
			return _ => p(rest);
		}

		private Step ParseCity(string l)
		{
			// Matches at the end of the remaining text, e.g. "PONCE, PR" stores PONCE and passes
			// PR on, which ParseCountry ignores.
			Match match = Regex.Match(l, "(?'value'[a-zA-Z]*) ?[-|,]? ?(?'rest'\\w{2})[ \\|\\{]?[ ]*$");
			if (!match.Success)
			{
				return null;
			}
			string value = match.Groups["value"].Value;
			fields.Add(zS.FieldKeys.Gender, value);
			string rest = match.Groups["rest"].Value;
			return _ => ParseCountry(rest);
		}

		private Step ParseCountry(string l)
		{
			fields.Add(zS.FieldKeys.IssuedBy, "Puerto Rico USA");
			fields.Add(zS.FieldKeys.Country, "PRJ");
			return null;
		}

		public ParserResult Parse(string allText, string mrz)
		{
			try
			{
				fields = new Dictionary<string, string>();
				if (Regex.IsMatch(mrz, "^V[AD][AI]PRJ[0-9]{9}[a-zA-Z]{2}[0-9]{6}K[0-9]{1}[MF][0-9]{7}"))
				{
					return null;
				}
				Step invoke;
				// Each turn passes mrz, but only ParseName reads it.
				for (invoke = new Step(ParseName); invoke != null; invoke = invoke(mrz))
				{
				}
				// More than three values means the chain got at least through ParseHouseNumber,
				// which stores the fourth.
				if (fields.Count <= 3)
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
