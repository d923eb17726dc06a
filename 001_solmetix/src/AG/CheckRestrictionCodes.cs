/*
 * Checks a driver's licence restriction code against the dictionary for the issuing jurisdiction
 * through CheckerCodes.Check with TypeOfResource.RestrictionCode. It reports warning-level results
 * of weight 5 tagged "RestrictionCode". Only versions V1 or V2 with document type exactly DL and a
 * non-null restriction code and issuer are checked. NONE and N/A are taken as no restriction and
 * are not looked up. CorrectCodes gives a valid result and WrongCodes an invalid one.
 * WrongIssueBy, skipped input and swallowed exceptions all give the same unvalidated result.
 */
using System;

namespace AG
{
	/// <summary>
	/// Provides validation of the information segment.
	/// Information Segment: Codes associated with restrictions levied on the DL/ID Card holder. If no element of this type is present, assume no restriction.
	/// </summary>
	[System.ComponentModel.LicenseProvider(typeof(TALNOZO.jBN))]
	public class CheckRestrictionCodes : LicenseAnalysis.ILicenseAnalyzer
	{
		#region --- constants ---
		private readonly bool _isWarning = true;
		private readonly int _weight = 5;
		#endregion

		static CheckRestrictionCodes()
		{
			System.ComponentModel.LicenseManager.Validate(typeof(CheckRestrictionCodes));
		}

		#region --- methods --- 
		/// <summary>
		/// Placeholder overload: inspects nothing and returns the unvalidated result for this
		/// field.
		/// </summary>
		public AG.IDFormatValidity.LicenseAnalyzerResult Run(ISupportedFields item, string version, ValidationType validationType)
		{
			IDFormatValidity.LicenseAnalyzerResult sRes;

			sRes = new IDFormatValidity.LicenseAnalyzerResult();
			sRes.Validated = false;
			sRes.IsValid = null;
			sRes.Issues = null;
			sRes.ErrorsCode = string.Empty;
			sRes.TypeVerification = validationType;
			sRes.Field = "RestrictionCode";
			sRes.IsWarning = _isWarning;
			sRes.Weight = _weight;

			return sRes;
		}

		public AG.IDFormatValidity.LicenseAnalyzerResult Run(IdentityCardPresenter item, string version, ValidationType validationType)
		{
			IDFormatValidity.LicenseAnalyzerResult sRes;
			string val;

			if ((version.ToUpper() == "V1") || (version.ToUpper() == "V2"))
			{
				// A null DocumentType is screened here, outside the try; a null restriction code
				// or issuer is screened inside it.
				if (item.DocumentType.Value != null)
				{
					try
					{
						// DLDuplicate is not accepted here, unlike in the IIN and postal code
						// checks, so duplicate licences always get the unvalidated result.
						if ((item.DocumentType.Value == "DL") && (item.RestrictionCode.Value != null) && (item.IssuedBy.Value != null))
						{
							// Both code and issuer are upper-cased before use, so case does not
							// matter to callers; e.g. "none" becomes NONE and is skipped.
							val = item.RestrictionCode.Value.ToUpper();

							if (!((val.Equals("NONE")) || (val.Equals("N/A"))))
							{
                                var checkerCodes = new CheckerCodes();
								// A return value not listed below leaves the switch, and the
								// method ends with the unvalidated result at the bottom.
								switch (checkerCodes.Check(val, item.IssuedBy.Value.ToUpper(), TypeOfResource.RestrictionCode))
								{
									case ResultOfCheckCodes.CorrectCodes:
                                        sRes = new IDFormatValidity.LicenseAnalyzerResult();
										sRes.Validated = true;
										sRes.IsValid = true;
										sRes.Issues = null;
										sRes.ErrorsCode = string.Empty;
                                        sRes.TypeVerification = validationType;
                                        sRes.Field = "RestrictionCode";
                                        sRes.IsWarning = _isWarning;
                                        sRes.Weight = _weight;

										return sRes;
									// An issuer the dictionary rejects is reported like an
									// unchecked field, not as an error.
									case ResultOfCheckCodes.WrongIssueBy:
                                        sRes = new IDFormatValidity.LicenseAnalyzerResult();
										sRes.Validated = false;
										sRes.IsValid = null;
										sRes.Issues = null;
										sRes.ErrorsCode = string.Empty;
                                        sRes.TypeVerification = validationType;
                                        sRes.Field = "RestrictionCode";
                                        sRes.IsWarning = _isWarning;
                                        sRes.Weight = _weight;

										return sRes;
									// Only this branch marks the card's restriction code invalid,
									// with ErrorsCode RestrictionCodeIsWrong.
									case ResultOfCheckCodes.WrongCodes:
                                        sRes = new IDFormatValidity.LicenseAnalyzerResult();
										sRes.Validated = true;
										sRes.IsValid = false;
										sRes.Issues = new string[] { "Restriction code not found in dictionary" };
										sRes.ErrorsCode = "RestrictionCodeIsWrong";
                                        sRes.TypeVerification = validationType;
                                        sRes.Field = "RestrictionCode";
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

			// Shared exit for skipped inputs, unmatched Check outcomes and exceptions caught
			// above.
			sRes = new IDFormatValidity.LicenseAnalyzerResult();
			sRes.Validated = false;
			sRes.IsValid = null;
			sRes.Issues = null;
			sRes.ErrorsCode = string.Empty;
			sRes.TypeVerification = validationType;
			sRes.Field = "RestrictionCode";
			sRes.IsWarning = _isWarning;
			sRes.Weight = _weight;

			return sRes;
		}
		#endregion
	}
}
