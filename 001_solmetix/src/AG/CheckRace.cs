/*
 * Checks the applicant's race value against the list in Messages.MessageStrings.Race and reports
 * the result as a warning of weight 1. Only versions V1 and V2 with a non-null race are examined.
 * A value that is not in the list still gives IsValid true, but carries an issue text and
 * ErrorsCode RaceIsWrong, so race never makes a card invalid. Any exception is swallowed and
 * produces the unvalidated result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AG
{
	/// <summary>
	/// Provides validation of the information segment.
	/// Information Segment: Applicant's race as defined by AAMVA. If an element contains a value that is not defined in this document, that field should be treated as if it was not present on the DL/ID Card.
	/// </summary>
	[System.ComponentModel.LicenseProvider(typeof(TALNOZO.jBN))]
	public class CheckRace : LicenseAnalysis.ILicenseAnalyzer
	{
		#region --- constants ---
		private readonly bool _isWarning = true;
		private readonly int _weight = 1;
		#endregion

		static CheckRace()
		{
			System.ComponentModel.LicenseManager.Validate(typeof(CheckRace));
		}

		#region --- methods  ---
		public AG.IDFormatValidity.LicenseAnalyzerResult Run(ISupportedFields item, string version, ValidationType validationType)
		{
			IDFormatValidity.LicenseAnalyzerResult sRes;
			List<string> races;
			int tmpIdx;

			try
			{
				if ((version.ToUpper() == "V1") || (version.ToUpper() == "V2"))
				{
					if (item.Race.Value != null)
					{
						// The resource string is split on ", " and ";" into entries. A match is
						// any entry that contains the value, ignoring case. So a value such as "W"
						// matches the first entry containing a W, and an empty value matches the
						// first entry.
						races = Messages.MessageStrings.Race.Split(new string[] { ", ", ";" }, StringSplitOptions.RemoveEmptyEntries).
							ToList();
						tmpIdx = races.FindIndex(text => text.ToUpper().Contains(item.Race.Value.ToUpper()));

						if (tmpIdx >= 0)
						{
							races.Clear();

							sRes = new IDFormatValidity.LicenseAnalyzerResult();
							sRes.Validated = true;
							sRes.IsValid = true;
							sRes.Issues = null;
							sRes.ErrorsCode = string.Empty;
							sRes.TypeVerification = validationType;
							sRes.IsWarning = _isWarning;
							sRes.Weight = _weight;

							return sRes;
						}
						else
						{
							races.Clear();

							sRes = new IDFormatValidity.LicenseAnalyzerResult();
							sRes.Validated = true;
							sRes.IsValid = true;
							sRes.Issues = new string[] { "Race - value isn't correct, but this does not prevent validation" };
							sRes.ErrorsCode = "RaceIsWrong";
							sRes.TypeVerification = validationType;
							sRes.IsWarning = _isWarning;
							sRes.Weight = _weight;

							return sRes;
						}
					}
				}
			}
			catch (Exception)
			{ }

			// Reached for other versions, a null race or a thrown exception: Validated false and
			// IsValid null.
			sRes = new IDFormatValidity.LicenseAnalyzerResult();
			sRes.Validated = false;
			sRes.IsValid = null;
			sRes.Issues = null;
			sRes.ErrorsCode = string.Empty;
			sRes.TypeVerification = validationType;
			sRes.IsWarning = _isWarning;
			sRes.Weight = _weight;

			return sRes;
		}
		#endregion
	}
}
