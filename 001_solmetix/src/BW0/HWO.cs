using System.ComponentModel;
using sWS;
using M6L;
using TALNOZO;
using EBU;

namespace BW0
{
	[V6T("AB")]
	[LicenseProvider(typeof(TALNOZO.jBN))]
	internal class HWO : HW8
	{
		static HWO()
		{
			LicenseManager.Validate(typeof(HWO));
		}

		public HWO()
		{
			TBZ.SLV0fFIsptsZtjvFft17();
		}
	}
}
