/*
 * Subclass of e6N tagged V6T("GA") with no overrides; its static constructor validates the licence
 * before first use.
 */
using System.ComponentModel;
using W6R;
using M6L;
using TALNOZO;
using EBU;

namespace xWf
{
	[V6T("GA")]
	[LicenseProvider(typeof(TALNOZO.jBN))]
	internal class VW5 : e6N
	{
		static VW5()
		{
			LicenseManager.Validate(typeof(VW5));
		}

		public VW5()
		{
			TBZ.SLV0fFIsptsZtjvFft17();
		}
	}
}
