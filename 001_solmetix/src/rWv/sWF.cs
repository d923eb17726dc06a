/*
 * Subclass of e6N tagged V6T("CT") with no overrides; its static constructor validates the licence
 * before first use.
 */
using System.ComponentModel;
using W6R;
using M6L;
using TALNOZO;
using EBU;

namespace rWv
{
	[LicenseProvider(typeof(TALNOZO.jBN))]
	[V6T("CT")]
	internal class sWF : e6N
	{
		static sWF()
		{
			LicenseManager.Validate(typeof(sWF));
		}

		public sWF()
		{
			TBZ.SLV0fFIsptsZtjvFft17();
		}
	}
}
