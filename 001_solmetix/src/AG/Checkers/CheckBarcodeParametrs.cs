/*
 * Compares a scanned barcode's size, column count and row count with the registry entries of the
 * same series, and returns a list of validation results. The comparison runs only for USA
 * documents parsed as AAMVA PDF417 when parameters are given. Run resets the shared result list
 * and walks every matching registry entry, and InputBarcodeParametrsWrong appends one failed
 * result to that list for each dimension that no entry matched. If nothing failed, including when
 * the comparison was skipped, Run adds a single passing result instead.
 */
using System;
using System.Collections.Generic;
using NPI;

namespace AG.Checkers
{
    /// <summary>
    /// Check Barcode Parametrs
    /// </summary>
    public class CheckBarcodeParametrs
    {
        private readonly bool _isWarning;
        private readonly int _weight;
        /// <summary>
        /// Recreated at the start of every Run and filled by InputBarcodeParametrsWrong, so that
        /// helper depends on Run having set it first; calls to Run on one instance share and
        /// replace it.
        /// </summary>
        private List<IDFormatValidity.LicenseAnalyzerResult> _checkedList;

        /// <summary>
        /// Check barcode parametrs
        /// </summary>
        /// <param name="idData"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public List<IDFormatValidity.LicenseAnalyzerResult> Run(IdentityCardPresenter idData, BarcodeParameters parameters)
        {
            _checkedList = new List<IDFormatValidity.LicenseAnalyzerResult>();

            // Each dimension allows ±3, and size is compared after dividing the scanned size by
            // 10000; for example, registry Size 52 and scanned Size 540000 give 54, a difference
            // of 2, which passes.
            var deviation = 3;
            var deviationColumn = 3;
            var deviationRows = 3;
            var success = false;
            var successColum = false;
            var successRow = false;
            // These collect the registry values that missed, so a failure message can list what
            // the series allows.
            var strDeviationInformation = new System.Text.StringBuilder("versus barcode: ");
            var strDeviationColumn = new System.Text.StringBuilder("versus barcode: ");
            var strDeviationRow = new System.Text.StringBuilder("versus barcode: ");
            // Any other country or parser, or null parameters, skips every comparison and ends
            // with the passing result.
            if (idData.CountryCode.Value == "USA" && idData.ParserType == ParserType.AamvaPdf417 && parameters != null)
            {
                var findBarcodeParameters = BarcodeRegistry.BarcodeParameterses.FindAll(e => e.Serie == parameters.Serie);
                if (findBarcodeParameters != null && findBarcodeParameters.Count > 0)
                {
                    foreach (var m in findBarcodeParameters)
                    {
                        // An entry with any negative dimension is ignored entirely: it neither
                        // passes a dimension nor adds to the lists of misses.
                        if (m.Rows >= 0 && m.Columns >= 0 && m.Size >= 0)
                        {
                            // A registry value of zero leaves that dimension unconstrained, so the
                            // entry passes it outright.
                            if (m.Size > 0)
                            {
                                // The pass flags act as an OR across entries: one entry within
                                // tolerance is enough, even if others miss and are still added to
                                // the list.
                                if (Math.Abs(m.Size - (parameters.Size / 10000)) <= deviation)
                                {
                                    success = true;
                                }
                                else
                                {
                                    strDeviationInformation.Append(string.Format("{0}, ", m.Size));
                                }
                            }
                            else
                            {
                                success = true;
                            }

                            if (m.Columns > 0)
                            {
                                if (Math.Abs(m.Columns - parameters.Columns) <= deviationColumn)
                                {
                                    successColum = true;
                                }
                                else
                                {
                                    strDeviationColumn.Append(string.Format("{0}, ", m.Columns));
                                }
                            }
                            else
                            {
                                successColum = true;
                            }

                            if (m.Rows > 0)
                            {
                                if (Math.Abs(m.Rows - parameters.Rows) <= deviationRows)
                                {
                                    successRow = true;
                                }
                                else
                                {
                                    strDeviationRow.Append(string.Format("{0}, ", m.Rows));
                                }
                            }
                            else
                            {
                                successRow = true;
                            }
                        }
                    }

                    // A failure is reported only when no entry matched that dimension; codes 1001,
                    // 1002 and 1003 stand for size, columns and rows, and each message gives the
                    // series, the scanned value and the registry values that missed.
                    if (!success)
                    {
                        InputBarcodeParametrsWrong("1001", "priceless argument-", String.Format("serial {0} must contain {1}, our ap - {2}. Deviation ± 3 !!The rule will have to be unset if the developers are correct, otherwise the version will have to be adjusted in the database (DB- ParserConfigure.BarcodeParameters-JurisdictionVersionNumber). Check the version definition function!!",
                            parameters.Serie, (parameters.Size / 10000), strDeviationInformation.ToString().TrimEnd(',')));
                    }
                    if (!successColum)
                    {
                        InputBarcodeParametrsWrong("1002", "priceless argument -", String.Format("serial {0} must contain {1}, our ap - {2}. Deviation ± 3 !!The rule will have to be unset if the developers are correct, otherwise the version will have to be adjusted in the database (DB- ParserConfigure.BarcodeParameters-Columns). Check the version definition function!!",
                            parameters.Serie, parameters.Columns, strDeviationColumn.ToString().TrimEnd(',')));
                    }
                    if (!successRow)
                    {
                        InputBarcodeParametrsWrong("1003", "priceless argument -", String.Format("serial {0} must contain {1}, our ap - {2}. Deviation ± 3 !!The rule will have to be unset if the developers are correct, otherwise the version will have to be adjusted in the database (DB- ParserConfigure.BarcodeParameters-Rows). Check the version definition function!!",
                            parameters.Serie, parameters.Rows, strDeviationRow.ToString().TrimEnd(',')));
                    }
                }
            }
            //Если ошибки в проверке параметров баркода нет, то добавляем результат проверки
            if (_checkedList.Count == 0) _checkedList.Add(new IDFormatValidity.LicenseAnalyzerResult
            {
                Validated = true,
                IsValid = true,
                Issues = null,
                ErrorsCode = string.Empty,
                TypeVerification = ValidationType.BarcodeParameters,
                Field = "Barcode Parametrs",
                IsWarning = _isWarning,
                Weight = _weight,
            });
            // The list holds one to three failed results, or exactly one passing result.
            return _checkedList;
        }

        /// <summary>
        /// Add result check barcode parametrs wrong
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="header"></param>
        /// <param name="detail"></param>
        private void InputBarcodeParametrsWrong(string errorCode, string header, string detail)
        {
            // Failed results are still marked as validated; IsValid is false and the single issue
            // joins header and detail with ": ".
            _checkedList.Add(new IDFormatValidity.LicenseAnalyzerResult
            {
                Validated = true,
                IsValid = false,
                Issues = new string[] { header + ": " + detail },
                ErrorsCode = errorCode,
                TypeVerification = ValidationType.BarcodeParameters,
                Field = "Barcode Parametrs",
                IsWarning = _isWarning,
                Weight = _weight,
            });
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public CheckBarcodeParametrs()
        {
            // Every result from this instance, passing or failing, carries this warning flag and
            // weight 10.
            _isWarning = true;
            _weight = 10;
        }
    }
}
