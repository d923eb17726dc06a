/*
 * e6N subclass for V6T("IN") whose g9D fetches and cleans a postal code value, accepts only length
 * 11, and runs its first two characters through zMP.
 */
using System.ComponentModel;
using AG;
using oBd;
using W6R;
using M6L;
using TALNOZO;
using EBU;

namespace pW2
{
	[LicenseProvider(typeof(TALNOZO.jBN))]
	[V6T("IN")]
	internal class mWE : e6N
	{
		public override bool g9D(IdentityCardPresenter presenter, ref string newPostalCode)
		{
			// When YBA.Ubc(296) is true, the incoming value is rewritten with no fetch or length
			// check.
			if (!YBA.Ubc(296))
			{
				newPostalCode = eMm(presenter.GetField(new string[]
				{
					YBA.lby(2448),
					YBA.lby(8698)
				}));
				if (newPostalCode.Length < 10)
				{
					return false;
				}
				// Together the two checks pass only length 11; for example, 10 and 12 characters
				// both return false.
				if (newPostalCode.Length != 11)
				{
					return false;
				}
			}
			newPostalCode = zMP(newPostalCode.Substring(0, 2)) + newPostalCode.Substring(2, newPostalCode.Length - 2);
			return true;
		}

		public mWE()
		{
			TBZ.SLV0fFIsptsZtjvFft17();
		}

		static mWE()
		{
			LicenseManager.Validate(typeof(mWE));
		}
	}
}
