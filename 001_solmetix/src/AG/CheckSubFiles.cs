/*
 * Inspects raw barcode text for the subfile designator table that follows the DL header, and
 * checks that each designator points at a body that starts with its own two-letter type.
 * CheckSubFilesBarcodeData parses the header, reads each 10-character designator and returns
 * Success, Fail or ErrorCheck. The four-argument Run maps that outcome onto a
 * LicenseAnalyzerResult. Any parsing or range problem is caught as an exception and becomes
 * ErrorCheck. validationType is never copied into a result, and no result here sets Weight or
 * Field.
 */
using System;
using System.Collections.Generic;

using AG.AamvaPDF417;

namespace AG
{
    /// <summary>
    /// Provides validation of sub-file.
    /// </summary>
    [System.ComponentModel.LicenseProvider(typeof(TALNOZO.jBN))]
    public class CheckSubFiles : LicenseAnalysis.ILicenseAnalyzer
    {
        #region --- constants  ---
        private readonly bool _isWarning = true;
        #endregion

        static CheckSubFiles()
        {
            System.ComponentModel.LicenseManager.Validate(typeof(CheckSubFiles));
        }

        #region --- methods  ---
        /// <summary>
        /// Placeholder overload: no barcode data is available to it, so it returns an unvalidated
        /// result.
        /// </summary>
        public AG.IDFormatValidity.LicenseAnalyzerResult Run(ISupportedFields item, string version, ValidationType validationType)
        {
            IDFormatValidity.LicenseAnalyzerResult sRes;

            sRes = new IDFormatValidity.LicenseAnalyzerResult();
            sRes.Validated = false;
            sRes.IsValid = null;
            sRes.Issues = null;
            sRes.ErrorsCode = string.Empty;
            sRes.IsWarning = _isWarning;

            return sRes;
        }

        /// <summary>
        /// Success gives a valid result. ErrorCheck, set when the data could not be parsed, gives
        /// an unvalidated result. Any other outcome is reported as validated with issue "Error N"
        /// and ErrorsCode N, where N is the enum's integer value.
        /// </summary>
        public AG.IDFormatValidity.LicenseAnalyzerResult Run(ISupportedFields item, string version, string rawBarcodeData, ValidationType validationType)
        {
            IDFormatValidity.LicenseAnalyzerResult sRes;
            ResultOfCheckSubFiles resCheckSubFiles;

            resCheckSubFiles = CheckSubFilesBarcodeData(rawBarcodeData);

            if (resCheckSubFiles == ResultOfCheckSubFiles.Success)
            {
                sRes = new IDFormatValidity.LicenseAnalyzerResult();
                sRes.Validated = true;
                sRes.IsValid = true;
                sRes.Issues = null;
                sRes.ErrorsCode = string.Empty;
                sRes.IsWarning = _isWarning;

                return sRes;
            }
            else if (resCheckSubFiles == ResultOfCheckSubFiles.ErrorCheck)
            {
                sRes = new IDFormatValidity.LicenseAnalyzerResult();
                sRes.Validated = false;
                sRes.IsValid = null;
                sRes.Issues = null;
                sRes.ErrorsCode = string.Empty;
                sRes.IsWarning = _isWarning;

                return sRes;
            }

            sRes = new IDFormatValidity.LicenseAnalyzerResult();
            sRes.IsValid = true;
            sRes.Issues = new string[] {string.Format("Error {0}", (int) resCheckSubFiles) };
            sRes.Validated = true;
            sRes.ErrorsCode = ((int)resCheckSubFiles).ToString();
            sRes.IsWarning = _isWarning;
            return sRes;
        }

