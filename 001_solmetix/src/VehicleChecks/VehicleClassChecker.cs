/*
 * Checks a driver's licence vehicle class code against the issuing jurisdiction's dictionary
 * through CheckerCodes.Check with TypeOfResource.VehicleClassCode. It produces warning-level
 * results of weight 5 tagged "VehicleClassCode". RunVehicleClassCheck follows the same flow as the
 * restriction code check. It examines only versions V1 or V2, document type exactly DL, and a
 * non-null class code and issuer, and it skips NONE and N/A. CorrectCodes gives a valid result and
 * WrongCodes an invalid one with ErrorsCode VehicleClassCodeIsWrong. WrongIssueBy and every
 * skipped or failing path give the unvalidated result.
 */
using System;

using AG;
using AG.IDFormatValidity;

namespace VehicleChecks
{
	/// <summary>
	/// Provides validation of the information segment.
	/// Information Segment: The jurisdictionally-specific vehicle class code, no more than 4 alphanumeric characters, that is displayed on the DL/ID Card. Examples are “INTER SCH BUS” or “FARM VEHICLE”, etc.
	/// </summary>
	[System.ComponentModel.LicenseProvider(typeof(TALNOZO.jBN))]
	internal class VehicleClassChecker : LicenseAnalysis.ILicenseAnalyzer
	{
		#region --- constants ---
		private readonly bool _isWarning = true;
		private readonly int _weight = 5;
		#endregion

		static VehicleClassChecker()
		{
			System.ComponentModel.LicenseManager.Validate(typeof(VehicleClassChecker));
		}

		#region --- methods  ---
		/// <summary>
		/// Placeholder overload: inspects nothing and returns the unvalidated result for this
		/// field.
		/// </summary>
		public AG.IDFormatValidity.LicenseAnalyzerResult Run(ISupportedFields item, string version, ValidationType validationType)
		{
			LicenseAnalyzerResult sRes;

			sRes = new LicenseAnalyzerResult();
			sRes.Validated = false;
			sRes.IsValid = null;
			sRes.Issues = null;
			sRes.ErrorsCode = string.Empty;
			sRes.TypeVerification = validationType;
			sRes.Field = "VehicleClassCode";
			sRes.IsWarning = _isWarning;
			sRes.Weight = _weight;

			return sRes;
		}

		public AG.IDFormatValidity.LicenseAnalyzerResult RunVehicleClassCheck(IdentityCardPresenter item, string version, ValidationType validationType)
		{
			LicenseAnalyzerResult sRes;
			string val;

			if ((version.ToUpper() == "V1") || (version.ToUpper() == "V2"))
			{
				// A null DocumentType is screened here, outside the try; a null class code or
				// issuer is screened inside it.
				if (item.DocumentType.Value != null)
				{
					try
					{
						if ((item.DocumentType.Value == "DL") && (item.VehicleClassCode.Value != null) && (item.IssuedBy.Value != null))
						{
							// Upper-casing makes both the NONE/N/A test and the dictionary lookup
							// ignore case; e.g. "none" is skipped and "b" is looked up as "B".
							val = item.VehicleClassCode.Value.ToUpper();

							if (!((val.Equals("NONE")) || (val.Equals("N/A"))))
							{
                                var checkerCodes = new CheckerCodes();
                                // A return value not listed below leaves the switch and reaches
                                // the unvalidated result at the end.
                                switch (checkerCodes.Check(val, item.IssuedBy.Value.ToUpper(), TypeOfResource.VehicleClassCode))
								{
									case ResultOfCheckCodes.CorrectCodes:
										sRes = new LicenseAnalyzerResult();
										sRes.Validated = true;
										sRes.IsValid = true;
										sRes.Issues = null;
										sRes.ErrorsCode = string.Empty;
										sRes.TypeVerification = validationType;
										sRes.Field = "VehicleClassCode";
										sRes.IsWarning = _isWarning;
										sRes.Weight = _weight;

										return sRes;
									// An issuer the dictionary rejects is reported exactly like an
									// unchecked field, not as an error.
									case ResultOfCheckCodes.WrongIssueBy:
										sRes = new LicenseAnalyzerResult();
										sRes.Validated = false;
										sRes.IsValid = null;
										sRes.Issues = null;
										sRes.ErrorsCode = string.Empty;
										sRes.TypeVerification = validationType;
										sRes.Field = "VehicleClassCode";
										sRes.IsWarning = _isWarning;
										sRes.Weight = _weight;

										return sRes;
									case ResultOfCheckCodes.WrongCodes:
										sRes = new LicenseAnalyzerResult();
										sRes.Validated = true;
										sRes.IsValid = false;
										sRes.Issues = new string[] { "Vehicle class code not found in dictionary" };
										sRes.ErrorsCode = "VehicleClassCodeIsWrong";
										sRes.TypeVerification = validationType;
										sRes.Field = "VehicleClassCode";
										sRes.IsWarning = _isWarning;
										sRes.Weight = _weight;

										return sRes;
								}
							}
						}
					}
					catch (Exception)
					{ }
				}
			}

			// Shared exit for unchecked input, unmatched Check outcomes and exceptions swallowed
			// by the catch above.
			sRes = new LicenseAnalyzerResult();
			sRes.Validated = false;
			sRes.IsValid = null;
			sRes.Issues = null;
			sRes.ErrorsCode = string.Empty;
			sRes.TypeVerification = validationType;
			sRes.Field = "VehicleClassCode";
			sRes.IsWarning = _isWarning;
			sRes.Weight = _weight;

			return sRes;
		}
		#endregion
	}
}
