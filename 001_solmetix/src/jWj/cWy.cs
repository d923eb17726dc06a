/*
 * e6N subclass for V6T("HI") whose g9D fetches and cleans a postal code value, accepts only length
 * 10, and runs its first two characters through zMP.
 */
using System.ComponentModel;
using AG;
using oBd;
using W6R;
using M6L;
using TALNOZO;
using EBU;

namespace jWj
{
	[LicenseProvider(typeof(TALNOZO.jBN))]
	[V6T("HI")]
	internal class cWy : e6N
	{
		public override bool g9D(IdentityCardPresenter presenter, ref string newPostalCode)
		{
			// When YBA.Ubc(288) is true, the incoming value is rewritten with no fetch or length
			// check.
			if (!YBA.Ubc(288))
			{
				newPostalCode = eMm(presenter.GetField(new string[]
				{
					YBA.lby(2448),
					YBA.lby(8698)
				}));
				if (newPostalCode.Length < 9)
				{
					return false;
				}
				if (newPostalCode.Length != 10)
				{
					return false;
				}
			}
			// For a 10-character value, zMP's result for the first two characters is followed by
			// the remaining 8 unchanged.
			newPostalCode = zMP(newPostalCode.Substring(0, 2)) + newPostalCode.Substring(2, newPostalCode.Length - 2);
			return true;
		}

		public cWy()
		{
			TBZ.SLV0fFIsptsZtjvFft17();
		}

		static cWy()
		{
			LicenseManager.Validate(typeof(cWy));
		}
	}
}