        /// <summary>
        /// To check sub-files using barcode data
        /// </summary>
        /// <param name="rawBarcodeData">
        /// barcode data
        /// </param>
        /// <returns>
        /// result of check
        /// </returns>
        private static ResultOfCheckSubFiles CheckSubFilesBarcodeData(string rawBarcodeData)
        {
            // Starts as Success, so a designator count of 0 skips the loop and returns Success.
            ResultOfCheckSubFiles res = ResultOfCheckSubFiles.Success;
            int tmpIndex;
            string tmpBD;

            try
            {
                // The header is found by "DL" after a newline, or failing that by "DL" after the
                // ASCII record separator 0x1E. If neither is present, res stays Success and no
                // check is made; a null string throws and becomes ErrorCheck.
                if ((tmpIndex = rawBarcodeData.IndexOf("\nDL")) < 0)
                {
                    tmpIndex = rawBarcodeData.IndexOf("\u001eDL");
                }

                if (tmpIndex >= 0)
                {
                    // The two characters at tmpIndex+11 decide where the subfile count sits: "13"
                    // puts it at tmpIndex+13, anything else at tmpIndex+15; a string too short
                    // throws and becomes ErrorCheck.
                    string offset = rawBarcodeData.Substring(tmpIndex + 11, 2);
                    int shift = 0;

                    if (offset == "13")
                    {
                        shift = 13;
                    }
                    else
                    {
                        shift = 15;
                    }

                    try
                    {
                        // Worked example: with tmpIndex 0 and shift 15, the count is characters
                        // 15–16. "01" gives numTmp 1 and base_offset 17, and tmpBD is the text
                        // from index 27 on, just past the one designator.
                        string num = rawBarcodeData.Substring(tmpIndex + shift, 2);
                        int base_offset = tmpIndex + shift + 2;

                        int numTmp;

						if (int.TryParse(num, out numTmp))
						{
							// tmpBD is everything after the designator table, at 10 characters per
							// subfile; it is used only for the single-subfile length comparison.
							tmpBD = rawBarcodeData.Substring(base_offset + (10 * numTmp));

							var subfiles = new List<AamvaPDF417.SubfileDesignator>();
							string tmpData;
							int offsetTmp, lengthTmp;
							for (int i = 0; i < numTmp; i++)
							{
								try
								{
									// Each designator has 10 characters: type at 0–1, offset at
									// 2–5, length at 6–9; e.g. "DL00410278" gives type DL, offset
									// 41 and length 278.
									tmpData = rawBarcodeData.Substring(base_offset, 10);

									try
									{
										if (!int.TryParse(tmpData.Substring(2, 4), out offsetTmp))
										{
											res = ResultOfCheckSubFiles.ErrorCheck;
											break;
										}

										try
										{
											if (!int.TryParse(tmpData.Substring(6, 4), out lengthTmp))
											{
												res = ResultOfCheckSubFiles.ErrorCheck;
												break;
											}

											subfiles.Add(new AamvaPDF417.SubfileDesignator() { Offset = offsetTmp, Length = lengthTmp });

											try
											{
												subfiles[subfiles.Count - 1].TypeSubfile = tmpData.Substring(0, 2);

												try
												{
													// Offset and length are absolute positions in
													// rawBarcodeData. A length that runs past the end is
													// cut at the end of the string, and an offset past
													// the end leaves Body unassigned.
													if (offsetTmp <= rawBarcodeData.Length)
													{
														if ((offsetTmp + lengthTmp) <= rawBarcodeData.Length)
														{
															subfiles[subfiles.Count - 1].Body = rawBarcodeData.Substring(offsetTmp, lengthTmp);
														}
														else
														{
															subfiles[subfiles.Count - 1].Body = rawBarcodeData.Substring(offsetTmp);
														}
													}

													// OffsetRight records whether the body starts with
													// the designator's own type; a body shorter than 2
													// characters throws and ends in ErrorCheck.
													subfiles[subfiles.Count - 1].OffsetRight =
														subfiles[subfiles.Count - 1].Body.Substring(0, 2).Equals(subfiles[subfiles.Count - 1].TypeSubfile);

													// Moves to the next designator only after this one
													// has been read in full.
													base_offset += 10;
												}
												catch (Exception)
												{
													res = ResultOfCheckSubFiles.ErrorCheck;
													break;
												}
											}
											catch (Exception)
											{
												res = ResultOfCheckSubFiles.ErrorCheck;
												break;
											}
										}
										catch (Exception)
										{
											res = ResultOfCheckSubFiles.ErrorCheck;
											break;
										}
									}
									catch (Exception)
									{
										res = ResultOfCheckSubFiles.ErrorCheck;
										break;
									}
								}
								catch (Exception)
								{
									res = ResultOfCheckSubFiles.ErrorCheck;
									break;
								}

								// The verdict is recomputed after each designator, so the value
								// set by the last iteration is the one returned; any body whose
								// type prefix does not match gives Fail.
								if (subfiles.FindAll(x => x.OffsetRight == false).Count == 0)
								{
									if (subfiles.Count == 1)
									{
										// With one subfile, its declared length must equal the
										// length of the remaining text or differ from it by
										// exactly 1; e.g. declared 278 passes with 279 characters
										// remaining and fails with 281.
										if (tmpBD.Length == subfiles[0].Length)
										{
											res = ResultOfCheckSubFiles.Success;
										}
										else if (Math.Abs(tmpBD.Length - subfiles[0].Length) == 1)
										{
											res = ResultOfCheckSubFiles.Success;
										}
										else
										{
											res = ResultOfCheckSubFiles.Fail;
										}
									}
									else
									{
										// With several subfiles, matching type prefixes alone are
										// enough for Success; lengths are not compared.
										res = ResultOfCheckSubFiles.Success;
									}
								}
								else
								{
									res = ResultOfCheckSubFiles.Fail;
								}
							}
						}
						else
						{
							// A count that is not numeric is treated as a parse failure.
							res = ResultOfCheckSubFiles.ErrorCheck;
						}
                    }
                    catch (Exception)
                    {
						res = ResultOfCheckSubFiles.ErrorCheck;
					}
                }
            }
            catch (Exception)
            {
                res = ResultOfCheckSubFiles.ErrorCheck;
            }

            return res;
        }
        #endregion
    }
}
