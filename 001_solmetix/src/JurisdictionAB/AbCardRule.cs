/*
 * CardNameCleaner subclass tagged RuleCode("AB") with no overrides; the licence is validated once,
 * in the static constructor, before first use.
 */
using System.ComponentModel;
using CardNameCleaning;
using App.Attributes;
using TALNOZO;
using EBU;

namespace JurisdictionAB
{
	[RuleCode("AB")]
	[LicenseProvider(typeof(TALNOZO.jBN))]
	internal class AbCardRule : CardNameCleaner
	{
		static AbCardRule()
		{
			LicenseManager.Validate(typeof(AbCardRule));
		}

		public AbCardRule()
		{
			TBZ.SLV0fFIsptsZtjvFft17();
		}
	}
}
