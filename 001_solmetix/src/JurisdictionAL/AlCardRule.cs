/*
 * CleanupCardRule subclass for rule code "AL". It checks licence-number lengths by document type
 * and splits one presenter field into name parts with a regex. Each of the five TryParse overrides
 * runs the same match on the same field and reads a different named group. Each falls back to the
 * base rule when the match fails, so the field is matched again on every call.
 */
using System.ComponentModel;
using System.Text.RegularExpressions;
using AG;
using AG.Functional;
using oBd;
using App.Rules.Cleanup;
using App.Attributes;
using TALNOZO;
using EBU;

namespace JurisdictionAL
{
	[LicenseProvider(typeof(TALNOZO.jBN))]
	[RuleCode("AL")]
	internal class AlCardRule : CleanupCardRule
	{
		static AlCardRule()
		{
			LicenseManager.Validate(typeof(AlCardRule));
		}

		public AlCardRule()
		{
			TBZ.SLV0fFIsptsZtjvFft17();
		}

		/// <summary>
		/// Licence numbers of length 7 or 8 pass; for the second document type an 8-character one has
		/// its first two characters rewritten by NumberToLetter.
		/// </summary>
		public override bool TryNormalizeCard(IdentityCardPresenter presenter, ref string newPostalCode)
		{
			// When YBA.Ubc(264) is true, the document type is not read: only an exact length of 8
			// passes, and nothing is rewritten.
			if (YBA.Ubc(264))
			{
				return newPostalCode.Length == 8;
			}
			string documentType = IDCardHelper.Return<string>(presenter.DocumentType, YBA.lby(3168));
			if (documentType == YBA.lby(3168))
			{
				return newPostalCode.Length == 7 || newPostalCode.Length == 8;
			}
			if (documentType == YBA.lby(3752))
			{
				if (newPostalCode.Length == 8)
				{
					// For example, "AB123456" becomes NumberToLetter("AB") followed by "123456"
					// unchanged.
					newPostalCode = NumberToLetter(newPostalCode.Substring(0, 2)) + newPostalCode.Substring(2, newPostalCode.Length - 2);
					return true;
				}
				return newPostalCode.Length == 7;
			}
			// Any document type other than the two compared above is rejected, whatever the
			// length.
			return false;
		}

		public override bool TryParseThreePart(IdentityCardPresenter presenter, ref string newLastName)
		{
			Match match = Regex.Match(presenter.GetField(new string[]
			{
				YBA.lby(2436)
			}), YBA.lby(10342));
			// On a failed match newLastName is left as passed in, and the base rule decides the
			// result.
			if (match.Success)
			{
				newLastName = match.Groups[YBA.lby(10494)].Value;
				return true;
			}
			return base.TryParseThreePart(presenter, ref newLastName);
		}

		public override bool TryParseFourPart(IdentityCardPresenter presenter, ref string newFirstName)
		{
			Match match = Regex.Match(presenter.GetField(new string[]
			{
				YBA.lby(2436)
			}), YBA.lby(10342));
			if (match.Success)
			{
				newFirstName = match.Groups[YBA.lby(10502)].Value;
				return true;
			}
			return base.TryParseFourPart(presenter, ref newFirstName);
		}

		public override bool TryParseFivePart(IdentityCardPresenter presenter, ref string newMiddleName)
		{
			Match match = Regex.Match(presenter.GetField(new string[]
			{
				YBA.lby(2436)
			}), YBA.lby(10342));
			if (match.Success)
			{
				newMiddleName = match.Groups[YBA.lby(10510)].Value;
				return true;
			}
			return base.TryParseFivePart(presenter, ref newMiddleName);
		}

		public override bool TryParseSixPart(IdentityCardPresenter presenter, ref string newValue)
		{
			Match match = Regex.Match(presenter.GetField(new string[]
			{
				YBA.lby(2436)
			}), YBA.lby(10342));
			if (match.Success)
			{
				newValue = match.Groups[YBA.lby(7714)].Value;
				return true;
			}
			return base.TryParseSixPart(presenter, ref newValue);
		}

		public override bool TryParseSevenPart(IdentityCardPresenter presenter, ref string newValue)
		{
			Match match = Regex.Match(presenter.GetField(new string[]
			{
				YBA.lby(2436)
			}), YBA.lby(10342));
			if (match.Success)
			{
				newValue = match.Groups[YBA.lby(10518)].Value;
				return true;
			}
			return base.TryParseSevenPart(presenter, ref newValue);
		}

		/// <summary>
		/// Five comma-separated fields with no commas inside them. fn and ln must be non-empty,
		/// while mn, poutix and suffix may be empty. For example, "JOHN,,,DOE," matches with fn
		/// JOHN and ln DOE.
		/// </summary>
		private const string NamePattern = "^(?<fn>[^,]+),(?<mn>[^,]*),(?<poutix>[^,]*),(?<ln>[^,]+),(?<suffix>[^,]*)$";
	}
}
