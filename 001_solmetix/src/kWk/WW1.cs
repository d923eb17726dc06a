/*
 * Holds one record's identifiers, postal range and code lists, and fills the lists from text that
 * lpT returns for minPostalCode. Each Load method splits that text into lines on two separators
 * and drops empty entries; LoadCities further splits each line on tabs. PostalCodeLength is
 * computed lazily from lpT.mck() whenever it reads 0. CheckPostalCode tests the number before a
 * hyphen against RangeFrom and RangeTo. minPostalCode is the only field the constructor leaves
 * null, and the Load methods pass it to lpT as is.
 */
using System;
using System.ComponentModel;
using cpL;
using kWI;
using System.Linq;
using oBd;
using AG;
using System.Collections.Generic;
using TALNOZO;
using EBU;

namespace kWk
{
	[LicenseProviderAttribute(typeof(TALNOZO.jBN))]
	internal class WW1
	{
		
		static WW1()
		{
			// LicenseManager.Validate throws when no valid licence is granted. Because this runs
			// in the static constructor, the type then fails to initialize.
			LicenseManager.Validate(typeof(WW1));
		}


		#region Properties

		public string IIN
		{
			get
			{
				return this.iin;
			}
			set
			{
				this.iin = value;
			}
		}

		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		public string MinPostalCode
		{
			get
			{
				return this.minPostalCode;
			}
			set
			{
				this.minPostalCode = value;
			}
		}

		public string RangeFrom
		{
			get
			{
				return this.rangeFrom;
			}
			set
			{
				this.rangeFrom = value;
			}
		}

		public string RangeTo
		{
			get
			{
				return this.rangeTo;
			}
			set
			{
				this.rangeTo = value;
			}
		}

		public string Country
		{
			get
			{
				return this.country;
			}
			set
			{
				this.country = value;
			}
		}

		public List<vWi> Cities
		{
			get
			{
				return this.cities;
			}
			set
			{
				this.cities = value;
			}
		}

		public List<string> ClassificationCodes
		{
			get
			{
				return this.classificationCodes;
			}
			set
			{
				this.classificationCodes = value;
			}
		}

		public List<string> RestrictionCodes
		{
			get
			{
				return this.restrictionCodes;
			}
			set
			{
				this.restrictionCodes = value;
			}
		}

		public List<string> EndorsementsCodes
		{
			get
			{
				return this.endorsementsCodes;
			}
			set
			{
				this.endorsementsCodes = value;
			}
		}

		public List<string> OtherCodes
		{
			get
			{
				return this.otherCodes;
			}
			set
			{
				this.otherCodes = value;
			}
		}

		/// <summary>
		/// 0 means not yet computed, so the lookup runs on every read while the result stays 0, for
		/// example after the Ubc(252) early return. A value given to the setter replaces it.
		/// </summary>
		public int PostalCodeLength
		{
			get
			{
				if (this.postalCodeLength == 0)
				{
					this.CalculatePostalCodeLength();
				}
				return this.postalCodeLength;
			}
			set
			{
				this.postalCodeLength = value;
			}
		}

		#endregion

		private void CalculatePostalCodeLength()
		{
			if (YBA.Ubc(252))
			{
				return;
			}
			// The result stays 6 when the code is empty, no line exists, no line matches, or the
			// remainder is not an integer.
			this.postalCodeLength = 6;
			if (string.IsNullOrEmpty(this.minPostalCode))
			{
				return;
			}
			List<string> list = lpT.mck().Split(new string[]
			{
				YBA.lby(3588),
				YBA.lby(3596)
			}, StringSplitOptions.RemoveEmptyEntries).ToList<string>();
			if (list.Count <= 0)
			{
				return;
			}
			// Lines are matched on the upper-cased code. Failing that, a line with a fixed prefix
			// is used after a marker is stripped from it, and if there is none it becomes "",
			// which then fails to parse.
			string line = list.Find(new Predicate<string>(this.StartsWithCode));
			if (string.IsNullOrEmpty(line))
			{
				line = (list.Find((string l) => l.StartsWith(YBA.lby(46086))) ?? "").Replace(YBA.lby(10260), "");
			}
			int length;
			// Removing the code and its suffix leaves the length text; for example, a line of code
			// plus suffix plus "9" parses to 9.
			if (int.TryParse(line.Replace(this.minPostalCode + YBA.lby(2364), ""), out length))
			{
				this.postalCodeLength = length;
			}
		}

