using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using AG.IDFormatValidity;
using NPI;

namespace AG
{
    /// <summary>
    /// The static constructor runs the hardware licence check before first use, so an unlicensed
    /// machine fails when the type is first touched.
    /// </summary>
    [LicenseProvider(typeof(TALNOZO.jBN))]
    public class CheckerCodes
    {
        /// <summary>
        /// Points at the issuer's shared list in the registry, not a copy, so changing it would
        /// change the registry resource.
        /// </summary>
        private List<string> _codes;
        /// <summary>
        /// Created lazily on the first bad code and never reset, so a reused instance keeps
        /// failures from earlier calls and can report WrongCodes for a later valid string.
        /// </summary>
        private List<string> _wrongCodes;
        int _maxLengthCode;

        private TypeOfResource _typeOfResource;

        /// <summary>
        /// Check codes at string
        /// </summary>
        /// <param name="codes">Row with codes</param>
        /// <param name="issuedBy">Issuer code</param>
        public ResultOfCheckCodes Check(string codes, string issuedBy, TypeOfResource resource)
        {
            _typeOfResource = resource;
            // The list must be loaded before the count test, because an empty list is read as an
            // unknown issuer.
            UpdateCurrentList(issuedBy);
            // Якщо завантажені Endorsement коді для заданоо штату
            if (_codes.Count > 0)
            {
                //Якщо рядок не рівний стандартному - бракує деяких кодів або вони взагалі відсутні
                if (!_codes.Contains(codes))
                {
                    // order list by desc to recive the max length of code
                    List<string> ordCodes = _codes.OrderByDescending(s => s.Length).ToList();
                    if (ordCodes.Count > 0)
                    {
                        // Sets the window that CheckPartOfCode uses to rebuild multi-character
                        // codes; it stays at 2 when the list is empty.
                        _maxLengthCode = ordCodes[0].Length;
                    }

                    // Якщо рядок полячний від заданого, то розділяємо по категоріям
                    if (codes.Contains(' ') || codes.Contains('*') || codes.Contains('-') || codes.Contains(','))
                    {
                        // Separators are dropped and empty pieces removed, so "A, B" gives two
                        // codes and ",," gives none.
                        var wCodes = codes.Split(new[] { ' ', '*', '-', ',' }, StringSplitOptions.RemoveEmptyEntries);

                        for (int i = 0; i < wCodes.Length; i++)
                        {
                            //якщо коду немає у списку
                            if (!_codes.Contains(wCodes[i])
                                && !wCodes[i].Equals(' '))
                            {
                                // A token that is not a whole code can still pass when its
                                // characters, or short runs of them, are codes on their own.
                                if (!CheckPartOfCode(wCodes[i]))
                                {
                                    if (_wrongCodes == null)
                                        _wrongCodes = new List<string>();
                                    _wrongCodes.Add(wCodes[i]);
                                }
                            }
                        }

                    }
                    else
                    {
                        // With no separators the whole string is checked character by character,
                        // and recorded as wrong when that check fails.
                        if (!CheckPartOfCode(codes))
                        {
                            if (_wrongCodes == null)
                                _wrongCodes = new List<string>();
                            _wrongCodes.Add(codes);
                        }
                    }
                    // The result depends only on whether any failure was recorded, in this call or
                    // an earlier one on this instance.
                    if (_wrongCodes == null)
                    {
                        return ResultOfCheckCodes.CorrectCodes;
                    }
                    else
                    {
                        var wCodesToString = new StringBuilder("");
                        foreach (var wCode in _wrongCodes)
                        {
                            wCodesToString.Append(wCode + ";");
                        }
                        return ResultOfCheckCodes.WrongCodes;
                    }
                }

                // An exact match with a listed code passes with no splitting.
                return ResultOfCheckCodes.CorrectCodes;
            }

            // Reached when the issuer has no codes of the requested kind.
            return ResultOfCheckCodes.WrongIssueBy;
        }


        /// <summary>
        /// Check part of code in case if in the load string, in many cases for empty CA and other states
        /// </summary>
        private bool CheckPartOfCode(string code)
        {
            bool isContain = true;
            // Single-character codes are matched first; if a character fails, it is joined with up
            // to _maxLengthCode-1 characters before it to look for a longer code ending there.
            for (int i = 0; i < code.Length; i++)
            {
                if (!_codes.Contains(code[i].ToString()))
                {
                    isContain = false;
                    // Only characters with _maxLengthCode-1 characters before them are rebuilt and
                    // recorded; an earlier character that fails sets the result to false but is
                    // not recorded. With max length 2, "XB" can still pass at 'B' if "XB" is a code.
                    if (i - _maxLengthCode + 1 >= 0)
                    {
                        var sb = new StringBuilder(code[i].ToString());
                        for (int j = 1; j < _maxLengthCode; j++)
                        {
                            sb.Insert(0, code[i - j].ToString());
                            if (_codes.Contains(sb.ToString()))
                            {
                                isContain = true;
                                break;
                            }
                        }
                        if (!isContain)
                        {
                            if (_wrongCodes == null)
                                _wrongCodes = new List<string>();
                            _wrongCodes.Add(code[i].ToString());
                        }
                    }
                }
            }

            // Only the last failing character's outcome counts; a later match resets the flag to
            // true.
            return isContain;
        }

        private void UpdateCurrentList(string issuedBy)
        {
            // The issuer abbreviation becomes an index into the shared resources, and each list is
            // loaded on first use only when it is empty.
            var idx = BarcodeRegistry.getIndexState(issuedBy);
            switch (_typeOfResource)
            {
                case TypeOfResource.EndorsementCode:
                    if (BarcodeRegistry.States[idx].EndorsementsCodes.Count == 0)
                        BarcodeRegistry.States[idx].LoadEndorsementsCodes();
                    _codes = BarcodeRegistry.States[idx].EndorsementsCodes;
                    break;
                case TypeOfResource.RestrictionCode:
                    if (BarcodeRegistry.States[idx].RestrictionCodes.Count == 0)
                        BarcodeRegistry.States[idx].LoadRestrictionCodes();
                    _codes = BarcodeRegistry.States[idx].RestrictionCodes;
                    break;
                case TypeOfResource.ClassificationCode:
                    if (BarcodeRegistry.States[idx].ClassificationCodes.Count == 0)
                        BarcodeRegistry.States[idx].LoadClassificationCodes();
                    _codes = BarcodeRegistry.States[idx].ClassificationCodes;
                    break;
                case TypeOfResource.VehicleClassCode:
                    if (BarcodeRegistry.States[idx].VehicleClassCodes.Count == 0)
                        BarcodeRegistry.States[idx].LoadVehicleClassCode();
                    _codes = BarcodeRegistry.States[idx].VehicleClassCodes;
                    break;
            }

        }

        public CheckerCodes()
        {
            _codes = new List<string>();
            // Default window used when no code list has been read yet.
            _maxLengthCode = 2;
        }

        static CheckerCodes()
        {
            LicenseManager.Validate(typeof(CheckerCodes));
        }
    }
}
