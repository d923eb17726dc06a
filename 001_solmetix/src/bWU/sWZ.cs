/*
 * Subclass of e6N tagged V6T("AS") with no overrides; its static constructor validates the licence
 * before first use.
 */
using System.ComponentModel;
using W6R;
using M6L;
using TALNOZO;
using EBU;

namespace bWU
{
	[V6T("AS")]
	[LicenseProvider(typeof(TALNOZO.jBN))]
	internal class sWZ : e6N
	{
		static sWZ()
		{
			LicenseManager.Validate(typeof(sWZ));
		}

		public sWZ()
		{
			TBZ.SLV0fFIsptsZtjvFft17();
		}
	}
}
