/*
 * Subclass of e6N tagged V6T("AR") with no overrides; its static constructor validates the licence
 * before first use.
 */
using System.ComponentModel;
using W6R;
using M6L;
using TALNOZO;
using EBU;

namespace tW4
{
	[V6T("AR")]
	[LicenseProvider(typeof(TALNOZO.jBN))]
	internal class fWH : e6N
	{
		static fWH()
		{
			LicenseManager.Validate(typeof(fWH));
		}

		public fWH()
		{
			TBZ.SLV0fFIsptsZtjvFft17();
		}
	}
}
