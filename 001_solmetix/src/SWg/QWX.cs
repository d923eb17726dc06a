/*
 * e6N subclass for V6T("IL"). Its g9D rejects postal code values under 12 characters and otherwise
 * runs the first two characters through zMP, unless a letter sits at an end.
 */
using System.ComponentModel;
using System.Linq;
using AG;
using oBd;
using W6R;
using M6L;
using TALNOZO;
using EBU;

namespace SWg
{
	[V6T("IL")]
	[LicenseProvider(typeof(TALNOZO.jBN))]
	internal class QWX : e6N
	{
		public override bool g9D(IdentityCardPresenter presenter, ref string newPostalCode)
		{
			if (!YBA.Ubc(292))
			{
				newPostalCode = eMm(presenter.GetField(new string[]
				{
					YBA.lby(2448),
					YBA.lby(8698)
				}));
				if (newPostalCode.Length < 12)
				{
					return false;
				}
				// Exactly 12 characters with a letter first or last is kept as is. A value longer
				// than 12 is rewritten whatever its ends.
				if (newPostalCode.Length == 12 && (char.IsLetter(newPostalCode.First<char>()) || char.IsLetter(newPostalCode.Last<char>())))
				{
					return true;
				}
			}
			else if (char.IsLetter(newPostalCode.Last<char>()))
			{
				return true;
			}
			newPostalCode = zMP(newPostalCode.Substring(0, 2)) + newPostalCode.Substring(2, newPostalCode.Length - 2);
			return true;
		}

		public QWX()
		{
			TBZ.SLV0fFIsptsZtjvFft17();
		}

		static QWX()
		{
			LicenseManager.Validate(typeof(QWX));
		}
	}
}
