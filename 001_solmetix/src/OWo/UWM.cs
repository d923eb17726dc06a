/*
 * e6N subclass for V6T("CO") that overrides the postal code step and three name steps. Each name
 * step defers to the base unless the parser is AamvaPdf417. For that parser a non-empty dedicated
 * field wins. Otherwise the cleaned full name is split on comma, $, @ and space into at most three
 * parts, and one part is picked. A true YBA.Ubc check skips the fetching.
 */
using System;
using System.ComponentModel;
using AG;
using oBd;
using W6R;
using M6L;
using TALNOZO;
using EBU;

namespace OWo
{
	[V6T("CO")]
	[LicenseProvider(typeof(TALNOZO.jBN))]
	internal class UWM : e6N
	{
		public override bool g9D(IdentityCardPresenter presenter, ref string newPostalCode)
		{
			// When YBA.Ubc(272) is true, the incoming value is rewritten as passed in, with no
			// fetch or length check.
			if (!YBA.Ubc(272))
			{
				newPostalCode = eMm(presenter.GetField(new string[]
				{
					YBA.lby(2448),
					YBA.lby(8698)
				}));
				// Only lengths 2 to 8 pass. For example, 9 characters returns false with the
				// cleaned text left in newPostalCode.
				if (newPostalCode.Length < 2)
				{
					return false;
				}
				if (newPostalCode.Length >= 9)
				{
					return false;
				}
			}
			newPostalCode = zMP(newPostalCode.Substring(0, 2)) + newPostalCode.Substring(2, newPostalCode.Length - 2);
			return true;
		}

		public override bool n9G(IdentityCardPresenter presenter, ref string newLastName)
		{
			string lastName = null;
			string fullName = null;
			if (!YBA.Ubc(276))
			{
				if (presenter.ParserType != ParserType.AamvaPdf417)
				{
					return base.n9G(presenter, ref newLastName);
				}
				lastName = presenter.GetField(new string[]
				{
					YBA.lby(2390)
				}).Trim();
				fullName = presenter.GetField(new string[]
				{
					YBA.lby(2436)
				}).Trim();
				fullName = IdentityCardPresenter.CleanFullName(fullName);
				if (!string.IsNullOrEmpty(lastName))
				{
					newLastName = lastName;
					return true;
				}
			}
			// If the Ubc branch was skipped, both values are null and null is returned with true.
			// A blank fetched field with an empty full name returns "" the same way.
			if (!string.IsNullOrEmpty(fullName))
			{
				// With a limit of 3, "DOE,JOHN Q SMITH" splits into DOE, JOHN and "Q SMITH"; the
				// first part becomes the last name.
				lastName = fullName.Split(new char[]
				{
					',',
					'$',
					'@',
					' '
				}, 3, StringSplitOptions.RemoveEmptyEntries)[0].Trim(IdentityCardPresenter.TrimChars);
			}
			newLastName = lastName;
			return true;
		}

		public override bool O9g(IdentityCardPresenter presenter, ref string newFirstName)
		{
			string firstName = null;
			string fullName = null;
			if (!YBA.Ubc(280))
			{
				if (presenter.ParserType != ParserType.AamvaPdf417)
				{
					return base.O9g(presenter, ref newFirstName);
				}
				firstName = presenter.GetField(new string[]
				{
					YBA.lby(2370)
				}).Trim();
				fullName = presenter.GetField(new string[]
				{
					YBA.lby(2436)
				}).Trim();
				fullName = IdentityCardPresenter.CleanFullName(fullName).Trim(IdentityCardPresenter.TrimChars);
				if (!string.IsNullOrEmpty(firstName))
				{
					newFirstName = firstName;
					return true;
				}
			}
			string[] array = fullName.Split(new char[]
			{
				',',
				'$',
				'@',
				' '
			}, 3, StringSplitOptions.RemoveEmptyEntries);
			if (array.Length != 0)
			{
				// The last of up to three parts is used: "DOE,JOHN" gives JOHN, and "DOE,JOHN Q"
				// gives Q.
				firstName = array[array.Length - 1].Trim(IdentityCardPresenter.TrimChars);
			}
			newFirstName = firstName;
			return true;
		}

		public override bool L9N(IdentityCardPresenter presenter, ref string newMiddleName)
		{
			string middleName = null;
			string fullName = null;
			if (!YBA.Ubc(284))
			{
				if (presenter.ParserType != ParserType.AamvaPdf417)
				{
					return base.L9N(presenter, ref newMiddleName);
				}
				middleName = presenter.GetField(new string[]
				{
					YBA.lby(2412)
				}).Trim();
				fullName = presenter.GetField(new string[]
				{
					YBA.lby(2436)
				}).Trim();
				fullName = IdentityCardPresenter.CleanFullName(fullName).Trim(IdentityCardPresenter.TrimChars);
				if (!string.IsNullOrEmpty(middleName))
				{
					newMiddleName = middleName;
					return true;
				}
			}
			string[] array = fullName.Split(new char[]
			{
				',',
				'$',
				'@',
				' '
			}, 3, StringSplitOptions.RemoveEmptyEntries);
			// Only a three-part name yields a middle name, which is its second part, so "DOE,JOHN
			// Q" gives JOHN. With two parts the earlier value is returned, which is "" for a blank
			// field.
			if (array.Length > 2)
			{
				middleName = array[1].Trim(IdentityCardPresenter.TrimChars);
			}
			newMiddleName = middleName;
			return true;
		}

		public UWM()
		{
			TBZ.SLV0fFIsptsZtjvFft17();
		}

		static UWM()
		{
			LicenseManager.Validate(typeof(UWM));
		}
	}
}
