/*
 * e6N subclass for V6T("AZ") whose g9D fetches and cleans a postal code value, accepts only length
 * 10, and runs its first two characters through zMP.
 */
using System.ComponentModel;
using AG;
using oBd;
using W6R;
using M6L;
using TALNOZO;
using EBU;

namespace eWR
{
	[V6T("AZ")]
	[LicenseProvider(typeof(TALNOZO.jBN))]
	internal class dWN : e6N
	{
		public override bool g9D(IdentityCardPresenter presenter, ref string newPostalCode)
		{
			// When YBA.Ubc(268) is true, the incoming value is rewritten with no fetch or length
			// check.
			if (!YBA.Ubc(268))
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
				// Together the two checks pass only length 10; for example, 9 and 11 characters
				// both return false.
				if (newPostalCode.Length != 10)
				{
					return false;
				}
			}
			newPostalCode = zMP(newPostalCode.Substring(0, 2)) + newPostalCode.Substring(2, newPostalCode.Length - 2);
			return true;
		}

		public dWN()
		{
			TBZ.SLV0fFIsptsZtjvFft17();
		}

		static dWN()
		{
			LicenseManager.Validate(typeof(dWN));
		}
	}
}
