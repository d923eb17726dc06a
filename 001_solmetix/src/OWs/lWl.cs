/*
 * Subclass of e6N tagged V6T("IA") with no overrides; its static constructor validates the licence
 * before first use.
 */
using System.ComponentModel;
using W6R;
using M6L;
using TALNOZO;
using EBU;

namespace OWs
{
	[LicenseProvider(typeof(TALNOZO.jBN))]
	[V6T("IA")]
	internal class lWl : e6N
	{
		static lWl()
		{
			LicenseManager.Validate(typeof(lWl));
		}

		public lWl()
		{
			TBZ.SLV0fFIsptsZtjvFft17();
		}
	}
}
