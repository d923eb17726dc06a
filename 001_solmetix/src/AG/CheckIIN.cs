/*
 * Checks the Issuer Identification Number on a driver's licence and returns the outcome as a
 * LicenseAnalyzerResult tagged "IIN", flagged as a warning, with weight 20. RunCheckIIN does the
 * real check. It examines only version strings V1 or V2 and document types DL or DLDuplicate;
 * anything else gives an unvalidated result with IsValid null. The value must be non-empty and
 * exactly six characters before item.CheckIIN() decides whether it is valid. The ISupportedFields
 * overload of Run never looks at its input and always returns the unvalidated form.
 */
using System;

using AG.AamvaPDF417;

namespace AG
{
	/// <summary>
	/// Provides validation of the information segment.
	/// Information Segment: The issuing jurisdiction shall uniquely identify the issuer of the identification card in the Issuer Identification Number (IIN) field of the DL/ID Card .
	/// </summary>
	[System.ComponentModel.LicenseProvider(typeof(TALNOZO.jBN))]
	public class CheckIIN : LicenseAnalysis.ILicenseAnalyzer
	{
		#region --- constants ---
		/// <summary>
		/// Both values are copied into every result this class builds, on every branch.
		/// </summary>
		private readonly bool _isWarning = true;
		private readonly int _weight = 20;
		#endregion

		/// <summary>
		/// Static constructor: LicenseManager.Validate runs once, before the first use of the type,
		/// and throws a LicenseException if no licence is granted, so the class cannot be used
		/// without one.
		/// </summary>
		static CheckIIN()
		{
			System.ComponentModel.LicenseManager.Validate(typeof(CheckIIN));
		}

		#region --- methods --- 
		/// <summary>
		/// Ignores item and version and always reports Validated false and IsValid null, meaning
		/// the IIN was not checked.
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
			sRes.Field = "IIN";
			sRes.IsWarning = _isWarning;
			sRes.Weight = _weight;

			return sRes;
		}

		public IDFormatValidity.LicenseAnalyzerResult RunCheckIIN(IdentityCardPresenter item, string version, ValidationType validationType)
		{
			IDFormatValidity.LicenseAnalyzerResult sRes;

			// The version comparison ignores case through ToUpper, so "v2" passes; version must
			// not be null, since nothing here catches the exception.
			if ((version.ToUpper() == "V1") || (version.ToUpper() == "V2"))
			{
				// The DocumentType comparison is case-sensitive; ID cards and any other type fall
				// through to the unvalidated result.
				if ((item.DocumentType.Value == "DL") || (item.DocumentType.Value == "DLDuplicate"))
				{
					if (!string.IsNullOrEmpty(item.IIN.Value))
					{
						// Length is tested before content, so item.CheckIIN only ever sees
						// six-character values; e.g. a five-character value gives ErrorsCode
						// IINLength.
						if (item.IIN.Value.Length == 6)
						{
							// The presenter's own CheckIIN makes the final valid/invalid decision
							// for a six-character value.
							if (item.CheckIIN())
							{
								sRes = new IDFormatValidity.LicenseAnalyzerResult();
								sRes.Validated = true;
								sRes.IsValid = true;
								sRes.Issues = null;
								sRes.ErrorsCode = string.Empty;
                                sRes.TypeVerification = validationType;
                                sRes.Field = "IIN";
                                sRes.IsWarning = _isWarning;
                                sRes.Weight = _weight;

								return sRes;
							}
							else
							{
								sRes = new IDFormatValidity.LicenseAnalyzerResult();
								sRes.IsValid = false;
								// A failed content check reports the offending value itself as the
								// issue, while the length and empty cases report fixed messages.
								sRes.Issues = new string[] { item.IIN.Value };
								sRes.Validated = true;
								sRes.ErrorsCode = "IIN";
								sRes.TypeVerification = validationType;
								sRes.Field = "IIN";
								sRes.IsWarning = _isWarning;
								sRes.Weight = _weight;

								return sRes;
							}
						}
						else
						{
							sRes = new IDFormatValidity.LicenseAnalyzerResult();
							sRes.IsValid = false;
							sRes.Issues = new string[] { "IIN - field length not 6 chars" };
							sRes.Validated = true;
							sRes.ErrorsCode = "IINLength";
							sRes.TypeVerification = validationType;
							sRes.Field = "IIN";
							sRes.IsWarning = _isWarning;
							sRes.Weight = _weight;

							return sRes;
						}
					}
					else
					{
						// A null IIN and an empty IIN both end here with ErrorsCode IINIsEmpty.
						sRes = new IDFormatValidity.LicenseAnalyzerResult();
						sRes.IsValid = false;
						sRes.Issues = new string[] { "IIN - field must not be empty" };
						sRes.Validated = true;
						sRes.ErrorsCode = "IINIsEmpty";
						sRes.TypeVerification = validationType;
						sRes.Field = "IIN";
						sRes.IsWarning = _isWarning;
						sRes.Weight = _weight;

						return sRes;
					}
				}
				else
				{
					// No IIN rule applies to other document types, so the field is reported as not
					// validated rather than invalid.
					sRes = new IDFormatValidity.LicenseAnalyzerResult();
					sRes.Validated = false;
					sRes.IsValid = null;
					sRes.Issues = null;
					sRes.ErrorsCode = string.Empty;
					sRes.TypeVerification = validationType;
					sRes.Field = "IIN";
					sRes.IsWarning = _isWarning;
					sRes.Weight = _weight;

					return sRes;
				}
			}
			else
			{
				// An unsupported version string gets the same unvalidated result.
				sRes = new IDFormatValidity.LicenseAnalyzerResult();
				sRes.Validated = false;
				sRes.IsValid = null;
				sRes.Issues = null;
				sRes.ErrorsCode = string.Empty;
				sRes.TypeVerification = validationType;
				sRes.Field = "IIN";
				sRes.IsWarning = _isWarning;
				sRes.Weight = _weight;

				return sRes;
			}
		}
		#endregion
	}
}
