/*
 * Reads a two-line machine-readable record into named fields and returns them wrapped in a
 * ParserResult. The lines come from SplitTokens or from cutting the raw text after its 44th
 * character. Parse adds the passport card type and calls ParseCountry, which can clear the
 * inherited enabled flag and end the parse. It then runs the field steps, each matching Line1 or
 * Line2 and adding its captures to the inherited parsedValues, some only for a given result of
 * oBd.YBA.Ubc.
 */
using AG.Constants;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Plugins.Passports.MRPassport
{
	[LicenseProvider(typeof(TALNOZO.jBN))]
	[ParsersV3.Attributes.ParserType("Machine Readable Passport", Priority = 1, Guid= "{1BB011C0-B872-46D7-927F-CC04E55A77CA}")]
	internal class MachineReadablePassportParser : App.Parsing.TokenParserBase
	{
		/// <summary>
		/// Assigned by Parse and read by every step; never reset between calls.
		/// </summary>
		protected string Line1;
		protected string Line2;

		public override AG.ParserResult Parse(string source, string rawData)
		{
			try
			{
				var lines = SplitTokens(rawData);
				if (!App.Validation.PatternValidator.AllValid(lines))
				{
					return null;
				}
				// With fewer than two tokens, text longer than 44 characters gives the first 44 as
				// Line1 and all the rest as Line2, so 88 characters split 44 and 44; 44 or fewer
				// returns null.
				if (lines.Length < 2)
				{
					if (rawData.Length > 44)
					{
						this.Line1 = rawData.Substring(0, 44);
						this.Line2 = rawData.Substring(44, rawData.Length - 44);
					}
					else
					{
						return null;
					}
				}
				else
				{
					this.Line1 = lines[0];
					this.Line2 = lines[1];
				}

				// Added before ParseCountry, so it is in parsedValues whenever a result is
				// returned.
				this.parsedValues.Add(IdentityProperties.IDENTITY_PROPERTY_KEY_CARD_TYPE_ID, IdentityCardType.ACUITY_CARD_TYPE_PASSPORT);
				ParseCountry();
				// ParseCountry clears enabled when line 1 does not start with "P" followed by at least
				// five characters, and no other fields are then parsed.
				if (!this.enabled)
				{
					return null;
				}
				ParseLastName();
				ParseNames();
				ParsePreviousLastName();
				ParseBirthDate();
				ParseFirstName();
				ParseExpiryDate();
				ParseDocumentNumber();
			
			var identity = new AG.IdentityCardPresenter(this.parsedValues, IdentityCardType.ACUITY_CARD_TYPE_PASSPORT);
				if (identity != null && parsedValues.Count > 0)
				{
					var properties = parsedValues.Keys.ToArray();
					var parseInfo = new AG.ParserResult(identity, properties, new string[0]);
					return parseInfo;
				}
				return null;
			}
			catch (System.Exception e)
			{
				SetDebugIndent(System.Diagnostics.Debug.IndentLevel, e);
				return null;
			}
		}
		private void ParseNames()
		{
			if (oBd.YBA.Ubc(348))
			{
				// Patterns are tried in order and the first match adds its three keys. lnamea is
				// greedy and runs to the last "<<" that still has a '<' after it; fname keeps any
				// '<' it holds.
				Match match = Regex.Match(this.Line1, @"^PK?.{3}(?<lnamea>.*)<<(?<fname>.*)<(?<lnameb>.*)");
				if (match.Success)
				{
					String lname = match.Groups["lnamea"].Value.Replace("<", " ");
					String fname = match.Groups["fname"].Value;
					String mname = match.Groups["lnameb"].Value.Trim(new char[] { '<' }).Replace("<", " ");
					this.parsedValues.Add(MrzFieldKeys.LastName, lname);
					this.parsedValues.Add(MrzFieldKeys.FirstName, fname);
					this.parsedValues.Add(MrzFieldKeys.MiddleName, mname);
					return;
				}

				match = Regex.Match(this.Line1, @"^P.{2}(?<lnamea>.*)<<(?<fname>.*)<(?<lnameb>.*)");
				if (match.Success)
				{

					String lname = match.Groups["lnamea"].Value.Replace("<", " ");
					String fname = match.Groups["fname"].Value;
					String mname = match.Groups["lnameb"].Value.Trim(new char[] { '<' }).Replace("<", " ");

					this.parsedValues.Add(MrzFieldKeys.LastName, lname);
					this.parsedValues.Add(MrzFieldKeys.FirstName, fname);
					this.parsedValues.Add(MrzFieldKeys.MiddleName, mname);
					return;
				}


				match = Regex.Match(this.Line1, @".<(.{3})(?<lnamea>.*)<<(?<fname>.*)<(?<lnameb>.*)");
				if (match.Success)
				{

					String lname = match.Groups["lnamea"].Value.Replace("<", " ");
					String fname = match.Groups["fname"].Value;
					String mname = match.Groups["lnameb"].Value.Trim(new char[] { '<' }).Replace("<", " ");

					this.parsedValues.Add(MrzFieldKeys.LastName, lname);
					this.parsedValues.Add(MrzFieldKeys.FirstName, fname);
					this.parsedValues.Add(MrzFieldKeys.MiddleName, mname);
				}
			}
		}

		private void ParseDocumentNumber()
		{
			// Skips "P", an optional "K" and three characters, and stores the rest with '<' as
			// spaces: "PKGBRSMITH<<JOHN" gives "SMITH  JOHN".
			Match match = Regex.Match(this.Line1, @"^PK?.{3}(?<ln>.*)");
			if (match.Success)
			{
				String lname = match.Groups["ln"].Value.Replace("<", " ");
				this.parsedValues.Add(MrzFieldKeys.LicenseNumber, lname);
			}
		}

		private void ParseExpiryDate()
		{
			// Unlike the other gated steps in this class, this one runs when oBd.YBA.Ubc(352)
			// returns false.
			if (!oBd.YBA.Ubc(352))
			{
				Match match = Regex.Match(Line2, @"^(.*)0(.)(.{7}).*");
				if (match.Success)
				{
					string year = match.Groups["year"].Value;
					string month = match.Groups["month"].Value;
					string day = match.Groups["day"].Value;
					int num;
					if (int.TryParse(year, out num))
					{
						GregorianCalendar gc = new GregorianCalendar();
						if (IdParser.IdCardParser.GetTwoDigitYearMax() >= 99 && IdParser.IdCardParser.GetTwoDigitYearMax() <= 9999)
							gc.TwoDigitYearMax = IdParser.IdCardParser.GetTwoDigitYearMax();

						year = gc.ToFourDigitYear(num).ToString();

					}
					else
					{
						year = "19" + year;
					}

					String cardExpiryDate = year + month + day;
					this.parsedValues.Add(MrzFieldKeys.ExpirationDate, cardExpiryDate);
				}
			}
		}

		private void ParseFirstName()
		{
			// For a match at the start of Line2, characters 13 to 15 must be capitals or '<', and
			// the capture is everything from the 24th character on, so a 44-character line gives
			// at most 21. '<' is trimmed from both ends and an empty result is not stored.
			Match match = Regex.Match(this.Line2, @".{12}[A-Z\<]{3}.{7}.{1}(?<FirstName>[a-zA-Z0-9\<].*)");
			if (match.Success)
			{
				string value = match.Groups["FirstName"].Value.Trim(new char[] { '<' });
				if (!string.IsNullOrEmpty(value))
				{
					parsedValues.Add(MrzFieldKeys.OptionalData, value);
				}
			}
		}

		private void ParseBirthDate()
		{
			if (oBd.YBA.Ubc(356))
			{
				Match match = Regex.Match(Line2, @"^(?<year>.{2})(?<month>.{2})(?<day>.{2})0.(.{7}).*");
				if (match.Success)
				{
					// Non-digit year characters throw FormatException and Parse returns null. "85"
					// gives 1985; "05" gives 1905, or 2005 once 1905 is over 100 years back.
					int birthYear = int.Parse(match.Groups["year"].Value);
					string month = match.Groups["month"].Value;
					string day = match.Groups["day"].Value;
					int cYear = 1900 + birthYear;
					if (DateTime.Now.Year - cYear > 100)
						cYear = 2000 + birthYear;
					String dateb = cYear.ToString() + month + day;
					this.parsedValues.Add(MrzFieldKeys.Birthdate, dateb);

				}
			}

		}

		private void ParsePreviousLastName()
		{
			if (oBd.YBA.Ubc(360))
			{
				// Takes everything after the first "<<" in Line2, trimmed of '<'; a Line2 without
				// "<<" adds nothing.
				Match match = Regex.Match(this.Line2, @"<<(?<Name>.*)");
				if (match.Success)
				{
					string name = match.Groups["Name"].Value.Trim(new char[] { '<' });
					if (match.Groups["LastName"].Value == "<")
					{
						match = Regex.Match(this.Line1, @"^P.*<(?<ln>[a-zA-Z<]*)");
						if (match.Success)
						{
							string addname = match.Groups["ln"].Value.Trim(new char[] { '<' });
							string last = match.Groups["LastName"].Value;
							name = name + addname;
						}
					}
					this.parsedValues.Add(MrzFieldKeys.PreviousLastName, name);
				}
			}
		}

		private void ParseLastName()
		{
			// Skips five characters and keeps the following run of capitals and '<':
			// "P<GBRSMITH<<JOHN<<<" gives "SMITH  JOHN   ". A digit or lowercase letter ends the
			// run.
			Match match = Regex.Match(this.Line1, @".{5}(?<ln>[A-Z\<]*)");
			if (match.Success)
			{
				String lname = match.Groups["ln"].Value.Replace("<", " ");
				this.parsedValues.Add(MrzFieldKeys.FullName, lname);
			}
		}

		private void ParseCountry()
		{
			Match match = Regex.Match(this.Line1, @"^P.{2}(.{3})(.*)");
			if (match.Success)
			{
				string countryb = match.Groups["countryb"].Value;
				string countrya = match.Groups["countrya"].Value;
				this.parsedValues.Add(MrzFieldKeys.Country, countryb + countrya);
			}
			else
			{
				IdParser.IdCardParser.LogMessage(GetType().FullName + " : Nationality is not GBR.");
				this.enabled = false;
			}

		}

		public MachineReadablePassportParser()
		{
			EBU.TBZ.SLV0fFIsptsZtjvFft17();
		}

		static MachineReadablePassportParser()
		{
			// LicenseException from LicenseManager.Validate surfaces as
			// TypeInitializationException on first use, blocking every instance.
			LicenseManager.Validate(typeof(MachineReadablePassportParser));
		}
	}
}
