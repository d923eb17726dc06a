/*
 * Subclass of e6N tagged V6T("GU") with no overrides; its static constructor validates the licence
 * before first use.
 */
using System.ComponentModel;
using W6R;
using M6L;
using TALNOZO;
using EBU;

namespace gWn
{
	[LicenseProvider(typeof(TALNOZO.jBN))]
	[V6T("GU")]
	internal class sWC : e6N
	{
		static sWC()
		{
			LicenseManager.Validate(typeof(sWC));
		}

		public sWC()
		{
			TBZ.SLV0fFIsptsZtjvFft17();
		}
	}
}
