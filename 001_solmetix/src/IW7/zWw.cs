/*
 * Subclass of e6N tagged V6T("DC") with no overrides; its static constructor validates the licence
 * before first use.
 */
using System.ComponentModel;
using W6R;
using M6L;
using TALNOZO;
using EBU;

namespace IW7
{
	[V6T("DC")]
	[LicenseProvider(typeof(TALNOZO.jBN))]
	internal class zWw : e6N
	{
		static zWw()
		{
			LicenseManager.Validate(typeof(zWw));
		}

		public zWw()
		{
			TBZ.SLV0fFIsptsZtjvFft17();
		}
	}
}
