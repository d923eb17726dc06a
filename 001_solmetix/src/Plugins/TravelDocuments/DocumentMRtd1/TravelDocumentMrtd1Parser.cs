/*
 * Reads a record of at least three tokens into named fields and returns them wrapped in a
 * ParserResult; tokens past the third are ignored. Parse stores the lines and calls ParseCardType,
 * which can clear the inherited enabled flag and end the parse. It then runs the field steps, each
 * adding captures from one line to the inherited parsedValues. Most steps run only when
 * oBd.YBA.Ubc returns false for their number, the birth-date step only when it returns true.
 */
using AG.Constants;
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Plugins.TravelDocuments.DocumentMRtd1
{
	[System.ComponentModel.LicenseProvider(typeof(TALNOZO.jBN))]
	[ParsersV3.Attributes.ParserType("Travel Document MRtd1", Priority = 1, Guid = "{8E4E5D76-B09B-4188-A4AD-AFED449B0721}")]
	internal class TravelDocumentMrtd1Parser : App.Parsing.TokenParserBase
	{
		protected string Line1;
		protected string Line2;
		protected string Line3;

		public override AG.ParserResult Parse(string source, string rawData)
		{
			try
			{
				var lines = SplitTokens(rawData);
				if (!App.Validation.PatternValidator.AllValid(lines))
				{
					return null;
				}
				if (lines.Length < 3)
				{
					return null;
				}
				this.Line1 = lines[0];
				this.Line2 = lines[1];
				this.Line3 = lines[2];

				// ParseCardType must run first, because it can clear enabled and end the parse. Its
				// result also decides what is passed to the presenter.
				ParseCardType();
				if (!this.enabled)
				{
					return null;
				}
				ParseLastName();
				ParsePreviousLastName();
				ParseBirthDate();
				ParseFirstName();
				ParseExpiryDate();
				ParseLicenseNumber();
				ParseNames();
				
			// The presenter gets an empty card-type string; the type chosen by ParseCardType
			// reaches it only through parsedValues.
			var identity = new AG.IdentityCardPresenter(this.parsedValues, "");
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
			if (!oBd.YBA.Ubc(364))
			{
				Match match = Regex.Match(Line3, @"^(.*)0(.)(.{7}).*");
				if (match.Success)
				{
					String lnameb = match.Groups["lnamea"].Value.Replace("<", " ");
					String fname = match.Groups["fname"].Value;
					String lname = match.Groups["lnameb"].Value.Trim(new char[] { '<' }).Replace("<", " ");
					this.parsedValues.Add(MrzFieldKeys.LastName, lnameb);
					this.parsedValues.Add(MrzFieldKeys.FirstName, fname);
					this.parsedValues.Add(MrzFieldKeys.MiddleName, lname);
					return;
				}

				// Reached only when Line3 has no "0" followed by at least eight characters; it
				// needs a "<<", then a '<' and later "<<<".
				match = Regex.Match(Line3, @"^.{2}(?<lnamea>.*)<<(?<fname>.*)<(?<lnameb>.*)<<<.*");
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

		private void ParseLicenseNumber()
		{
			// The five-character run is unanchored, so the leftmost one anywhere is used:
			// "ID<12345AB<C" gives "AB C".
			Match match = Regex.Match(Line1, @"[0-9/.]{5}(?<IDGBRNUMBER>.*)");
			if (match.Success)
			{
				String idnumber = match.Groups["IDGBRNUMBER"].Value.Replace("<", " ");

				this.parsedValues.Add(MrzFieldKeys.LicenseNumber, idnumber);

			}
		}


		private void ParseExpiryDate()
		{
			if (!oBd.YBA.Ubc(368))
			{
				// year is greedy, so the date sits around the last "0" with six characters after
				// it. "250X1231M" gives year "25", month "12", day "31". With a TwoDigitYearMax of
				// 2049, "25" becomes 2025 and "50" 1950. A non-numeric year gets "19" in front.
				Match match = Regex.Match(Line2, @"^(?<year>.*)0(?<NATION>.)(?<month>.{2})(?<day>.{2})(?<SEX>.).*");
				if (match.Success)
				{
					string year = match.Groups["year"].Value;
					string month = match.Groups["month"].Value;
					string day = match.Groups["day"].Value;
					int num;
					if (int.TryParse(year, out num))
					{
						GregorianCalendar gc = new GregorianCalendar();
						// The TwoDigitYearMax setter throws ArgumentOutOfRangeException outside 99
						// to 9999, so other values leave the calendar default.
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
			// Everything from the 24th character of Line2 when characters 13 to 15 are capitals or
			// '<', trimmed of '<'; empty results are skipped.
			Match match = Regex.Match(Line2, @".{12}[A-Z\<]{3}.{7}.{1}(?<FirstName>[a-zA-Z0-9\<].*)");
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
			if (oBd.YBA.Ubc(372))
			{
				Match match = Regex.Match(Line2, @"^(?<year>.{2})(?<month>.{2})(?<day>.{2})0.(.{7}).*");
				if (match.Success)
				{
					// Non-digit year characters throw FormatException, ending the parse with null.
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
			if (!oBd.YBA.Ubc(376))
			{
				// Everything after the first "<<" in Line1, trimmed of '<'.
				Match match = Regex.Match(this.Line1, @"<<(?<Name>.*)");
				if (match.Success)
				{
					string name = match.Groups["Name"].Value.Trim(new char[] { '<' });
					if (match.Groups["LastName"].Value == "<")
					{
						match = Regex.Match(this.Line1, @"TE<<<<<<(?<ln>[A-Z\<]*)");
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

			Match match = Regex.Match(this.Line1, @".{5}(?<ln>[A-Z\<]*)");
			if (match.Success)
			{
				String lname = match.Groups["ln"].Value.Replace("<", " ");
				this.parsedValues.Add(MrzFieldKeys.FullName, lname);
			}

		}

		private void ParseCardType()
		{
			if (!oBd.YBA.Ubc(380))
			{
				// The branches are tried in order. A numeric-prefix line containing "00" is
				// classed first, then a line starting with "VET", and anything else is rejected
				// through enabled.
				Match match = Regex.Match(this.Line1, @"[0-9/.]{5}(?<countryb>.*)(00).*");
				// countryb stretches to the last "00", and a line starting "VET" that also holds
				// such a run takes this branch.
				if (match.Success)
				{
					string countryb = match.Groups["countryb"].Value;
					string countrya = match.Groups["countrya"].Value;


					this.parsedValues.Add(MrzFieldKeys.Country, countryb + countrya);
					this.parsedValues.Add(IdentityProperties.IDENTITY_PROPERTY_KEY_CARD_TYPE_ID, IdentityCardType.ACUITY_CARD_TYPE_DRIVERS_LICENSE_DETAILED);
					IdParser.IdCardParser.LogMessage(GetType().FullName + " : docType> ACUITY_CARD_TYPE_TRAVEL_DOCUMENT_MRTD1");
				}

				else if (this.Line1.StartsWith("VET"))
				{
					// This type adds no Country entry and leaves enabled set.
					IdParser.IdCardParser.LogMessage(GetType().FullName + " : Veteran Identity Card");
					this.parsedValues.Add(IdentityProperties.IDENTITY_PROPERTY_KEY_CARD_TYPE_ID, IdentityCardType.ACUITY_CARD_TYPE_VIC_VA);
					return;
				}

				else
				{
					IdParser.IdCardParser.LogMessage(GetType().FullName + " : Nationality is not GBR.");
					this.enabled = false;
				}
			}
		}

		public TravelDocumentMrtd1Parser()
		{
			EBU.TBZ.SLV0fFIsptsZtjvFft17();
		}

		static TravelDocumentMrtd1Parser()
		{
			// A refused license surfaces as TypeInitializationException on first use.
			System.ComponentModel.LicenseManager.Validate(typeof(TravelDocumentMrtd1Parser));
		}
	}
}
