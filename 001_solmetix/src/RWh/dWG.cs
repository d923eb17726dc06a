/*
 * Subclass of e6N tagged V6T("ID") with no overrides; its static constructor validates the licence
 * before first use.
 */
using System.ComponentModel;
using W6R;
using M6L;
using TALNOZO;
using EBU;

namespace RWh
{
	[V6T("ID")]
	[LicenseProvider(typeof(TALNOZO.jBN))]
	internal class dWG : e6N
	{
		static dWG()
		{
			LicenseManager.Validate(typeof(dWG));
		}

		public dWG()
		{
			TBZ.SLV0fFIsptsZtjvFft17();
		}
	}
}
