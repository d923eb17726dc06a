using System.ComponentModel;
using CardNameCleaning;
using App.Attributes;
using TALNOZO;
using EBU;

namespace BW0
{
	[RuleCode("AB")]
	[LicenseProvider(typeof(TALNOZO.jBN))]
	internal class HWO : CardNameCleaner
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
