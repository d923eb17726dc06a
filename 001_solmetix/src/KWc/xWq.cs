using System.ComponentModel;
using W6R;
using M6L;
using TALNOZO;
using EBU;

namespace KWc
{
	[LicenseProvider(typeof(TALNOZO.jBN))]
	[V6T("DE")]
	internal class xWq : e6N
	{
		static xWq()
		{
			LicenseManager.Validate(typeof(xWq));
		}

		public xWq()
		{
			TBZ.SLV0fFIsptsZtjvFft17();
		}
	}
}
