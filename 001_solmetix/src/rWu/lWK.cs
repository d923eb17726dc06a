/*
 * e6N subclass for V6T("FL") whose g9D fetches and cleans a postal code value and accepts it only
 * at 13 or more characters.
 */
using System.ComponentModel;
using AG;
using oBd;
using W6R;
using M6L;
using TALNOZO;
using EBU;

namespace rWu
{
	[LicenseProvider(typeof(TALNOZO.jBN))]
	[V6T("FL")]
	internal class lWK : e6N
	{
		public override bool g9D(IdentityCardPresenter presenter, ref string newPostalCode)
		{
			newPostalCode = eMm(presenter.GetField(new string[]
			{
				YBA.lby(2448),
				YBA.lby(8698)
			}));
			if (newPostalCode.Length < 13)
			{
				return false;
			}
			// For example, a 13-character value keeps its last 11 characters after zMP's result
			// for the first two.
			newPostalCode = zMP(newPostalCode.Substring(0, 2)) + newPostalCode.Substring(2, newPostalCode.Length - 2);
			return true;
		}

		public lWK()
		{
			TBZ.SLV0fFIsptsZtjvFft17();
		}

		static lWK()
		{
			LicenseManager.Validate(typeof(lWK));
		}
	}
}
