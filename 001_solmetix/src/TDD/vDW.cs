/*
 * e6N subclass for V6T("KY") whose g9D fetches and cleans a postal code value and accepts it only
 * at 9 or more characters.
 */
using System.ComponentModel;
using AG;
using oBd;
using W6R;
using M6L;
using TALNOZO;
using EBU;

namespace TDD
{
	[V6T("KY")]
	[LicenseProvider(typeof(TALNOZO.jBN))]
	internal class vDW : e6N
	{
		public override bool g9D(IdentityCardPresenter presenter, ref string newPostalCode)
		{
			newPostalCode = eMm(presenter.GetField(new string[]
			{
				YBA.lby(2448),
				YBA.lby(8698)
			}));
			// An accepted value gets its first two characters replaced by zMP's result, and the
			// rest from index 2 is kept.
			if (newPostalCode.Length < 9)
			{
				return false;
			}
			newPostalCode = zMP(newPostalCode.Substring(0, 2)) + newPostalCode.Substring(2, newPostalCode.Length - 2);
			return true;
		}

		public vDW()
		{
			TBZ.SLV0fFIsptsZtjvFft17();
		}

		static vDW()
		{
			LicenseManager.Validate(typeof(vDW));
		}
	}
}
