/*
 * Subclass of q6i whose B9f returns true after stripping the presenter's city, jurisdiction and
 * postal code sequence from the address.
 */
using System;
using System.ComponentModel;
using AG;
using oBd;
using P6I;
using TALNOZO;
using EBU;

namespace sWS
{
	[LicenseProvider(typeof(TALNOZO.jBN))]
	internal class HW8 : q6i
	{
		static HW8()
		{
			LicenseManager.Validate(typeof(HW8));
		}

		public HW8()
		{
			TBZ.SLV0fFIsptsZtjvFft17();
		}

		public override bool B9f(IdentityCardPresenter presenter, ref string newAddress)
		{
			newAddress = this.RemoveCityStateZip(presenter, newAddress);
			return true;
		}

		protected string RemoveCityStateZip(IdentityCardPresenter presenter, string address)
		{
			// A null address throws ArgumentNullException before any presenter value is read.
			if (address == null)
			{
				throw new ArgumentNullException(YBA.lby(10570));
			}
			// The longest sequence is removed first (separator, City, separator, JurisdictionCode,
			// separator, PostalCode), then the City and JurisdictionCode pair, then City alone, so
			// a shorter tail is still caught. Null parts add nothing to a sequence. TrimChars are
			// trimmed last.
			return address.Replace(YBA.lby(3496) + ((presenter.City != null) ? presenter.City.ToString() : null) + YBA.lby(3496) + ((presenter.JurisdictionCode != null) ? presenter.JurisdictionCode.ToString() : null) + YBA.lby(3496) + ((presenter.PostalCode != null) ? presenter.PostalCode.ToString() : null), "").Replace(YBA.lby(3496) + ((presenter.City != null) ? presenter.City.ToString() : null) + YBA.lby(3496) + ((presenter.JurisdictionCode != null) ? presenter.JurisdictionCode.ToString() : null), "").Replace(YBA.lby(3496) + ((presenter.City != null) ? presenter.City.ToString() : null), "").Trim(IdentityCardPresenter.TrimChars);
		}
	}
}
