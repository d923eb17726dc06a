/*
 * Turns the text of an AAMVA licence or ID barcode into a dictionary of named fields and wraps it,
 * with a card presenter, in a ParserResult. Parse first normalises a few prefixes. HeaderFile then
 * reads the separators, issuer number, version and entry count.
 * CheckAamvaVersionAndJurisdictionVersion reads the subfile designators, and CreateDictionary
 * splits the data elements and maps each three-letter code through the mandatory table to a field
 * name. All steps share source, the begin_of_data_elements_position cursor, CanContinue and
 * _fields, so they must run in this order. A step that clears CanContinue makes Parse return null.
 * Empty and unmapped elements are counted, and CodeControlErrorForStates turns those counts and
 * the designator list into error codes attached to the presenter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using AG.Checkers;

namespace AG.AamvaPDF417
{
    [ParserAttributes.ParserRegistration("AAMVA DL/ID", Priority = 1, Guid = "{CA7A55C0-8351-475F-92D0-463B628C8885}")]
    internal sealed partial class AAMVACommon : AamvaPDF417, IParser
    {
        #region member

        /// <summary>
        /// Cursor into source. HeaderFile, the designator reader, WhatDataBeginningFile and
        /// WhileSkips move it forward, and CreateDictionary splits the text from here.
        /// </summary>
        private int begin_of_data_elements_position;
        /// <summary>
        /// Stays true while the header reads as fixed fields. It is cleared when the regex, issuer
        /// number or version cannot be read, which sends Parse down the fallback path with version
        /// "01" and turns off the designator-based checks in CodeControlErrorForStates.
        /// </summary>
        private bool check_length_fields = true;

        /// <summary>
        /// Designators read from the header in order. Index 1, the second entry, drives the rewrite
        /// in CreateDictionary and the ID/DM/DL/IL checks.
        /// </summary>
        private List<SubfileDesignator> subfile_designators;

        /// <summary>
        /// Counts empty pieces after the split. It drops back to 0 only when a real element follows
        /// a single empty piece. For the pieces "", "DAQx", "", "", "DCSy" it goes 1, 0, 1, 2 and
        /// then stays at 2.
        /// </summary>
        private int total_empty_elements_count;
        /// <summary>
        /// Counts every empty piece and is never reset; CodeControlErrorForStates compares it with
        /// total_empty_elements_count.
        /// </summary>
        private int total_five_percent_count;

        /// <summary>
        /// Stays null until AddToResult accepts its first error code, and holds at most one result
        /// per code.
        /// </summary>
        private List<AG.IDFormatValidity.LicenseAnalyzerResult> tempresults { get; set; }

        #endregion

        /// <summary>
        /// Starts with length checking on and an empty designator list; counters and tempresults
        /// are not set anywhere else.
        /// </summary>
        public AAMVACommon()
            : base(99, 99, 0)
        {
            check_length_fields = true;
            subfile_designators = new List<SubfileDesignator>();
        }

        /// <summary>
        /// Returns null when any step clears CanContinue or throws. A null or too-short input
        /// throws inside the try block, and the exception is logged and swallowed.
        /// </summary>
        public ParserResult Parse(string data, string country)
        {
            try
            {
                // Replace changes every occurrence, not only the leading one. The longer
                // "_7200900H" is replaced first so the plain "_72" pass does not leave its tail
                // behind.
                if (data.StartsWith("_72"))
                {
                    data = data.Replace("_7200900H", "@\n\u001E\r");
                    data = data.Replace("_72", "@\n\u001E\r");
                }

                if (data.StartsWith("_73"))
                {
                    data = data.Replace("_73", "@\n\u001E\r");
                }


                // Text with no line feed has no usable separators, so the table is loaded early
                // and "\r\n" is put before each known code. The version filter in the loader then
                // sees whatever AAMVAVersion holds before the header is read.
                if (!data.Contains('\n'))
                {
                    DictionaryFieldAndMandatoryFields();
                    data = ReplaceSymbolsSplitters(data);
                }

                // remove white space from the beginning of the data
                source = data.TrimStart();
                // Only _fields is recreated per call; designators, counters, found_bar_codes and
                // tempresults keep what earlier work put there.
                _fields = new Dictionary<string, string>();

                HeaderFile();
                if (!CanContinue)
                    return null;
                // On the fallback path the version key is added further down instead, so it is
                // added exactly once on either path.
                if (check_length_fields)
                    _fields.Add("AAMVAVersion", AAMVAVersion);

                _fields.Add("NumberOfDataEntries", number_of_entries.ToString());

                DictionaryFieldAndMandatoryFields();

                if (!CanContinue)
                    return null;

                if (check_length_fields)
                {
                    CheckAamvaVersionAndJurisdictionVersion();
                }
                else
                {
                    // Fallback when the header could not be read as fixed fields: the version is
                    // taken as "01", the subfile type defaults to DL, and the cursor is moved to
                    // the first known element code.
                    AAMVAVersion = "01";
                    _fields.Add("AAMVAVersion", AAMVAVersion);

                    // HeaderFile can add this key before it clears check_length_fields, for
                    // example on the version-with-line-feed case, and a second Add would throw.
                    if (!_fields.ContainsKey("DLDCSSubfileType"))
                        _fields.Add("DLDCSSubfileType", "DL");

                    WhatDataBeginningFile();
                }

                if (!CanContinue)
                    return null;

                CreateDictionary();
                if (!CanContinue)
                    return null;

                // CAN_AB returns the dictionary that is used from here on, replacing _fields.
                _fields = Postprocess.CAN.CAN_AB(_fields);

                AdjustNACustomerID();
                ElementofEntryLength();

                IdentityCardPresenter card_presenter = new IdentityCardPresenter(_fields);
                // Missing issuer or jurisdiction values become empty strings, so the checks below
                // can call Length and Substring on them without a null test.
                var issued_by = card_presenter.IssuedBy != null ? card_presenter.IssuedBy.Value ?? "" : "";
                var jurisdiction_code = card_presenter.JurisdictionCode != null ? card_presenter.JurisdictionCode.Value ?? "" : "";

                // The result can be true while tempresults is still null, when
                // NeedCheckForThisState rejected every flagged code.
                bool needAddState = CodeControlErrorForStates(issued_by, jurisdiction_code);
                if (needAddState)
                {
                    card_presenter.ValidCodesAfterParse = this.tempresults;
                }

                var parser_result = new ParserResult(card_presenter, _fields.Keys.ToArray(), _failed.ToArray());
                return parser_result;

            }
            catch (Exception e)
            {
                AddLog(string.Format("{0}: {1}", GetType().FullName, e));
            }

            return null;
        }

        /// <summary>
        /// Reads source[0] to source[3], so input shorter than four characters throws and Parse
        /// logs it and returns null.
        /// </summary>
        private void HeaderFile()
        {
            if (true)
            {

                if (source[0] != '@')
                {
                    AddLog(GetType().FullName + ". source[0] != Start_symbol");
                    CanContinue = false;
                }
                else
                {
                    // Text that begins with exactly this four-character sequence stops the parse
                    // here.
                    if (source.StartsWith("@\n\u001E\r"))
                    {
                        AddLog(GetType().FullName + ". source.StartsWith('@\n\u001E\r')");
                        CanContinue = false;
                        return;
                    }
                    #region fields
                    // The three characters after '@' are taken as element separator, record
                    // separator and segment terminator.
                    data_element_separator = source[1];
                    record_separator = source[2];
                    segment_terminator = source[3];

                    // A separator that is a letter, digit, whitespace, RS or FS is replaced by
                    // '\n', but only when the text contains a line feed.
                    if (char.IsLetterOrDigit(data_element_separator) || char.IsWhiteSpace(data_element_separator)
                        || data_element_separator == 30 || data_element_separator == 28)
                        if (source.Contains("\n"))
                            data_element_separator = '\n';

                    if (char.IsLetterOrDigit(segment_terminator) || char.IsWhiteSpace(segment_terminator))
                    {
                        segment_terminator = '\r';
                    }

                    // Finds the first place where five letters or digits are followed by one of
                    // the listed types and six digits. For "X12345DL6789012" the type is "DL" at
                    // index 6, and the cursor is then set to 8.
                    Match match = Regex.Match(source, @"[0-9A-Za-z]{5}(?<typefile>DL|ID|EN|AM|IN|CP)[0-9]{6}");
                    if (match.Success)
                    {
                        file_type = match.Groups["typefile"].Value;

                        // The regex can yield "CP", which is not in this list, so a CP match goes
                        // to the else branch and stops parsing.
                        if (file_type.Equals("DL") || file_type.Equals("ID") || file_type.Equals("AM")
                            || file_type.Equals("CO") || file_type.Equals("IN") ||
                            file_type.Equals("CA") || file_type.Equals("ME") || file_type.Equals("EN"))
                        {
                            begin_of_data_elements_position = match.Groups["typefile"].Index;
                            begin_of_data_elements_position += file_type.Length;

                            // Skips separators between the type and the six-digit number.
                            WhileSkips(WhichTypeSymbolSkip.NotDigitAndNotLetter);

                            int value;
                            // Substring throws when fewer than six characters remain, and Parse
                            // catches it. A non-numeric number switches to the fallback path.
                            if (!int.TryParse(source.Substring(begin_of_data_elements_position, 6), out value))
                            {
                                check_length_fields = false;
                                return;
                            }

                            // IIN or Car Code
                            _fields.Add("IssuerIdentificationNumberIIN", source.Substring(begin_of_data_elements_position, 6));
                            // When ConstAnsi3901116Holder occurs anywhere, the issuer number
                            // becomes the ten characters starting there, with "ID" changed to
                            // "TEST0". Substring throws if fewer than ten characters remain.
                            if (source.Contains(ConstAnsi3901116Holder))
                            {
                                int index_association_car = source.IndexOf(ConstAnsi3901116Holder);
                                if (index_association_car >= 0)
                                    _fields["IssuerIdentificationNumberIIN"] = source.Substring(index_association_car, 10).Replace("ID", "TEST0");
                            }


                            begin_of_data_elements_position += 6;

                            // A letter met before any digit marks the ANSI_00190001 layout:
                            // version "01" and one entry, and the method returns with
                            // check_length_fields still true. If the end is reached instead,
                            // Substring at the next step throws.
                            while (!char.IsDigit(source[begin_of_data_elements_position]))
                            {
                                if (char.IsLetter(source[begin_of_data_elements_position]))
                                {
                                    AAMVAVersion = "01";
                                    number_of_entries = 1;

                                    _fields.Add("DLDCSSubfileType", "AAMVA" + AddPrefix(ANSI_00190001));
                                    AddLog(GetType().FullName + ". ANSI_00190001");
                                    return;
                                }

                                begin_of_data_elements_position++;

                                if (begin_of_data_elements_position >= source.Length)
                                    break;
                            }

                            // For "08" this gives loc 8 and the subfile type "AAMVA_00190008"
                            // through AddPrefix.
                            AAMVAVersion = source.Substring(begin_of_data_elements_position, 2);
                            begin_of_data_elements_position += 2;

                            int loc;
                            if (int.TryParse(AAMVAVersion, out loc))
                            {
                                _fields.Add("DLDCSSubfileType", "AAMVA" + AddPrefix(AAMVAVersion));

                                // Versions 0 and 1 have the entry count right after any control
                                // characters, and it defaults to 1 when it is not numeric.
                                if (loc < 2)
                                {
                                    WhileSkips(WhichTypeSymbolSkip.Control);

                                    if (int.TryParse(source.Substring(begin_of_data_elements_position, 2), out number_of_entries))
                                        begin_of_data_elements_position += 2;
                                    else
                                        number_of_entries = 1;

                                    // int.TryParse accepts trailing whitespace, so a version read
                                    // as "1\n" parses as 1. That case is treated as unreadable and
                                    // sends Parse to the fallback path.
                                    if (loc < 10 && AAMVAVersion.Contains("\n"))
                                    {
                                        check_length_fields = false;
                                        return;
                                    }
                                }
                                else if (loc >= 2)
                                {
                                    WhileSkips(WhichTypeSymbolSkip.Control);

                                    int jurisdiction_number;
                                    if (int.TryParse(source.Substring(begin_of_data_elements_position, 2), out jurisdiction_number))
                                    {
                                        begin_of_data_elements_position += 2;
                                        if (int.TryParse(source.Substring(begin_of_data_elements_position, 2), out number_of_entries))
                                        {
                                            begin_of_data_elements_position += 2;
                                            JurisdictionVersionNumber = jurisdiction_number.ToString();
                                            _fields.Add("JurisdictionVersionNumber", JurisdictionVersionNumber);
                                        }
                                        else
                                        {
                                            number_of_entries = jurisdiction_number;
                                        }

                                    }
                                }

                                // A count of 0 or less would make the designator loop read
                                // nothing, so it is raised to 1.
                                if (number_of_entries <= 0)
                                    number_of_entries = 1;
                            }
                            else
                            {
                                check_length_fields = false;
                                return;
                            }
                        }
                        else
                        {
                            AddLog(GetType().FullName + ". uncnown [typefile]" + file_type + ". not is DL or ID or AM or CO or IN or EN");
                            CanContinue = false;
                            return;
                        }

                        // Placeholder that the designator reader or WhatDataBeginningFile later
                        // overwrites with the subfile type.
                        _fields.Add("Data", "");
                        AddLog(GetType().FullName + ". Success");
                        return;
                    }
                    // With no regex match, CanContinue stays true and Parse takes the fallback
                    // path.
                    check_length_fields = false;
                    #endregion
                }
            }
        }

        /// <summary>
        /// Puts "\r\n" in front of each known three-letter key, so CreateDictionary can split on
        /// the terminator even when the data has no other separators.
        /// </summary>
        private string ReplaceSymbolsSplitters(string new_items)
        {
            foreach (string key in mandatory.Keys)
            {
                // Every occurrence is split, including one inside a value, so a value that
                // contains a known code's three letters is cut there.
                new_items = new_items.Replace(key, "\r\n" + key);
            }
            return new_items;
        }

        /// <summary>
        /// Maps "02" to "10" and the ANSI_00190001 constant to "_00190001"-style suffixes. Any
        /// other value is returned unchanged, so "11" gives the subfile type "AAMVA11".
        /// </summary>
        private string AddPrefix(string version
            )
        {
            string aaa = default(string);
            // "\r\n" is removed only for the comparison; the default branch returns the text as it
            // came in.
            switch ((version.Replace("\r\n", "")))
            {
                case ANSI_00190001: aaa = "_00190001"; break;
                case "02": aaa = "_00190002"; break;
                case "03": aaa = "_00190003"; break;
                case "04": aaa = "_00190004"; break;
                case "05": aaa = "_00190005"; break;
                case "06": aaa = "_00190006"; break;
                case "07": aaa = "_00190007"; break;
                case "08": aaa = "_00190008"; break;
                case "09": aaa = "_00190009"; break;
                case "10": aaa = "_00190010"; break;
                default:
                    return version.ToString();
            }

            return aaa;
        }

        /// <summary>
        /// Builds the code-to-field-name table once from the resource: one row per line, with code,
        /// field name and an optional version filter split by tabs.
        /// </summary>
        private void DictionaryFieldAndMandatoryFields()
        {
            try
            {
                if (mandatory == null)
                {
                    string[] elements = AamvaParserResources.AAMAVCommonElements.Split('\n');
                    if (elements != null && elements.Length > 0)
                    {
                        mandatory = new Dictionary<string, string>();
                        foreach (var element in elements)
                        {
                            if (!string.IsNullOrEmpty(element))
                            {
                                string[] values = element.Split('\t');

                                if (values.Length >= 2)
                                {
                                    if (values.Length >= 3)
                                    {
                                        int loc_code;

                                        // A numeric third column keeps the row only for that
                                        // version; "8" pads to "08" and matches version "08". A
                                        // third column starting with "CA_" drops the row when it
                                        // contains the current version, and any other third column
                                        // keeps the row.
                                        if (int.TryParse(values[2], out loc_code))
                                        {
                                            if (!loc_code.ToString().PadLeft(2, '0').Equals(AAMVAVersion))
                                                continue;
                                        }
                                        else if (values[2].StartsWith("CA_")
                                            && values[2].Contains(AAMVAVersion))
                                        {
                                            continue;
                                        }
                                    }

                                    mandatory.Add(values[0].Trim(), values[1].Trim());
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A duplicate code makes Add throw. mandatory is then left non-null and partly
                // filled, so it is never rebuilt, and parsing stops.
                AddLog(string.Format("{0}: {1}{2}", GetType().FullName, e, mandatory != null ? string.Format(". Count = {0}", mandatory.Count) : ". null"));
                CanContinue = false;
            }
        }

        /// <summary>
        /// Reads up to number_of_entries designators, each a two-letter type followed by two
        /// four-character groups. It then moves the cursor to the first element code. Substring
        /// calls throw near the end of the text, and Parse catches them.
        /// </summary>
        private void CheckAamvaVersionAndJurisdictionVersion()
        {
            if (mandatory != null && mandatory.Count > 0)
            {
                string typefile = "ZZ";
                string[] arrayType = new string[number_of_entries];

                for (int i = 0; i < number_of_entries; i++)
                {
                    // Moves to the next letter so each designator starts at its type.
                    WhileSkips(WhichTypeSymbolSkip.NotLetter);

                    arrayType[i] = source.Substring(begin_of_data_elements_position, 2);

                    // A first type of ZZ or ZC becomes the subfile type. Otherwise, three
                    // characters that form a known element code mean the designators have ended
                    // and the data has begun.
                    if (i == 0 && (arrayType[i] == "ZZ" || arrayType[i] == "ZC"))
                    {
                        typefile = arrayType[i];
                        _fields["Data"] = typefile;
                    }
                    else if (mandatory.ContainsKey(source.Substring(begin_of_data_elements_position, 3)))
                        break;

                    string substr1 = source.Substring(begin_of_data_elements_position + 2, 4);
                    string substr2 = source.Substring(begin_of_data_elements_position + 6, 4);

                    int lenght;
                    int d_ffset;
                    // The first four characters go into lenght and the next four into d_ffset.
                    // When both parse, the designator is stored and the cursor moves past its 10
                    // characters.
                    if (int.TryParse(substr1, out lenght)
                        && int.TryParse(substr2, out d_ffset))
                    {
                        subfile_designators.Add(new SubfileDesignator(arrayType[i], d_ffset, lenght));
                        begin_of_data_elements_position += 10;
                    }
                    else
                    {
                        // lenght is 0 when the first group did not parse or was zero, and the loop
                        // ends.
                        if (lenght == 0)
                            break;

                        bool digit_not_found = true;
                        // Finds the last digit of the second group and lands the cursor on it; the
                        // next round's NotLetter skip moves past it. For "12\nD" the last digit is
                        // at j=1, so the cursor moves 10-(4-1)=7.
                        for (int j = substr2.Length - 1; j >= 0; j--)
                        {
                            if (char.IsDigit(substr2[j]))
                            {
                                begin_of_data_elements_position += 10 - (substr2.Length - j);
                                digit_not_found = false;
                                break;
                            }
                        }

                        if (digit_not_found)
                            break;
                    }
                }

                WhileSkips(WhichTypeSymbolSkip.NotLetter);
                // Stops at a known code or at the subfile type. WhileSkips returns false when
                // nothing was skipped, and then one character is stepped over so the loop cannot
                // stall.
                while (!mandatory.ContainsKey(source.Substring(begin_of_data_elements_position, 3))
                    && !(source.Substring(begin_of_data_elements_position, 2).Equals(typefile)))
                {
                    if (!WhileSkips(WhichTypeSymbolSkip.NotLetter))
                        begin_of_data_elements_position++;

                    if (begin_of_data_elements_position >= source.Length)
                        break;
                }

                // Steps over the subfile type letters so the split starts at the first element
                // code.
                if (source.Substring(begin_of_data_elements_position, 2).Equals(typefile))
                    begin_of_data_elements_position += 2;

                _fields["Data"] = typefile;
            }
            else
            {
                AddLog(GetType().FullName + ". CheckAamvaVersionAndJurisdictionVersion. " + "mandatory.Count = 0");
                CanContinue = false;
            }
        }

        protected override void CreateDictionary()
        {
            if (mandatory != null && mandatory.Count > 0)
            {
                // With a second designator of type "ZV", "\nZVZV" becomes the element separator
                // followed by "ZVZV". This makes that subfile's start split like any other
                // element, and nothing changes when the separator is already '\n'.
                if (subfile_designators.Count > 1)
                {
                    source = source.Replace(string.Format("\n{0}{0}", subfile_designators[1].TypeSubfile),
                        string.Format("{0}{1}{1}", data_element_separator,
                        subfile_designators[1].TypeSubfile, subfile_designators[1].TypeSubfile));
                }

                WhatDataBeginningFile();

                // Two separators in a row give an empty piece, and those pieces feed the empty
                // counters.
                string[] matches = source.Substring(begin_of_data_elements_position)
                        .Split(new char[] { data_element_separator, segment_terminator });

                foreach (string match in matches)
                {
                    if (!string.IsNullOrEmpty(match) && match.Length >= 3
                        && match.TrimStart().Length >= 3)
                    {
                        // The first three characters after trimming are the code, and the rest,
                        // trimmed of spaces, tabs and line breaks, is the value.
                        string short_key = match.TrimStart().Substring(0, 3);
                        string value = match.TrimStart().Substring(3).Trim(new char[] { ' ', '\t', '\r', '\n' });

                        // A repeated code is logged and the later value replaces the earlier one
                        // in found_bar_codes. AddFields separately decides whether _fields takes
                        // it.
                        if (found_bar_codes.ContainsKey(short_key))
                        {
                            AddLog(GetType().FullName + ". [" + short_key + "] key already exists. val = " + found_bar_codes[short_key]);
                        }
                        found_bar_codes[short_key] = value;

                        if (total_empty_elements_count == 1)
                            total_empty_elements_count = 0;

                        AddFields(short_key, value);
                    }
                    else if (string.IsNullOrEmpty(match))
                    {
                        total_empty_elements_count++;
                        total_five_percent_count++;
                    }
                    else
                    {
                        // Pieces of one or two visible characters go to the failed list for
                        // CodeControlErrorForStates.
                        AddFailed(match);
                    }
                }
                if (found_bar_codes == null || found_bar_codes.Count == 0)
                {
                    AddLog(GetType().FullName + ". number fields ["
                        + (found_bar_codes == null ? ". null" : "")
                        + (found_bar_codes != null && found_bar_codes.Count == 0 ? ". count = 0" : "") + "]");
                    CanContinue = false;
                }
                else
                {
                    AddLog(GetType().FullName + ". Success");
                }
            }
            else
            {
                AddLog(GetType().FullName + ". CheckAamvaVersionAndJurisdictionVersion. " + "mandatory.Count = 0");
                CanContinue = false;
            }
        }
        // add items from array mass new_elements to array mass fields
        private void AddFields(string short_key_new_items, string valur_new_items)
        {
            string keyfindmondatory;

            // Codes not in the table go to the failed list as code plus value, such as "ZVA123",
            // which CodeControlErrorForStates later looks at.
            if (mandatory.TryGetValue(short_key_new_items, out keyfindmondatory))
            {
                string _uchvw;
                if (_fields.TryGetValue(keyfindmondatory, out _uchvw))
                {
                    // An empty value never replaces a non-empty one; otherwise the later value
                    // wins.
                    if (!_uchvw.Equals(string.Empty) && valur_new_items.Equals(string.Empty))
                        return;

                    _fields[keyfindmondatory] = valur_new_items;
                }
                else
                {
                    _fields.Add(keyfindmondatory, valur_new_items);
                }
            }
            else
            {
                AddFailed(short_key_new_items + valur_new_items);
            }
        }

        /// <summary>
        /// Advances the cursor until three characters form a known code. A ZC or ZZ pair on the way
        /// is stored as "Data" and skipped two characters at once. Fewer than three remaining
        /// characters make Substring throw before the end check, and Parse catches it.
        /// </summary>
        private void WhatDataBeginningFile()
        {
            if (true)
            {
                while (!mandatory.ContainsKey(source.Substring(begin_of_data_elements_position, 3)))
                {
                    string s = source.Substring(begin_of_data_elements_position, 2);
                    if (s == "ZC" || s == "ZZ")
                    {
                        if (_fields.ContainsKey("Data"))
                            _fields["Data"] = source.Substring(begin_of_data_elements_position, 2);
                        else
                            _fields.Add("Data", source.Substring(begin_of_data_elements_position, 2));

                        begin_of_data_elements_position += 2;
                    }
                    else
                        begin_of_data_elements_position++;

                    if (begin_of_data_elements_position >= source.Length)
                    {
                        CanContinue = false;
                        AddLog(GetType().FullName + ". no ZC&&DL");
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// For each code in new_items that was found in the data, its value goes to the mapped
        /// field name, under the same rule as AddFields that an empty value does not replace a
        /// filled one. A null map stops parsing.
        /// </summary>
        private void RedistributionValues(Dictionary<string, string> new_items)
        {
            if (true)
            {
                if (new_items == null)
                {
                    AddLog(string.Format("{0}. new_items == null", GetType()));
                    CanContinue = false;
                    return;
                }

                foreach (string key in new_items.Keys)
                {
                    string item;
                    if (found_bar_codes.TryGetValue(key, out item))
                    {
                        string key_find_mondatory = new_items[key];
                        string val_field;
                        if (_fields.TryGetValue(key_find_mondatory, out val_field))
                        {
                            if (val_field.Equals(string.Empty) || !item.Equals(string.Empty))
                            {
                                _fields[key_find_mondatory] = item;
                            }
                        }
                        else
                            _fields.Add(key_find_mondatory, item);
                    }
                }
            }
        }

        /// <summary>
        /// Removes hyphens from these four fields when the value has a hyphen and is at least 10
        /// characters long, hyphens included. "123-456-789" becomes "123456789", while "12-34" is
        /// left as it is.
        /// </summary>
        private void AdjustNACustomerID()
        {
            foreach (string item in new string[] {
                    Fields_MustBeContained.LicenseNumber,
                    Fields_MustBeContained.InventoryControlNumber,
                    AAMVA.Fields.VIN,
                    AAMVA.Fields.Categories,
                })
            {
                string val_item;
                if (_fields.TryGetValue(item, out val_item)
                    && val_item.Contains('-')
                    && val_item.Length >= 10)
                {
                    val_item = val_item.Replace("-", "");
                    _fields[item] = val_item;
                }
            }
        }

        private void ElementofEntryLength()
        {
            try
            {
                string value;
                // A value containing "CRYPTO" moves from SecurityVersionNumber into FamilyName.
                // The next check then moves a FamilyName containing "CRYPTO2" into
                // SecurityVersionNumber. A "CRYPTO2" value therefore ends back in
                // SecurityVersionNumber, and the FamilyName it displaced is gone.
                if (_fields.TryGetValue("SecurityVersionNumber", out value) && value.ToUpper().Contains("CRYPTO"))
                {
                    _fields.Remove("SecurityVersionNumber");
                    if (_fields.ContainsKey("FamilyName"))
                        _fields["FamilyName"] = value;
                    else
                        _fields.Add("FamilyName", value);
                }

                if (_fields.TryGetValue("FamilyName", out value) && value.ToUpper().Contains("CRYPTO2"))
                {
                    _fields.Remove("FamilyName");
                    if (_fields.ContainsKey("SecurityVersionNumber"))
                        _fields["SecurityVersionNumber"] = value;
                    else
                        _fields.Add("SecurityVersionNumber", value);
                }
            }
            catch (Exception e)
            {
                AddLog(string.Format("{0}. e: {1}", GetType().FullName, e));
            }
        }

        /// <summary>
        /// Moves the cursor while the predicate holds on the current character, and returns true
        /// once a step leaves it inside the string. A lone step onto the end returns false. A
        /// cursor already past the end makes the first read throw.
        /// </summary>
        private bool WhileSkips(WhichTypeSymbolSkip whichTypeSymbolSkip)
        {
            bool result = false;
            while (whichSkip(whichTypeSymbolSkip, source[begin_of_data_elements_position]))
            {
                begin_of_data_elements_position++;
                if (begin_of_data_elements_position >= source.Length)
                    break;

                result = true;
            }

            return result;
        }

        /// <summary>
        /// Unknown kinds return false, so WhileSkips does not move for them.
        /// </summary>
        private bool whichSkip(WhichTypeSymbolSkip whichTypeSymbolSkip, char symbol)
        {
            switch (whichTypeSymbolSkip)
            {
                case WhichTypeSymbolSkip.Digit:
                    return char.IsDigit(symbol);
                case WhichTypeSymbolSkip.DigitOrLetter:
                    return char.IsLetterOrDigit(symbol);
                case WhichTypeSymbolSkip.Letter:
                    return char.IsLetter(symbol);
                case WhichTypeSymbolSkip.NotDigit:
                    return !char.IsDigit(symbol);
                case WhichTypeSymbolSkip.NotLetter:
                    return !char.IsLetter(symbol);
                case WhichTypeSymbolSkip.NotDigitAndNotLetter:
                    return !char.IsLetterOrDigit(symbol);
                case WhichTypeSymbolSkip.Control:
                    return char.IsControl(symbol);
                case WhichTypeSymbolSkip.NotControl:
                    return !char.IsControl(symbol);
                default:
                    return false;
            }
        }

        #region code control result for State list
        private bool CodeControlErrorForStates(string issued_by, string jurisdiction_code)
        {
            bool flag = false;
            // Three or more empty pieces still counted at the end give IG. IH needs three or more
            // empty pieces in total and a total that differs from the running count, meaning the
            // running count was reset at least once.
            if (total_empty_elements_count >= 3)
            {
                AddToResult("IG", "issue:", issued_by);
                flag = true;
            }

            if (total_five_percent_count >= 3 && total_empty_elements_count != total_five_percent_count)
            {
                AddToResult("IH", "issue:", issued_by);
                flag = true;
            }


            if (check_length_fields)
            {
                if (_failed.Count > 0)
                {
                    // The subfile name list comes from a resource with one name per line, with
                    // carriage returns removed.
                    List<string> keys = AamvaParserResources.SubfilesNames.Replace("\r", "").Split('\n').ToList();

                    foreach (string item in _failed)
                    {
                        if (item.Length < 2)
                            continue;

                        // A failed item that starts with a subfile name not among the header's
                        // designators gives ZZ.
                        if (keys.FindIndex(e => e.Equals(item.Substring(0, 2))) >= 0)
                        {
                            if (subfile_designators.FindIndex(e => e.TypeSubfile.Equals(item.Substring(0, 2))) < 0)
                            {
                                AddToResult("ZZ", "issue:", issued_by);
                                flag = true;
                            }
                        }
                        else
                        {
                            // Checks every three-character window. For "ABDAQ" these are "ABD",
                            // "BDA" and "DAQ", and one known code gives DL.
                            for (int i = 0; i < item.Length - 2; i++)
                            {
                                if (mandatory.ContainsKey(item.Substring(i, 3)))
                                {
                                    AddToResult("DL", "issue:", issued_by);
                                    flag = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                if (subfile_designators.Count > 1)
                {
                    // ID is flagged when no failed item starts with the second designator's type,
                    // meaning that subfile's start was not seen in the data.
                    if (_failed.FindIndex(e => e.StartsWith(subfile_designators[1].TypeSubfile)) < 0)
                    {
                        AddToResult("ID", "issue:", issued_by);
                        flag = true;
                    }
                    else
                    {
                        if (subfile_designators[1].TypeSubfile.Length == 2)
                        {
                            bool flf = false;
                            // For a D type, DM is flagged only when its second letter matches
                            // neither the first letter of a two-character issued_by nor that of
                            // jurisdiction_code. With type "DX", issued_by "AB" and jurisdiction
                            // "XY", the jurisdiction matches, so no code is flagged.
                            if (subfile_designators[1].TypeSubfile.StartsWith("D"))
                            {
                                if (issued_by.Length == 2
                                    && !subfile_designators[1].TypeSubfile.Substring(1).Equals(
                                        issued_by.Substring(0, 1)))
                                {
                                    if (jurisdiction_code.Length == 2)
                                        flf = !subfile_designators[1].TypeSubfile.Substring(1).Equals(
                                            jurisdiction_code.Substring(0, 1));
                                    else
                                        flf = true;
                                }

                                if (flf)
                                {
                                    AddToResult("DM", "issue:", issued_by);
                                    flag = true;
                                }
                            }
                            else
                            {
                                AddToResult("DL", "issue:", issued_by);
                                flag = true;
                            }
                        }
                        else
                        {
                            AddToResult("IL", "issue:", issued_by);
                            flag = true;
                        }
                    }
                }
                else if (number_of_entries > 1)
                {
                    AddToResult("IM", "issue:", issued_by);
                    flag = true;
                }
            }

            // True whenever a code was flagged, even if AddToResult filtered it out for the state.
            return flag;
        }

        private void AddToResult(string error_code, string issue, string state)
        {
            // Only codes that NeedCheckForThisState allows for the given state are recorded, and
            // the list is created on the first one.
            if (StatesAndCheckValid.NeedCheckForThisState(error_code, state))
            {
                if (tempresults == null)
                {
                    tempresults = new List<AG.IDFormatValidity.LicenseAnalyzerResult>();
                    tempresults.Add(new AG.IDFormatValidity.LicenseAnalyzerResult
                    {
                        ErrorsCode = error_code,
                        Issues = new string[] { issue },
                        IsValid = false,
                        Validated = true
                    });
                    return;
                }

                // A code already in the list is not added again, so each error code appears at
                // most once.
                if (tempresults.FindIndex(e => e.ErrorsCode.Equals(error_code)) < 0)
                {
                    tempresults.Add(new AG.IDFormatValidity.LicenseAnalyzerResult
                    {
                        ErrorsCode = error_code,
                        Issues = new string[] { issue },
                        IsValid = false,
                        Validated = true
                    });
                }
            }
        }
        #endregion
    }
}
