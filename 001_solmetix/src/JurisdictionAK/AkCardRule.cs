/*
 * CleanupCardRule subclass for rule code "AK" that replaces an address with another presenter
 * field when one condition holds.
 */
using System;
using System.ComponentModel;
using AG;
using oBd;
using App.Rules.Cleanup;
using App.Attributes;
using TALNOZO;
using EBU;

namespace JurisdictionAK
{
	[LicenseProvider(typeof(TALNOZO.jBN))]
	[RuleCode("AK")]
	internal class AkCardRule : CleanupCardRule
	{
		static AkCardRule()
		{
			LicenseManager.Validate(typeof(AkCardRule));
		}

		public AkCardRule()
		{
			TBZ.SLV0fFIsptsZtjvFft17();
		}

		public override bool TryMatchKeyword(IdentityCardPresenter presenter, ref string newAddress)
		{
			string text = presenter.GetField(new string[]
			{
				YBA.lby(10534)
			});
			// Both tests must pass: the fetched field has text and the address starts with the
			// given prefix. Otherwise the address is untouched and false returns.
			if (!string.IsNullOrEmpty(text) && newAddress.StartsWith(YBA.lby(8134)))
			{
				newAddress = text;
				return true;
			}
			return false;
		}
	}
}
