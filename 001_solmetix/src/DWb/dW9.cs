/*
 * Subclass of e6N tagged V6T("CA"). Its g9D rebuilds a postal code value, and its Q9a passes its
 * code straight to fDZ.DMb.
 */
using System.ComponentModel;
using AG;
using oBd;
using TDU;
using W6R;
using M6L;
using TALNOZO;
using EBU;
using y6J;

namespace DWb
{
	[V6T("CA")]
	[LicenseProvider(typeof(TALNOZO.jBN))]
	internal class dW9 : e6N
	{
		static dW9()
		{
			LicenseManager.Validate(typeof(dW9));
		}

		public dW9()
		{
			TBZ.SLV0fFIsptsZtjvFft17();
		}

		public override bool g9D(IdentityCardPresenter presenter, ref string newPostalCode)
		{
			newPostalCode = eMm(presenter.GetField(new string[]
			{
				YBA.lby(2448),
				YBA.lby(8698)
			}));
			// A value below 8 characters returns false and leaves the eMm result in newPostalCode.
			// Otherwise the first two characters go through zMP and the rest is kept.
			if (newPostalCode.Length < 8)
			{
				return false;
			}
			newPostalCode = zMP(newPostalCode.Substring(0, 2)) + newPostalCode.Substring(2, newPostalCode.Length - 2);
			return true;
		}

		public override c6x Q9a(string code)
		{
			return fDZ.DMb(code);
		}
	}
}