		internal ResultOfCheckPostalCode CheckPostalCode(string code)
		{
			if (!YBA.Ubc(256))
			{
				// Unless YBA.Ubc(256) is true, a range unset on both ends accepts any code.
				if (string.IsNullOrEmpty(this.RangeFrom) && string.IsNullOrEmpty(this.RangeTo))
				{
					return ResultOfCheckPostalCode.Success;
				}
				// This only applies to a code without a hyphen, a set range whose two ends are
				// equal, and a length of 6 or more.
				if (!code.Contains('-') && !string.IsNullOrEmpty(this.RangeFrom) && !string.IsNullOrEmpty(this.RangeTo) && this.RangeFrom == this.RangeTo && code.Length >= 6)
				{
					// The character at index 5 is replaced by a fixed string: "123456789" becomes
					// "12345", then that string, then "789".
					code = code.Substring(0, 5) + YBA.lby(6996) + code.Substring(6);
				}
			}
			string[] array = code.Split(new char[]
			{
				'-'
			});
			// Exactly one hyphen is required. The part before it must parse as an int, and the
			// part after it is not checked.
			if (array.Length != 2)
			{
				return ResultOfCheckPostalCode.WrongPostalCodeFormat;
			}
			int value;
			if (!int.TryParse(array[0], out value))
			{
				return ResultOfCheckPostalCode.WrongPostalCodeFormat;
			}
			int from;
			int to;
			// An empty or non-numeric bound reports the range as unset rather than the code as
			// wrong.
			if (!int.TryParse(this.RangeFrom, out from) || !int.TryParse(this.RangeTo, out to))
			{
				return ResultOfCheckPostalCode.RangeOfPostalCodesNotSetForThisState;
			}
			// Bounds are inclusive. With a range of 10000 to 19999, "19999-1234" succeeds and
			// "20000-1234" is a wrong postal code.
			if (value < from || value > to)
			{
				return ResultOfCheckPostalCode.WrongPostalCode;
			}
			return ResultOfCheckPostalCode.Success;
		}

		public void LoadCities()
		{
			if (YBA.Ubc(260))
			{
				return;
			}
			string[] lines = lpT.EIO(this.minPostalCode).Split(new string[]
			{
				YBA.lby(3588),
				YBA.lby(3596)
			}, StringSplitOptions.RemoveEmptyEntries);
			if (lines == null)
			{
				return;
			}
			// Entries are appended without clearing Cities, so a second call adds the same cities
			// again.
			foreach (string element in lines)
			{
				string[] array = element.Split(new char[]
				{
					'\t'
				});
				// Lines with fewer than two tab fields are skipped and extra fields are ignored. A
				// non-integer first field makes int.Parse throw, and the empty catch drops only
				// that line.
				if (array.Length >= 2)
				{
					try
					{
						List<vWi> cities = this.Cities;
						vWi item = new vWi();
						item.j47(int.Parse(array[0]));
						item.u4Q(array[1]);
						cities.Add(item);
					}
					catch
					{
					}
				}
			}
		}

		/// <summary>
		/// Unlike LoadCities, this method and the three below replace their list outright and keep
		/// each line as a raw string.
		/// </summary>
		public void LoadEndorsementCodes()
		{
			this.EndorsementsCodes = lpT.qIH(this.minPostalCode).Split(new string[]
			{
				YBA.lby(3588),
				YBA.lby(3596)
			}, StringSplitOptions.RemoveEmptyEntries).ToList<string>();
		}

		public void LoadRestrictionCodes()
		{
			this.RestrictionCodes = (from l in lpT.XIL(this.minPostalCode).Split(new string[]
			{
				YBA.lby(3588),
				YBA.lby(3596)
			}, StringSplitOptions.RemoveEmptyEntries)
			select l).ToList<string>();
		}

		public void LoadClassificationCodes()
		{
			this.ClassificationCodes = (from l in lpT.yIS(this.minPostalCode).Split(new string[]
			{
				YBA.lby(3588),
				YBA.lby(3596)
			}, StringSplitOptions.RemoveEmptyEntries)
			select l).ToList<string>();
		}

		public void LoadOtherCodes()
		{
			this.OtherCodes = lpT.hIe(this.minPostalCode).Split(new string[]
			{
				YBA.lby(3588),
				YBA.lby(3596)
			}, StringSplitOptions.RemoveEmptyEntries).ToList<string>();
		}

		/// <summary>
		/// All string fields except minPostalCode start as "", and every list starts empty, so
		/// getters return no null until a setter assigns one.
		/// </summary>
		public WW1()
		{
			TBZ.SLV0fFIsptsZtjvFft17();
			this.iin = "";
			this.name = "";
			this.rangeFrom = "";
			this.rangeTo = "";
			this.country = "";
			this.cities = new List<vWi>();
			this.classificationCodes = new List<string>();
			this.restrictionCodes = new List<string>();
			this.endorsementsCodes = new List<string>();
			this.otherCodes = new List<string>();
		}

		/// <summary>
		/// The comparison is case-sensitive against the upper-cased code, so only upper-case line
		/// prefixes match.
		/// </summary>
		private bool StartsWithCode(string l)
		{
			return l.StartsWith(this.minPostalCode.ToUpper());
		}

		private string iin;

		private string name;

		private string minPostalCode;

		private string rangeFrom;

		private string rangeTo;

		private string country;

		private List<vWi> cities;

		private List<string> classificationCodes;

		private List<string> restrictionCodes;

		private List<string> endorsementsCodes;

		private List<string> otherCodes;

		private int postalCodeLength;
	}
}
