/*
 * Reads a three-line machine-readable record into named fields and returns them wrapped in a
 * ParserResult. The lines come from SplitTokens or from fixed 30-character slices of the raw text.
 * Parse fills Line1 to Line3 and calls ParseCardType, which can clear the inherited enabled flag
 * and stop the parse. It then runs the field steps, each matching one line with a regular
 * expression and adding its captures to the inherited parsedValues, several only when oBd.YBA.Ubc
 * returns true for their number.
 */
using AG.Constants;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Plugins.Drivers.EnhancedDriversLicense
{
	[LicenseProvider(typeof(TALNOZO.jBN))]
	[ParsersV3.Attributes.ParserType("Enhanced Drivers License", Priority = 2, Guid = "{8BC8A554-9719-4ED9-A457-C209E40F5A38}")]
	internal class EnhancedDriversLicenseParser : App.Parsing.TokenParserBase
	{
		/// <summary>
		/// Set by Parse and read by every step; they are not reset, so a call that assigns none of
		/// them keeps the previous call's lines.
		/// </summary>
		protected string Line1;
		protected string Line2;
		protected string Line3;

		/// <summary>
		/// Returns null if the lines are rejected, if the card type step clears enabled, or if nothing
		/// was collected. Any exception thrown by a step is logged and also turns into null, so one
		/// bad field drops the whole document.
		/// </summary>
		public override AG.ParserResult Parse(string source, string rawData)
		{
			try
			{
				var lines = SplitTokens(rawData);
				if (!App.Validation.PatternValidator.AllValid(lines))
				{
					return null;
				}

				// Three tokens are used directly; otherwise raw text of at least 90 characters is
				// cut into three 30-character slices and anything past character 90 is ignored.
				// With neither, a fresh instance keeps null lines, the first Regex.Match throws
				// ArgumentNullException, and the catch returns null.
				if (lines.Length == 3)
				{
					this.Line1 = lines[0];
					this.Line2 = lines[1];
					this.Line3 = lines[2];
				}
				else if (rawData.Length >= 90)
				{
					this.Line1 = rawData.Substring(0, 30);
					this.Line2 = rawData.Substring(30, 30);
					this.Line3 = rawData.Substring(60, 30);
				}


				// This must run first: it is the only step here that clears enabled, and that aborts
				// the parse before any other field is added.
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
				ParseIdNumber();
				ParseNames();

				// The presenter is always given the enhanced-license type constant; a card type
				// chosen by ParseCardType reaches it only as an entry in parsedValues.
				var identity = new AG.IdentityCardPresenter(this.parsedValues, IdentityCardType.ACUITY_CARD_TYPE_ENHANCED_DRIVERS_LICENSE);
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
		/// <summary>
		/// Uses the same pattern as ParseFirstName but keeps the whole capture, with '&lt;' turned
		/// into spaces. For "123456789A12BC&lt;5XY" the middle runs take "A", "12" and "BC&lt;",
		/// and IdNumber is "5XY". If only letters and '&lt;' follow the digit run, the letter run
		/// gives back one character, so IdNumber is the line's last character.
		/// </summary>
		private void ParseIdNumber()
		{
			Match match = Regex.Match(Line2, @"([0-9\<]{9}[a-zA-Z0-9\<])([0-9\<]*)([a-zA-Z\<]*)(?<fname>[a-zA-Z0-9\<].*)");
			if (match.Success)
			{
				String fname = match.Groups["fname"].Value.Replace("<", " ");
				this.parsedValues.Add(MrzFieldKeys.IdNumber, fname);
			}
		}

		/// <summary>
		/// Line3 splits at the last "&lt;&lt;" that still leaves at least 15 characters after it.
		/// "SMITH&lt;&lt;JOHNNY&lt;X&lt;&lt;JANE&lt;&lt;&lt;" gives LastName "SMITH", FirstName
		/// "JOHNNY&lt;" (seven characters, '&lt;' kept), skips "X" and "&lt;&lt;", and gives
		/// MiddleName "JANE". The first pattern that matches adds its keys and returns.
		/// </summary>
		private void ParseNames()
		{
			if (oBd.YBA.Ubc(328))
			{
				Match match = Regex.Match(Line3, @"^(?<lnamea>.*)<<(?<fname>.{7})(.)[0-9\<]*(?<lname>.{7}).*");
				if (match.Success)
				{

					String lnameb = match.Groups["lnamea"].Value.Replace("<", " ");
					String fname = match.Groups["fname"].Value;
					String lname = match.Groups["lname"].Value.Trim(new char[] { '<' }).Replace("<", " ");
					lnameb = Regex.Replace(lnameb, "<", " ");

					this.parsedValues.Add(MrzFieldKeys.LastName, lnameb);
					this.parsedValues.Add(MrzFieldKeys.FirstName, fname);
					this.parsedValues.Add(MrzFieldKeys.MiddleName, lname);
					return;
				}

				match = Regex.Match(Line3, @"^.{2}(?<lnamea>.*)<<(?<fname>.{7})(.)[0-9\<]*(?<lname>.{7}).*");
				if (match.Success)
				{
					String lnameb = match.Groups["lnamea"].Value.Replace("<", " ");
					String fname = match.Groups["fname"].Value;
					String lname = match.Groups["lname"].Value.Trim(new char[] { '<' }).Replace("<", " ");

					this.parsedValues.Add(MrzFieldKeys.LastName, lnameb);
					this.parsedValues.Add(MrzFieldKeys.FirstName, fname);
					this.parsedValues.Add(MrzFieldKeys.MiddleName, lname);
					return;
				}
			}
		}

		/// <summary>
		/// Stores the rest of Line1 after a leading run of five digits, '/' or '.' with '&lt;' as
		/// spaces: "12/05D123&lt;&lt;" gives "D123  ".
		/// </summary>
		private void ParseLicenseNumber()
		{
			Match match = Regex.Match(Line1, @"^[0-9/.]{5}(?<IDGBRNUMBER>.*)");
			if (match.Success)
			{
				String idnumber = match.Groups["IDGBRNUMBER"].Value.Replace("<", " ");
				this.parsedValues.Add(MrzFieldKeys.LicenseNumber, idnumber);
			}
		}


		private void ParseExpiryDate()
		{
			if (oBd.YBA.Ubc(332))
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

		/// <summary>
		/// '&lt;' is trimmed from both ends and an empty result is skipped, so a capture of "&lt;"
		/// adds no OptionalData while ParseIdNumber still stores a space.
		/// </summary>
		private void ParseFirstName()
		{
			Match match = Regex.Match(Line2, @"[0-9\<]{9}[a-zA-Z0-9\<][0-9\<]*[a-zA-Z\<]*(?<FirstName>[a-zA-Z0-9\<].*)");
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
			if (oBd.YBA.Ubc(336))
			{
				Match match = Regex.Match(Line2, @"^(?<year>.{2})(?<month>.{2})(?<day>.{2})0.(.{7}).*");
				if (match.Success)
				{
					// Line2 must start with six characters, "0", one character and seven more.
					// Non-digit year characters make int.Parse throw FormatException, which
					// empties the whole result. "05" first gives 1905 and moves to 2005 once that
					// is over 100 years before the current year.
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

		/// <summary>
		/// The 23 characters after the prefix must be followed directly by "00&lt;&lt;"; only when
		/// exactly one '&lt;' follows that is a second part looked for.
		/// </summary>
		private void ParsePreviousLastName()
		{
			if (oBd.YBA.Ubc(340))
			{
				Match match = Regex.Match(Line1, @"[0-9/.]{5}(?<ln>.{23})00<<(?<last>.*)");
				if (match.Success)
				{
					String lname = match.Groups["ln"].Value.Trim(new char[] { '<' });
					if (match.Groups["last"].Value == "<")
					{
						// The run after the literal "THLE<<<<<<<" is trimmed and appended with no
						// separator; without the literal the first part is stored alone.
						match = Regex.Match(Line1, @"THLE<<<<<<<(?<lnameb>[A-Z\<]*)");
						if (match.Success)
						{
							String lnameb = match.Groups["lnameb"].Value.Trim(new char[] { '<' });
							string last = match.Groups["last"].Value;

							lname = lname + lnameb;
						}
					}
					this.parsedValues.Add(MrzFieldKeys.PreviousLastName, lname);
				}
			}
		}

		private void ParseLastName()
		{
			// Only characters after the first 30 of Line1 are read, so a Line1 of exactly 30
			// characters, as the fixed-width split gives, stores an empty FullName.
			Match match = Regex.Match(Line1, @".{30}(?<ln>[A-Z\<]*)");
			if (match.Success)
			{
				String lname = match.Groups["ln"].Value.Replace("<", " ");

				this.parsedValues.Add(MrzFieldKeys.FullName, lname);
			}
		}

		private void ParseCardType()
		{
			if (oBd.YBA.Ubc(344))
			{
				// The five-character run may sit anywhere, and countryb runs to the last "00"
				// after it. "12345GBS00<<" gives "GBS" and the 1975 card type. A countryb matching
				// no branch adds no card type but leaves enabled set.
				Match match = Regex.Match(Line1, @"[0-9/.]{5}(?<countryb>.*)(00).*");
				if (match.Success)
				{
					string countryb = match.Groups["countryb"].Value;
					string countrya = match.Groups["countrya"].Value;

					this.parsedValues.Add(MrzFieldKeys.Country, countryb + countrya);

					var pair = new { b = countryb, a = countrya };
					if (pair.b == "GBR" && pair.a == "GBD")
					{
						this.parsedValues.Add(IdentityProperties.IDENTITY_PROPERTY_KEY_CARD_TYPE_ID, IdentityCardType.ACUITY_CARD_TYPE_DRIVERS_LICENSE_ENHANCED);
					}
					else if (pair.b == "GBD" && pair.a == "GBR")
					{
						this.parsedValues.Add(IdentityProperties.IDENTITY_PROPERTY_KEY_CARD_TYPE_ID, IdentityCardType.ACUITY_CARD_TYPE_DRIVERS_LICENSE_DETAILED);
					}
					else if (pair.b == "GBS")
					{
						this.parsedValues.Add(IdentityProperties.IDENTITY_PROPERTY_KEY_CARD_TYPE_ID, IdentityCardType.ACUITY_CARD_TYPE_DRIVERS_LICENSE_1975);
					}
					else if (pair.b == "GBD" || pair.b == "GBJ" || pair.b == "GBG")
					{
						this.parsedValues.Add(IdentityProperties.IDENTITY_PROPERTY_KEY_CARD_TYPE_ID, IdentityCardType.ACUITY_CARD_TYPE_DRIVERS_LICENSE_1996);
					}
					else if (pair.b == "NIR")
					{
						this.parsedValues.Add(IdentityProperties.IDENTITY_PROPERTY_KEY_CARD_TYPE_ID, IdentityCardType.ACUITY_CARD_TYPE_DRIVERS_LICENSE_NO);
					}
				}
				else
				{
					// enabled is cleared here, so Parse returns null; when oBd.YBA.Ubc(344) is
					// false the step does nothing and parsing continues.
					IdParser.IdCardParser.LogMessage(GetType().FullName + " : Nationality is not GBR.");
					this.enabled = false;
				}
			}
		}

		public EnhancedDriversLicenseParser()
		{
			EBU.TBZ.SLV0fFIsptsZtjvFft17();
		}

		static EnhancedDriversLicenseParser()
		{
			// LicenseManager.Validate throws LicenseException when the provider in the
			// LicenseProvider attribute grants no license. From a static constructor that surfaces
			// as TypeInitializationException on first use, so no instance can be made.
			LicenseManager.Validate(typeof(EnhancedDriversLicenseParser));
		}
	}
}
