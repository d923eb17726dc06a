/*
 * Subclass of HW8 tagged V6T("BC") that keeps HW8's address cleanup unchanged; its static
 * constructor validates the licence.
 */
using System.ComponentModel;
using sWS;
using M6L;
using TALNOZO;
using EBU;

namespace rW3
{
	[V6T("BC")]
	[LicenseProvider(typeof(TALNOZO.jBN))]
	internal class rWa : HW8
	{
		static rWa()
		{
			LicenseManager.Validate(typeof(rWa));
		}

		public rWa()
		{
			TBZ.SLV0fFIsptsZtjvFft17();
		}
	}
}
