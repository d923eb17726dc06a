/*
 * Validates the applicant postal code on a driver's licence and turns the outcome of
 * item.CheckPostalCode() into a LicenseAnalyzerResult flagged as a warning. The
 * IdentityCardPresenter overload checks only when all of these hold: the version is V1 or V2, the
 * document type is DL or DLDuplicate, the issuer passes Lookup.ExclusionLists.IsAllowedValue for
 * "IssuedBy", and a postal code is present. Every other path falls through to one unvalidated
 * result at the end. Failures carry the enum name as the issue, its integer value as ErrorsCode,
 * and a weight chosen by kind of failure. The ISupportedFields overload checks nothing.
 */
using System;
using System.Linq;

namespace AG
{
	/// <summary>
	/// Provides validation of the information segment.
	/// Information Segment: Applicant's postal code. 
	/// </summary>
	[System.ComponentModel.LicenseProvider(typeof(TALNOZO.jBN))]
	public class CheckPostalCode : LicenseAnalysis.ILicenseAnalyzer
	{
		#region --- constants ---
		/// <summary>
		/// Shared by every result; this class has no fixed weight field, and weight is chosen per
		/// call.
		/// </summary>
		private readonly bool _isWarning = true;
		#endregion

		static CheckPostalCode()
		{
			System.ComponentModel.LicenseManager.Validate(typeof(CheckPostalCode));
		}

		#region --- methods  ---
		/// <summary>
		/// Placeholder: ignores its arguments and returns Validated false and IsValid null, without
		/// setting Weight or Field.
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
			sRes.IsWarning = _isWarning;

			return sRes;
		}

		public AG.IDFormatValidity.LicenseAnalyzerResult Run(IdentityCardPresenter item, string version, ValidationType validationType)
		{
			IDFormatValidity.LicenseAnalyzerResult sRes;
			ResultOfCheckPostalCode resCheckPostalCode;
			// Default weight; only failure results are given a Weight, so successful and
			// unvalidated results leave it unassigned.
			int weight = 5;

			if ((version.ToUpper() == "V1") || (version.ToUpper() == "V2"))
			{
				if ((item.DocumentType.Value == "DL") || (item.DocumentType.Value == "DLDuplicate"))
				{
                    // The issuer must be non-null and allowed by the exclusion list for this
                    // document type; otherwise no check is made and the unvalidated result is
                    // returned.
                    if ((item.IssuedBy.Value != null && item.DocumentType!=null && Lookup.ExclusionLists.IsAllowedValue("IssuedBy", item.IssuedBy.Value, item.DocumentType.Value)))
                    {
                        if (!string.IsNullOrEmpty(item.PostalCode.Value))
                        {
                            resCheckPostalCode = item.CheckPostalCode();

                            // StateNotFoundWhenCheckingPostalCode counts as a pass, so a code
                            // whose state cannot be resolved is accepted instead of rejected.
                            if ((resCheckPostalCode == ResultOfCheckPostalCode.Success) ||
                                (resCheckPostalCode == ResultOfCheckPostalCode.StateNotFoundWhenCheckingPostalCode))
                            {
                                sRes = new IDFormatValidity.LicenseAnalyzerResult();
                                sRes.Validated = true;
                                sRes.IsValid = true;
                                sRes.Issues = null;
                                sRes.ErrorsCode = string.Empty;
                                sRes.TypeVerification = validationType;
                                sRes.IsWarning = _isWarning;

                                return sRes;
                            }
                            else
                            {
                                // Format and missing-data outcomes weigh 5 and a postal code
                                // judged wrong weighs 20; any other enum value keeps the default
                                // of 5.
                                switch (resCheckPostalCode)
                                {
                                    case ResultOfCheckPostalCode.WrongPostalCodeFormat:
                                    case ResultOfCheckPostalCode.RangeOfPostalCodesNotSetForThisState:
                                    case ResultOfCheckPostalCode.PostalCodeNotSet:
                                    case ResultOfCheckPostalCode.JurisdictionCodeNotSet:
                                        weight = 5;
                                        break;
                                    case ResultOfCheckPostalCode.WrongPostalCode:
                                        weight = 20;
                                        break;
                                }

                                sRes = new IDFormatValidity.LicenseAnalyzerResult();
                                sRes.Validated = true;
                                sRes.IsValid = false;
                                // The issue text is the enum name and ErrorsCode is its numeric
                                // value; e.g. WrongPostalCode gives Issues {"WrongPostalCode"}
                                // with weight 20.
                                sRes.Issues = new string[] { resCheckPostalCode.ToString() };
                                sRes.ErrorsCode = ((int)resCheckPostalCode).ToString();
                                sRes.TypeVerification = validationType;
                                sRes.IsWarning = _isWarning;
                                sRes.Weight = weight;

                                return sRes;
                            }
                        }
					}
				}
			}

			// Reached when any precondition above fails: wrong version, wrong document type, an
			// issuer that is not allowed, or an empty postal code.
			sRes = new IDFormatValidity.LicenseAnalyzerResult();
			sRes.Validated = false;
			sRes.IsValid = null;
			sRes.Issues = null;
			sRes.ErrorsCode = string.Empty;
			sRes.TypeVerification = validationType;
			sRes.IsWarning = _isWarning;

			return sRes;
		}
		#endregion
	}
}
