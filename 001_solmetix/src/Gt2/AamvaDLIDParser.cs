/*
 * Turns a PDF417 driver licence or ID track string into a dictionary of named fields, then checks
 * the data's layout and records warnings for it. Parse runs the steps in a fixed order. It
 * normalizes line breaks and inserts line starts into single-line input. GetDataFieldsPrefix reads
 * the separators, version and header numbers. ParseSubfileDesignators or ParseHeader then moves
 * the shared cursor m_OffsetToSubFile to the first element, and ParseDataSubfiles maps each
 * three-character element code through a table built from ParserDataProvider.AAMVA_125. A failed
 * parsing step sets m_Success false, and Parse then returns null. ParseJurisdictionCode runs the
 * layout checks, and ValidateClass collects their results into the list the presenter receives.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using AG;
using AG.IDFormatValidity;
using AG.AamvaPDF417;
using AG.AamvaPDF417.Postprocess;
using SubfileDesignator = AG.AamvaPDF417.SubfileDesignator;
using Yn;
using gts;
using BL;
using T3;
using cWp;
using PMw;

namespace Gt2
{
    /// <summary>
    /// The registration attribute carries a display name, a priority and a fixed GUID for this
    /// parser.
    /// </summary>
    [ParserAttributes.ParserRegistration("AAMVA DL/ID", Priority = 1, Guid = "{CA7A55C0-8351-475F-92D0-463B628C8885}")]
    class AamvaDLIDParser : AamvaPDFParser, ITrackStringParser
    {
        #region Variables

        /// <summary>
        /// Cursor into m_TrackString shared by GetDataFieldsPrefix, ParseDataField,
        /// ParseSubfileDesignators and ParseHeader; each continues from where the previous one
        /// stopped, so they must run in Parse's order.
        /// </summary>
        private int m_OffsetToSubFile;
        /// <summary>
        /// Starts true; GetDataFieldsPrefix clears it when the header numbers can't be read, which
        /// sends Parse to ParseHeader instead of the designators and makes ParseJurisdictionCode
        /// skip ValidateAllData and ValidateSubfilePositions.
        /// </summary>
        private bool m_IsParsed;
        /// <summary>
        /// Designators in header order; index 1 is treated as the jurisdiction-specific subfile by
        /// ParseDataSubfiles, ValidateAllData and ValidDataSubfileAAMVA.
        /// </summary>
        private List<SubfileDesignator> m_SubfileDesignators;
        /// <summary>
        /// Empty lines seen in the data; ParseDataSubfiles resets it only when it is exactly 1 at
        /// the next data line, so two or more empty lines in a row are never cleared again.
        /// </summary>
        private int m_CountOfEmptyLines;
        /// <summary>
        /// Every empty line seen, never reset; ValidateSubFileName compares it with
        /// m_CountOfEmptyLines to spot empty lines away from the end.
        /// </summary>
        private int m_MaxCountOfEmptyLines;
        /// <summary>
        /// Stays null until ValidateClass records the first issue, so a null list means no enabled
        /// check failed.
        /// </summary>
        private List<LicenseAnalyzerResult> m_AuthinticationErrors;
        /// <summary>
        /// Filled from the presenter after parsing; empty string when the presenter has no value,
        /// and used as the key for rule lookups and ValidateClass.
        /// </summary>
        private string m_IssuingCountry;
        private string m_JurisdictionCountry;
        /// <summary>
        /// Expected second subfile type built from the ZC constant and the first letter of a
        /// two-letter issuing code; stays empty otherwise.
        /// </summary>
        private string m_IssuingCountryCodeReplacing;
        private string m_JurisdictionCountryCodeReplacing;
        /// <summary>
        /// Sum of the first designator's offset and the lengths of every designator with a positive
        /// offset, built in ValidateSubfilePositions and reported to the presenter.
        /// </summary>
        private int m_ExpectedLengthOfTrackString;
        /// <summary>
        /// Cursor position where the data elements begin, saved after ParseHeader;
        /// ValidateSubfilePositions searches for subfile types from two characters before it.
        /// </summary>
        private int m_OffsetToDataSubfiles;
        private string m_TypeDocument;
        /// <summary>
        /// Three-character element codes in the order they were first added to m_DataFilds,
        /// concatenated without separators for the presenter.
        /// </summary>
        private StringBuilder m_TypesHasBeenParsed;
        /// <summary>
        /// True only while the most recently added new field is the jurisdiction country with an
        /// empty value; the next unknown element is then taken as that field's value.
        /// </summary>
        private bool m_AddedDetectionIssue;

        #endregion

        #region LicenseAnalyzerResult

        /// <summary>
        /// Null until the first issue is recorded; Parse passes it to the presenter only when set.
        /// </summary>
        private List<LicenseAnalyzerResult> AuthinticationErrors { get => m_AuthinticationErrors; set => m_AuthinticationErrors = value; }

        #endregion

        #region Constructor
       
        public AamvaDLIDParser()
            : base(99, 99, 0)
        {
            // Starts true, so Parse takes the designator path unless GetDataFieldsPrefix finds the
            // header unreadable.
            m_IsParsed = true;
            m_SubfileDesignators = new List<SubfileDesignator>();
            // Empty until ParseJurisdictionCode sees a two-letter country code, so the comparison
            // in ValidateAllData never matches a null.
            m_IssuingCountryCodeReplacing = "";
            m_JurisdictionCountryCodeReplacing = "";
            m_TypeDocument = "";
            // Appended to by EncodeType; its text goes to the IdentityCardPresenter.
            m_TypesHasBeenParsed = new StringBuilder("");
        }

        #endregion

        #region Parse

        /// <summary>
        /// Parses the track string of an AAMVA PDF417 barcode into data fields and validates its layout.
        /// </summary>
        /// <param name="inputValue"></param>
        /// <param name="backLicenseFileExists"></param>
        /// <returns></returns>
        public ParserResult Parse(string inputValue, string backLicenseFileExists)
        {
            // Any exception from the steps, including a Substring running past the end of a short
            // track string, is logged and ends in a null result, the same as a failed step.
            try
            {
                // Remembers whether line starts were inserted, so the LINE_SEPARATORS_ADDED
                // warning with weight 25 can be raised once the country and document type are
                // known.
                bool addingCharactersEndEachLine = false;

                
                // Input that begins with "@" followed by a newline has its Windows line endings
                // turned into LF before anything else reads it.
                if (inputValue.StartsWith("@" + Environment.NewLine))
                    inputValue = inputValue.Replace("\r\n", "\n")
                                           .Replace("@" + Environment.NewLine, "\x0A");
                // The same start written with a bare CR is rewritten in the same way.
                if (inputValue.StartsWith("@\r"))
                    inputValue = inputValue.Replace("@\r", "\x0A");


                // Position of the first "DL", or of "DD" when there is none, marks where the data
                // starts for the single-line test below.
                int startIndex = inputValue.IndexOf("DL");
                if (startIndex < 0)
                    startIndex = inputValue.IndexOf("DD");
                                
                // Line starts are inserted only when the input has no ASCII record separator (30),
                // no CR, no file separator (28) and no LF after the DL/DD marker, that is, when
                // all the data sits on one line.
                if (startIndex >= 0
                    && inputValue.IndexOf((char)30) < 0
                    && inputValue.IndexOf((char)13) < 0
                    && inputValue.IndexOf((char)28) < 0
                    && !inputValue.Replace('\r', '\n').Substring(startIndex).Contains('\n'))
                {
                    addingCharactersEndEachLine = true;
                    // The element-code table must exist before AddCharactersToEndOfLines can look
                    // for codes.
                    LoadListOfCharactersControl();

                    // First pass changes only codes preceded by LinearDLStateStart; if any
                    // resulting line is still longer than 100 characters, the second pass puts
                    // LinearDLLineStart before every occurrence of every code in the text already
                    // changed.
                    inputValue = AddCharactersToEndOfLines(inputValue, true);
                    foreach (var value in inputValue.Split('\n'))
                    {
                        if (value.Length > 100)
                        {
                            inputValue = AddCharactersToEndOfLines(inputValue, false);
                            break;
                        }
                    }
                }

                // TrimStart with an empty array removes leading whitespace.
                m_TrackString = inputValue.TrimStart(new char[] { });
                // A fresh dictionary per call, so fields from an earlier Parse on the same
                // instance don't carry over.
                m_DataFilds = new Dictionary<string, string>();

                // Sets the separators, version, state, subfile count and the cursor, or clears
                // m_Success or m_IsParsed.
                GetDataFieldsPrefix();

                if (!m_Success)
                    return null;

                // FirstName receives the two-digit header number read by GetDataFieldsPrefix; the
                // headerless branch below stores Revision1TwoLetter instead.
                if (m_IsParsed)
                    m_DataFilds.Add(FieldConstant.FirstName, m_BeginningPositionOfDatafile);
                m_DataFilds.Add(FieldConstant.Format, m_AmountDataSubFiles.ToString());
                // Has no effect if the table was already built during the single-line step;
                // otherwise it filters the table by the header number just read.
                LoadListOfCharactersControl();

                if (!m_Success)
                    return null;

                // With a readable header the designators place the cursor; otherwise the data are
                // treated as revision one and ParseHeader only searches for the first element
                // code.
                if (m_IsParsed)
                    ParseSubfileDesignators();
                else
                {
                    m_BeginningPositionOfDatafile = DataItemConstant.Revision1TwoLetter;
                    m_DataFilds.Add(FieldConstant.FirstName, m_BeginningPositionOfDatafile);
                    // The revision-one branch of GetDataFieldsPrefix may already have stored a
                    // State, and Add would throw on a second one.
                    if (!m_DataFilds.ContainsKey(FieldConstant.State))
                        m_DataFilds.Add(FieldConstant.State, DataItemConstant.UNKNOWN);

                    ParseHeader();
                }

                if (!m_Success)
                    return null;

                // Splits the remaining text into elements and maps them into m_DataFilds.
                ParseDataSubfiles();
                if (!m_Success)
                    return null;

                // The field dictionary is replaced with what CAN.CAN_transformations returns, so
                // later steps see the transformed fields.
                m_DataFilds = CAN.CAN_transformations(m_DataFilds);

                // Moves values between the jurisdiction code and the issuer fields before the
                // presenter reads them.
                TransformMalformedStandart();

                // A detection issue flagged by EncodeType is checked here; a true result from
                // ValidateDetectionIssue clears m_IsParsed, which skips ValidateAllData and
                // ValidateSubfilePositions.
                if (m_DetectionIssueFound)
                    m_IsParsed = !ValidateDetectionIssue();

                IdentityCardPresenter pres = new IdentityCardPresenter(m_DataFilds, m_TypesHasBeenParsed.ToString());

                // Missing presenter values become empty strings, so the Length tests and rule
                // lookups that follow never meet null.
                m_IssuingCountry = pres.IssuedBy != null ? pres.IssuedBy.Value ?? "" : "";
                m_JurisdictionCountry = pres.JurisdictionCode != null ? pres.JurisdictionCode.Value ?? "" : "";
                m_TypeDocument = pres.DocumentType.Value != null ? pres.DocumentType.Value : "";

                // Must run after the three fields above, because ValidateClass and the rule
                // lookups key on the issuing country and document type.
                ParseJurisdictionCode();


                // Raised here and not where the lines were added, because the enabled check
                // depends on country and document type.
                if (addingCharactersEndEachLine)
                    ValidateClass(ValidatorReasons.LINE_SEPARATORS_ADDED, AamvaPDFArgumentConstant.LINE_SEPARATORS_ADDED, m_IssuingCountry, true, m_TypeDocument, 25);

                if (AuthinticationErrors != null)
                    pres.ValidCodesAfterParse = AuthinticationErrors; 

                // Expected length is only filled when ValidateSubfilePositions ran; otherwise it
                // stays 0.
                pres.ExpectedLengthOfTrackString = m_ExpectedLengthOfTrackString;
                pres.ActualLengthOfTrackString = m_TrackString.Length;


                // A result needs at least one parsed field; its key list and m_AllData go out with
                // the presenter.
                if (pres != null && m_DataFilds.Count > 0)
                    return new ParserResult(pres, m_DataFilds.Keys.ToArray(), m_AllData.ToArray());

                return null;
            }
            catch (Exception ex)
            {                
                // Logged with the type name and the whole exception text.
                GlobalLogger.Log(String.Format("{0} " + ParserConstant.ERROR_COND_AAMVA + "{1}",GetType().FullName, ex));                
                return null;
            }

        }

        private void GetDataFieldsPrefix()
        {
            // The first character must be '@'; an empty string throws here and Parse's catch
            // returns null.
            if (this.m_TrackString[0] != '@')
            {
                GlobalLogger.Log(GetType().FullName + ": Incorrect file format, trackstring should begin with @");
                m_Success = false;
                return;
            }


            // This particular four-character start is rejected as not belonging to this format.
            if (this.m_TrackString.StartsWith("@\n\x1E\r"))
            {
                GlobalLogger.Log(GetType().FullName + ":  File format imply that this barcode type is PDF417, but first symbol not belongs AAMVA");
                m_Success = false;
                return;
            }

            // Characters 1 to 3 are taken as line separator, record separator and segment
            // terminator; a track string shorter than four characters throws and ends in Parse's
            // catch.
            m_LineSeparator = this.m_TrackString[1];
            m_RecordSeparator = this.m_TrackString[2];
            m_SegmentTerminator = this.m_TrackString[3];

            // A letter, digit, whitespace, record separator or file separator in the
            // line-separator slot can't act as one, so LF is used when the text holds any.
            if (char.IsLetterOrDigit(m_LineSeparator) || char.IsWhiteSpace(m_LineSeparator) || (int)m_LineSeparator == 0x1E || (int)m_LineSeparator == 0x1C)
            {
                if (m_TrackString.Contains('\n'))
                    this.m_LineSeparator = '\n';
            }


            // A letter, digit or whitespace in the terminator slot falls back to CR.
            if (char.IsLetterOrDigit(m_SegmentTerminator) || char.IsWhiteSpace(m_SegmentTerminator))
            {
                this.m_SegmentTerminator = '\r';
            }

            // The lookahead can match empty text at any position, so the match is the first run of
            // letters, apostrophes or hyphens.
            Match match = Regex.Match(m_TrackString, @"(?=\S*['-]?)([a-zA-Z'-]+)");

            if (match.Success)
            {
                m_BeginningPositionOfDatafile = match.Groups["Value"].Value;
                // Only a DL or DD marker, in any mix of letter case, is accepted; anything else
                // fails the parse.
                if (m_BeginningPositionOfDatafile.Equals("DL") ||
                    m_BeginningPositionOfDatafile.Equals("DD") ||
                    m_BeginningPositionOfDatafile.Equals("dl") ||
                    m_BeginningPositionOfDatafile.Equals("dd") ||
                    m_BeginningPositionOfDatafile.Equals("Dl") ||
                    m_BeginningPositionOfDatafile.Equals("Dd") ||
                    m_BeginningPositionOfDatafile.Equals("dL") ||
                    m_BeginningPositionOfDatafile.Equals("dD"))
                {
                    // Cursor moves past the marker, then past any characters that are neither
                    // letters nor digits.
                    m_OffsetToSubFile = match.Groups["Value"].Index;
                    m_OffsetToSubFile += m_BeginningPositionOfDatafile.Length;

                    ParseDataField(GroupType.NotLetterOrDigit);

                    // The next six characters must parse as an integer; otherwise m_IsParsed is
                    // cleared and Parse takes the headerless path.
                    if (!int.TryParse(m_TrackString.Substring(m_OffsetToSubFile, 6), out int value))
                    {
                        m_IsParsed = false;
                        return;
                    }
                    else
                    {

                        // Version holds those six characters, or, when SubfileDesignatorDL occurs,
                        // the ten characters starting there with "DD" replaced by the ID subfile
                        // type.
                        m_DataFilds.Add(FieldConstant.Version, m_TrackString.Substring(m_OffsetToSubFile, 6));
                        if (m_TrackString.Contains(DataItemConstant.SubfileDesignatorDL))
                        {
                            int index = m_TrackString.IndexOf(DataItemConstant.SubfileDesignatorDL);
                            if (index >= 0)
                            {
                                m_DataFilds[FieldConstant.Version] = m_TrackString.Substring(index, 10).Replace("DD", FieldConstant.SubfileType.ID);
                            }
                        }
                        m_OffsetToSubFile += 6; // skip version

                        // Non-digits after the version are skipped; a letter among them marks the
                        // revision-one layout, which sets one subfile and returns before
                        // SecondName is added.
                        while (!char.IsDigit(m_TrackString[m_OffsetToSubFile]))
                        {
                            if (char.IsLetter(m_TrackString[m_OffsetToSubFile]))
                            {
                                m_BeginningPositionOfDatafile = DataItemConstant.Revision1TwoLetter;
                                m_AmountDataSubFiles = 1;
                                m_DataFilds.Add(FieldConstant.State, LicenseStateConstant.DS + GetLicenseState(DataItemConstant.Revision1Number));
                                GlobalLogger.Log(GetType().FullName + ParserConstant.REVISION_ONE_FORMAT);
                                return;
                            }
                            m_OffsetToSubFile++;
                            if (m_OffsetToSubFile >= m_TrackString.Length)
                                break;
                        }


                        // Two characters after the skipped text are the header number, for example
                        // "08"; if they don't parse, m_IsParsed is cleared.
                        m_BeginningPositionOfDatafile = m_TrackString.Substring(m_OffsetToSubFile, 2);
                        m_OffsetToSubFile += 2;

                        if (!int.TryParse(m_BeginningPositionOfDatafile, out value))
                        {
                            m_IsParsed = false;
                            return;
                        }

                        // State is the DS prefix plus the group GetLicenseState maps the number
                        // to.
                        m_DataFilds.Add(FieldConstant.State, LicenseStateConstant.DS + GetLicenseState(m_BeginningPositionOfDatafile));

                        // Header number 0 or 1: after control characters, two digits give the
                        // subfile count, or the count is 1; a number containing LinearDLStateStart
                        // also clears m_IsParsed.
                        if (value < 2)
                        {
                            ParseDataField(GroupType.Control);

                            if (int.TryParse(m_TrackString.Substring(m_OffsetToSubFile, 2), out m_AmountDataSubFiles))
                            {
                                m_OffsetToSubFile += 2;   // skip defaults
                            }
                            else
                            {
                                m_AmountDataSubFiles = 1;
                            }

                            if (value < 10 && m_BeginningPositionOfDatafile.Contains(DataItemConstant.LinearDLStateStart))
                            {
                                m_IsParsed = false;
                                return;
                            }
                        }
                        else
                        {
                            // Larger numbers: e.g. "08" then "0002" gives value 0 and count 2, and
                            // InventoryControlN is stored as "0" because the integer is written
                            // back without padding; a single digit pair is taken as the count.
                            ParseDataField(GroupType.Control);
                            if (int.TryParse(m_TrackString.Substring(m_OffsetToSubFile, 2), out value))
                            {
                                m_OffsetToSubFile += 2;   // skip defaults
                                if (int.TryParse(m_TrackString.Substring(m_OffsetToSubFile, 2), out m_AmountDataSubFiles))
                                {
                                    m_OffsetToSubFile += 2;   // skip defaults

                                    m_UnderOrPortalNumber = value.ToString();

                                    m_DataFilds.Add(FieldConstant.InventoryControlN, m_UnderOrPortalNumber);
                                }
                                else
                                {
                                    m_AmountDataSubFiles = value;
                                }
                            }
                        }

                        // A count of zero or less becomes 1, so ParseSubfileDesignators reads at
                        // least one designator.
                        if (m_AmountDataSubFiles <= 0)
                        {
                            m_AmountDataSubFiles = 1;
                        }

                    }
                }
                else
                {
                    GlobalLogger.Log(GetType().FullName + ParserConstant.UNKNOWN_FILE_TYPE + m_BeginningPositionOfDatafile + ParserConstant.UNKNOWN_FILE_TYPE_END);
                    m_Success = false;
                    return;
                }
                // SecondName is created empty here; ParseSubfileDesignators sets it to the subfile
                // type.
                m_DataFilds.Add(FieldConstant.SecondName, "");
                GlobalLogger.Log(GetType().FullName + " *************************” have valid input.");


                return;
            }
            // No run of letters was found, so Parse takes the headerless path.
            this.m_IsParsed = false;
        }

        /// <summary>
        /// Walks every element code in the table and puts a line start before it; with
        /// includeLinearDLStates only codes preceded by LinearDLStateStart change, that prefix
        /// being replaced, otherwise LinearDLLineStart is put before every occurrence.
        /// </summary>
        private string AddCharactersToEndOfLines(string track, bool includeLinearDLStates)
        {
            foreach (string subfile in m_CharaterValidationSubfileNameDataSubfile.Keys)
            {
                if (includeLinearDLStates)
                {
                    track = track.Replace(DataItemConstant.LinearDLStateStart + subfile,
                                      DataItemConstant.LinearDLLineStart + subfile);
                }
                else
                {
                    track = track.Replace(subfile ?? "",
                                      DataItemConstant.LinearDLLineStart + subfile);
                }
            }
            return track;
        }

        /// <summary>
        /// Removes LinearDLLineStart and checks the code in the order shown, the first match
        /// winning; each known code or number maps to a ValidatorReasons or LicenseStateConstant
        /// string, and an unknown code is returned as passed in, line start included.
        /// </summary>
        private string GetLicenseState(string stateCode)
        {
            string stateWithoutCharacters = stateCode.Replace(DataItemConstant.LinearDLLineStart, "");

            if (stateWithoutCharacters == DataItemConstant.Revision1TwoLetter ||
                stateWithoutCharacters == DataItemConstant.Revision1Number ||
                stateWithoutCharacters == DataItemConstant.JurisdictionCode1A ||
                stateWithoutCharacters == DataItemConstant.JurisdictionCode1B)
                return ValidatorReasons.IMB_APPLICATOR_SUBFILE_MISSING;

            if (stateWithoutCharacters == DataItemConstant.JurisdictionCode2 || stateWithoutCharacters == DataItemConstant.JurisdictionNumber2)
                return ValidatorReasons.JURISDICTION_SUBFILE_PREFIX_INCORRECT;

            if (stateWithoutCharacters == DataItemConstant.JurisdictionCode3 || stateWithoutCharacters == DataItemConstant.JurisdictionNumber3)
                return ValidatorReasons.JURISDICTION_SUBFILE_MISMATCH;

            if (stateWithoutCharacters == DataItemConstant.JurisdictionCode4 || stateWithoutCharacters == DataItemConstant.JurisdictionNumber4)
                return LicenseStateConstant.Group4;

            if (stateWithoutCharacters == DataItemConstant.JurisdictionCode5 || stateWithoutCharacters == DataItemConstant.JurisdictionNumber5)
                return LicenseStateConstant.Group5;

            if (stateWithoutCharacters == FieldConstant.SubfileType.ID || stateWithoutCharacters == DataItemConstant.JurisdictionNumber6)
                return LicenseStateConstant.Group6;

            if (stateWithoutCharacters == DataItemConstant.JurisdictionCode7 || stateWithoutCharacters == DataItemConstant.JurisdictionNumber7)
                return LicenseStateConstant.Group7;

            if (stateWithoutCharacters == DataItemConstant.JurisdictionCode8 || stateWithoutCharacters == DataItemConstant.JurisdictionNumber8)
                return LicenseStateConstant.Group8;

            if (stateWithoutCharacters == DataItemConstant.JurisdictionCode9 || stateWithoutCharacters == DataItemConstant.JurisdictionNumber9)
                return LicenseStateConstant.Group9;

            if (stateWithoutCharacters == DataItemConstant.JurisdictionNumber10)
                return LicenseStateConstant.Group10;

            return stateCode;
        }

        /// <summary>
        /// Reads the subfile designators of the header: type, offset and length of each subfile.
        /// </summary>
        private void ParseSubfileDesignators()
        {
            // Without the element-code table, the end of the designators can't be recognized, so
            // parsing stops.
            if (m_CharaterValidationSubfileNameDataSubfile == null ||
                m_CharaterValidationSubfileNameDataSubfile.Count == 0)
            {
                GlobalLogger.Log(GetType().FullName + ParserConstant.SUBFILE_NAMES_NOT_LOADED);
                m_Success = false;
                return;
            }

            // DL is assumed unless the first designator names DL or ID itself.
            string subfileType = DataItemConstant.DriverLicenseSubfile;
            string[] types = new string[m_AmountDataSubFiles];
            for (int i = 0; i < m_AmountDataSubFiles; i++)
            {
                // Non-letters are skipped so the cursor sits on the next two-letter type.
                ParseDataField(GroupType.NotLetter);
                types[i] = m_TrackString.Substring(m_OffsetToSubFile, 2);

                if (i == 0 &&
                    (types[i] == DataItemConstant.DriverLicenseSubfile || types[i] == DataItemConstant.IdentificationSubfile))
                {
                    subfileType = types[i];
                    m_DataFilds[FieldConstant.SecondName] = subfileType;
                }
                else if (m_CharaterValidationSubfileNameDataSubfile.ContainsKey(m_TrackString.Substring(m_OffsetToSubFile, 3)))
                {
                    break;
                }

                // A designator is 10 characters: 2 for the type, 4 for the offset, 4 for the
                // length; "DL00410278" gives type DL, offset 41, length 278 and moves the cursor
                // 10.
                string offsetText = m_TrackString.Substring(m_OffsetToSubFile + 2, 4);
                string lengthText = m_TrackString.Substring(m_OffsetToSubFile + 6, 4);
                if (int.TryParse(offsetText, out int offset) && int.TryParse(lengthText, out int length))
                {
                    m_SubfileDesignators.Add(new SubfileDesignator()
                    {
                        TypeSubfile = types[i],
                        Length = length,
                        Offset = offset,
                        IndexDesignatorInTrackstring = m_OffsetToSubFile
                    });
                    m_OffsetToSubFile += 10;
                }
                else
                {
                    // When a number doesn't parse, no designator is recorded; an offset that
                    // failed or reads as 0 ends the loop.
                    if (offset == 0)
                        break;

                    // Otherwise the cursor moves to the last digit of the length text, e.g. "027X"
                    // moves it 8, onto '7', which the next non-letter skip passes.
                    bool noDigitFound = true;
                    for (int k = lengthText.Length - 1; k >= 0; k--)
                    {
                        if (char.IsDigit(lengthText[k]))
                        {
                            m_OffsetToSubFile += 10 - (lengthText.Length - k);
                            noDigitFound = false;
                            break;
                        }
                    }
                    if (noDigitFound)
                        break;
                }
            }

            // After the designators, the cursor moves until it reaches an element code or the
            // subfile type; when nothing was skipped it steps one character so it can't stall on a
            // letter.
            ParseDataField(GroupType.NotLetter);
            while (!m_CharaterValidationSubfileNameDataSubfile.ContainsKey(m_TrackString.Substring(m_OffsetToSubFile, 3)) &&
                   !m_TrackString.Substring(m_OffsetToSubFile, 2).Equals(subfileType))
            {
                if (!ParseDataField(GroupType.NotLetter))
                    m_OffsetToSubFile++;

                if (m_OffsetToSubFile >= m_TrackString.Length)
                    break;
            }

            // The two-letter type is stepped over so the cursor rests on the first element code.
            if (m_TrackString.Substring(m_OffsetToSubFile, 2).Equals(subfileType))
                m_OffsetToSubFile += 2;

            m_DataFilds[FieldConstant.SecondName] = subfileType;
        }

        /// <summary>
        /// Parse data subfiles, that after the header, from PDF417 AAMVA Database.
        /// </summary>
        private void ParseDataSubfiles()
        {
            if (m_CharaterValidationSubfileNameDataSubfile == null ||
                m_CharaterValidationSubfileNameDataSubfile.Count == 0)
            {
                GlobalLogger.Log(GetType().FullName + ParserConstant.SUBFILE_NAMES_NOT_LOADED);
                m_Success = false;
                return;
            }

            // With a second designator, LinearDLStateStart followed by its doubled type is
            // rewritten through SubfileSeparatorFormat with the line separator, so that subfile
            // starts on its own line.
            if (m_SubfileDesignators.Count > 1)
            {
                m_TrackString = m_TrackString.Replace(DataItemConstant.LinearDLStateStart + m_SubfileDesignators[1].TypeSubfile + m_SubfileDesignators[1].TypeSubfile,
                                                      string.Format(DataItemConstant.SubfileSeparatorFormat, m_LineSeparator, m_SubfileDesignators[1].TypeSubfile, m_SubfileDesignators[1].TypeSubfile));
            }

            // Finds the first element code from the cursor; its position is kept for
            // ValidateSubfilePositions.
            ParseHeader();
            m_OffsetToDataSubfiles = m_OffsetToSubFile;

            // Both the line separator and the segment terminator split elements, so each element
            // and each empty piece becomes one entry.
            string[] subfiles = m_TrackString.Substring(m_OffsetToSubFile).Split(new[] { m_LineSeparator, m_SegmentTerminator });

            int typeDesignatorDataSubfile = 0;
            foreach (string line in subfiles)
            {
                // Count of leading characters to skip; reset per line so one prefixed line doesn't
                // affect the next.
                typeDesignatorDataSubfile = 0;
                // Lines with three or more characters after leading whitespace are elements; empty
                // lines are counted; shorter non-empty lines go to AddIssueIfIMBApplicator.
                if (!string.IsNullOrEmpty(line) &&
                    line.Length >= 3 &&
                    line.TrimStart(new char[] { }).Length >= 3)
                {
                    if (m_SubfileDesignators.Count >= 2)
                    {
                        // A line starting with the second designator's type twice has the first
                        // copy skipped: for type "QQ", "QQQQA123" yields code "QQA" and value
                        // "123".
                        if (line.Length >= 4 && line.Substring(0, 4).Equals(m_SubfileDesignators[1].TypeSubfile + m_SubfileDesignators[1].TypeSubfile))
                            typeDesignatorDataSubfile = 2;
                    }
                    else
                    {
                        // Without a second designator, a line starting with the ZC constant and
                        // two 'Z' characters also has two characters skipped; the regex lookahead
                        // can match empty text and adds no condition.
                        if (line.StartsWith(FieldConstant.SubfileType.ZC) &&
                            line.Length >= 4 &&
                            Regex.Match(line, @"(?=\S*['-]?)^Z{2}").Success)
                            typeDesignatorDataSubfile = 2;
                    }

                    string typeOfDataFile = line.TrimStart(new char[] { }).Substring(typeDesignatorDataSubfile, 3);

                    // The value is everything after the code, with spaces, tabs, CR and LF removed
                    // from both ends.
                    string value = line.TrimStart(new char[] { }).Substring(typeDesignatorDataSubfile + 3).Trim(new char[] { ' ', '\t', '\r', '\n' });

                    // A repeated code is logged with its earlier value and then overwritten, so
                    // the last occurrence wins in m_Fileds.
                    if (m_Fileds.ContainsKey(typeOfDataFile))
                    {
                        GlobalLogger.Log(GetType().FullName + ": Field with name " + typeOfDataFile + " already exist. Value of field with new name " + m_Fileds[typeOfDataFile]);
                    }

                    m_Fileds[typeOfDataFile] = value;

                    // Only a single empty line before a data line is forgiven; see
                    // m_CountOfEmptyLines.
                    if (m_CountOfEmptyLines == 1)
                    {                                                               // set to 0 if go after empty line
                        m_CountOfEmptyLines = 0;
                    }
                    EncodeType(typeOfDataFile, value);
                }
                else if (string.IsNullOrEmpty(line))
                {
                    m_CountOfEmptyLines++;
                    m_MaxCountOfEmptyLines++;
                }
                else
                {
                    AddIssueIfIMBApplicator(line);
                }
            }

            // No element at all means the data couldn't be read, and the parse fails.
            if (m_Fileds == null ||
                m_Fileds.Count == 0)
            {
                GlobalLogger.Log(GetType().FullName + ": Dicitonary is " + (m_Fileds == null ? "null" : "") +
                                          (m_Fileds.Count == 0 ? " with 0 elementes" : "") + ParserConstant.STOP_PARSING);
                m_Success = false;
                return;
            }
            GlobalLogger.Log(GetType().FullName + ": Succesful cards data subfile’s record parsed.");
        }

        /// <summary>
        /// Adding field and value to dictionary.
        /// <see cref="GetMeaningFromCharacter"/>
        /// </summary>
        /// <param name="typeOfDataFile">
        /// The short name of data that contains in value.
        /// </param>
        /// <param name="value">
        /// The value of the field.
        /// </param>
        private void EncodeType(string typeOfDataFile, string value)
        {
            // Placeholder values become empty before they are stored.
            value = GetMeaningFromCharacter(value);
            if (m_CharaterValidationSubfileNameDataSubfile.TryGetValue(typeOfDataFile, out string meaning))
            {

                // A repeated field keeps its earlier non-empty value when the new one is empty, so
                // a trailing placeholder can't erase real data; otherwise the newer value wins.
                if (m_DataFilds.TryGetValue(meaning, out string _value))
                {
                    if (!_value.Equals(String.Empty) && value.Equals(String.Empty))
                        return;
                    m_DataFilds[meaning] = value;
                }
                else
                {
                    // Only new fields extend the code list, and only a new empty jurisdiction
                    // country sets the flag; any other new known field clears it.
                    m_DataFilds.Add(meaning, value);
                    m_TypesHasBeenParsed.Append(typeOfDataFile);
                    m_AddedDetectionIssue = meaning == FieldConstant.JurisdictionCountry && String.IsNullOrEmpty(value);
                }
                return;

            }
            else if (m_AddedDetectionIssue)
            {
                // An unknown element straight after an empty jurisdiction country is taken, code
                // and value together, as that country and flags a detection issue; the flag stays
                // set, so further unknown elements overwrite it until a new known field arrives.
                m_DataFilds[FieldConstant.JurisdictionCountry] = typeOfDataFile + value;
                m_DetectionIssueFound = true;
                return;
            }

            AddIssueIfIMBApplicator(typeOfDataFile + value);
        }

        /// <summary>
        /// Replaces values that mark missing data with an empty string.
        /// </summary>
        /// <param name="value">
        /// The value of a field.
        /// </param>
        /// <returns>
        /// The fixed string.
        /// </returns>
        private string GetMeaningFromCharacter(string value)
        {
            // Compared in upper case, so placeholder values match in any letter case.
            string key = value.ToUpper();
            if (key == DataItemConstant.EmptyValue ||
                key == DataItemConstant.UnavailableValue)
            {
                return String.Empty;
            }
            return value;
        }

        /// Reads Header if it exists.
        private void ParseHeader()
        {
            // Moves one character at a time until three characters form an element code; a DL or
            // ID type met on the way sets SecondName and is skipped as a pair.
            while (!m_CharaterValidationSubfileNameDataSubfile.ContainsKey(m_TrackString.Substring(m_OffsetToSubFile, 3)))
            {
                string type = m_TrackString.Substring(m_OffsetToSubFile, 2);
                if (type == DataItemConstant.IdentificationSubfile
                    || type == DataItemConstant.DriverLicenseSubfile)
                {
                    if (m_DataFilds.ContainsKey(FieldConstant.SecondName))
                        m_DataFilds[FieldConstant.SecondName] = m_TrackString.Substring(m_OffsetToSubFile, 2);
                    else
                        m_DataFilds.Add(FieldConstant.SecondName, m_TrackString.Substring(m_OffsetToSubFile, 2));
                    m_OffsetToSubFile += 2;
                }
                else
                {
                    m_OffsetToSubFile++;
                }

                // Reaching the end without an element code fails the parse.
                if (m_OffsetToSubFile >= m_TrackString.Length) // trackstring have been fully parsed
                {
                    m_Success = false;
                    GlobalLogger.Log(GetType().FullName + ParserConstant.STOP_PARSING_HAVENT_SUBFILES);
                    return;
                }
            }
        }

        /// <summary>
        /// Loads the subfile names of the data elements.
        /// </summary>
        private void LoadListOfCharactersControl()
        {
            try
            {
                // Built once per instance; an existing dictionary is reused without reloading.
                if (m_CharaterValidationSubfileNameDataSubfile == null)
                {
                    // Each table line is tab-separated: code, name and an optional third column
                    // that limits the row to certain header numbers.
                    string[] lines = ParserDataProvider.AAMVA_125.Split(new[] { '\n' });
                    if (lines == null ||
                        lines.Length == 0)
                    {
                        return;
                    }

                    m_CharaterValidationSubfileNameDataSubfile = new Dictionary<string, string>();
                    foreach (var character in lines)
                    {
                        if (!string.IsNullOrEmpty(character))
                        {
                            string[] splitString = character.Split(new[] { '\t' });
                            if (splitString.Length >= 2)
                            {

                                if (splitString.Length >= 3)
                                {
                                    // A numeric third column keeps the row only for the matching
                                    // number, e.g. "8" is padded to "08" and kept only for header
                                    // "08"; text starting "G/End Date" that contains the number
                                    // drops the row; any other third column keeps it.
                                    if (int.TryParse(splitString[2], out int versionFlag))
                                    {
                                        if (!versionFlag.ToString().PadLeft(2, '0').Equals(m_BeginningPositionOfDatafile))
                                            continue;
                                    }
                                    else if (splitString[2].StartsWith("G/End Date") && splitString[2].Contains(m_BeginningPositionOfDatafile))
                                        continue;
                                }
                                // Codes must be unique among the kept rows, because Add throws on
                                // a repeat and the catch below turns that into a failed parse.
                                m_CharaterValidationSubfileNameDataSubfile.Add(splitString[0].Trim(), splitString[1].Trim());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalLogger.Log(string.Format("{0}: Loading of subfile names failed with exception {1}. {2}",
                                               GetType().FullName,
                                               ex,
                                               m_CharaterValidationSubfileNameDataSubfile != null
                                                   ? string.Format("Dictionary contains {0} elements.", m_CharaterValidationSubfileNameDataSubfile.Count)
                                                   : "Dictionary is null."));
                m_Success = false;
            }
        }

        #region Postprocessing

        private void TransformMalformdCharacters()
        {
            // For these four fields, a value of 10 or more characters that contains a hyphen has
            // every backslash removed.
            string[] actualCells = {
                    FieldConstant.SubfileType.ZCS,
                    FieldConstant.SubfileType.ZCWhite,
                    FieldConstant.SubfileType.ZCDollar,
                    FieldConstant.SubfileType.ZCRed
            };

            foreach (string cell in actualCells)
            {
                if (m_DataFilds.TryGetValue(cell, out string value))
                {
                    if (value.Contains('-') && value.Length >= 10)
                    {
                        value = value.Replace("\\", "");
                        m_DataFilds[cell] = value;
                    }
                }
            }
        }

        /// <summary>
        /// Swaps the jurisdiction code and the issuer when they were given in each other's field.
        /// </summary>
        private void TransformMalformedStandart()
        {
            try
            {
                // A jurisdiction code containing "ANSI" in any case moves to IssuedBy; then an
                // IssuedBy containing "AAMVA" moves to the jurisdiction code, so a value holding
                // both words is moved twice and ends in the jurisdiction code.
                if (m_DataFilds.TryGetValue(FieldConstant.JurisdictionCode, out string issuedCode) &&
                    issuedCode.ToUpper().Contains("ANSI"))
                {
                    m_DataFilds.Remove(FieldConstant.JurisdictionCode);
                    if (m_DataFilds.ContainsKey(FieldConstant.IssuedBy))
                    {
                        m_DataFilds[FieldConstant.IssuedBy] = issuedCode;
                    }
                    else
                    {
                        m_DataFilds.Add(FieldConstant.IssuedBy, issuedCode);
                    }
                }

                if (m_DataFilds.TryGetValue(FieldConstant.IssuedBy, out issuedCode) &&
                    issuedCode.ToUpper().Contains("AAMVA"))
                {
                    m_DataFilds.Remove(FieldConstant.IssuedBy);
                    if (m_DataFilds.ContainsKey(FieldConstant.JurisdictionCode))
                    {
                        m_DataFilds[FieldConstant.JurisdictionCode] = issuedCode;
                    }
                    else
                    {
                        m_DataFilds.Add(FieldConstant.JurisdictionCode, issuedCode);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure here is only logged; the parse continues with the fields as they are.
                GlobalLogger.Log(string.Format("{0} - AAMVA wrong standart detection isn't working with exception {1}.", GetType().FullName, ex));
            }

        }

        #endregion


        /// <summary>
        /// Find what we need from track string.
        /// </summary>
        /// <param name="type">
        /// Type of enum that describes what characters we are looking for.
        /// </param>
        /// <returns>
        /// Whether at least one character of the given group has been skipped.
        /// </returns>
        private bool ParseDataField(GroupType type)
        {
            // The cursor must be inside the string on entry; it advances while the character
            // belongs to the group, and the result is true when at least one step was taken before
            // the end of the string.
            bool success = false;
            while (CheckGroupType(type, m_TrackString[m_OffsetToSubFile]))
            {
                m_OffsetToSubFile++;

                if (m_OffsetToSubFile >= m_TrackString.Length)
                    break;

                success = true;
            }
            return success;
        }

        private bool CheckGroupType(GroupType type, char character)
        {
            switch (type)
            {
                case GroupType.Digit:
                    return char.IsDigit(character);
                case GroupType.LetterOrDigit:
                    return char.IsLetterOrDigit(character);
                case GroupType.Letter:
                    return char.IsLetter(character);
                case GroupType.NotDigit:
                    return !char.IsDigit(character);
                case GroupType.NotLetter:
                    return !char.IsLetter(character);
                case GroupType.NotLetterOrDigit:
                    return !char.IsLetterOrDigit(character);
                case GroupType.Control:
                    return char.IsControl(character);
                case GroupType.NotControl:
                    return !char.IsControl(character);
                default:
                    // An unknown group matches nothing, so ParseDataField skips no characters.
                    return false;
            }
        }

       
        #endregion

        #region Functions

        private void ParseJurisdictionCode()
        {
            // A two-letter code such as "AB" gives the ZC constant followed by "A"; other lengths
            // leave the replacing code empty.
            if (m_IssuingCountry.Length == 2)
            {
                m_IssuingCountryCodeReplacing = FieldConstant.SubfileType.ZC + m_IssuingCountry.Substring(0, 1);
            }
            if (m_JurisdictionCountry.Length == 2)
            {
                m_JurisdictionCountryCodeReplacing = FieldConstant.SubfileType.ZC + m_JurisdictionCountry.Substring(0, 1);
            }

            // The empty-line check always runs; the data and position checks need a readable
            // header.
            ValidateSubFileName();
            if (m_IsParsed)
            {
                ValidateAllData();
                ValidateSubfilePositions();
            }
        }

        /// <summary>
        /// Reports too many empty lines and misplaced empty lines between the data elements.
        /// </summary>
        private void ValidateSubFileName()
        {
            // Example: lines "", data, "", "", data, "" give m_CountOfEmptyLines 3 and
            // m_MaxCountOfEmptyLines 4, which raises both warnings.
            if (m_CountOfEmptyLines >= 3)
            {
                ValidateClass(ValidatorReasons.MANY_EMPTY_LINES, AamvaPDFArgumentConstant.MANY_FIELD_WITH_UNCORECT_NAME, m_IssuingCountry, true, m_TypeDocument, 15);
            }


            // A total of three or more that differs from the uncleared count means some empty
            // lines sit between data lines.
            if (m_MaxCountOfEmptyLines >= 3 && m_CountOfEmptyLines != m_MaxCountOfEmptyLines)
            {
                ValidateClass(ValidatorReasons.MISPLACED_EMPTY_LINES,
                              AAMVALicenseFieldConstant.MANY_MISPLACED_EMPTY_LINE,
                              m_IssuingCountry, true, m_TypeDocument, 15);
            }
        }

        /// <summary>
        /// Checks the data that could not be parsed and the jurisdiction specific subfile.
        /// </summary>
        private void ValidateAllData()
        {
            // Each entry of m_AllData of at least two characters is checked: one matching
            // IMBApplicatorFilter needs a designator of the same type, and a shorter one (under 50
            // characters) is scanned for an embedded element code.
            if (m_AllData.Count > 0)
            {
                foreach (string data in m_AllData)
                {
                    if (data.Length >= 2)
                    {
                        if (Regex.Match(data, InformativeRegularExpression.IMBApplicatorFilter).Success)
                        {
                            if (m_SubfileDesignators.FindIndex(x => x.TypeSubfile.Equals(data.Substring(0, 2))) < 0)
                            {
                                ValidateClass(ValidatorReasons.IMB_APPLICATOR_SUBFILE_MISSING, AamvaPDFArgumentConstant.IMB_APPLICATOR_SUBFILE_MISSING, m_IssuingCountry, true, m_TypeDocument, 30);
                            }
                        }
                        else if (data.Length < 50)               // a possible garbage at the end.
                        {
                            // Windows of three characters run up to the last full one; the first
                            // code found raises the issue once per entry.
                            for (int i = 0; i < data.Length - 2; i++)
                            {
                                if (m_CharaterValidationSubfileNameDataSubfile.ContainsKey(data.Substring(i, 3)))
                                {
                                    ValidateClass(FieldConstant.AuthenticityMayBeCompromise, AamvaPDFArgumentConstant.SUBFILE_NAME_IN_UNPARSED_DATA, m_IssuingCountry, true, m_TypeDocument, 50);
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // With a second designator, some m_AllData entry must start with its type; then the
            // type must be two letters, start with the ZC constant and match the issuing or
            // jurisdiction code.
            if (m_SubfileDesignators.Count > 1)
            {
                if (m_AllData.FindIndex(ValidDataSubfileAAMVA) < 0)
                {
                    ValidateClass(ValidatorReasons.SECOND_SUBFILE_DATA_MISSING, AamvaPDFArgumentConstant.SECOND_SUBFILE_DATA_MISSING, m_IssuingCountry, true, m_TypeDocument, 30);
                    return;
                }

                bool mismatch = false;
                if (m_SubfileDesignators[1].TypeSubfile.Length == 2)
                {
                    if (m_SubfileDesignators[1].TypeSubfile.StartsWith(FieldConstant.SubfileType.ZC))
                    {
                        // Example: issuing "AB" and jurisdiction "CD" accept the ZC constant plus
                        // "A" or plus "C"; when the issuing code isn't two letters, no mismatch is
                        // raised.
                        if (m_IssuingCountry.Length == 2 && !m_SubfileDesignators[1].TypeSubfile.Equals(m_IssuingCountryCodeReplacing))
                        {
                            if (m_JurisdictionCountry.Length == 2)
                                mismatch = !m_SubfileDesignators[1].TypeSubfile.Equals(m_JurisdictionCountryCodeReplacing);
                            else
                                mismatch = true;
                        }

                        if (mismatch)
                        {
                            ValidateClass(ValidatorReasons.JURISDICTION_SUBFILE_MISMATCH, AamvaPDFArgumentConstant.JURISDICTION_SUBFILE_MISMATCH, m_IssuingCountry, true, m_TypeDocument, 45);
                            return;
                        }
                    }
                    else
                    {
                        ValidateClass(ValidatorReasons.JURISDICTION_SUBFILE_PREFIX_INCORRECT, AamvaPDFArgumentConstant.JURISDICTION_SUBFILE_PREFIX_INCORRECT, m_IssuingCountry, true, m_TypeDocument, 40);
                        return;
                    }
                }
                else
                {
                    ValidateClass(ValidatorReasons.JURISDICTION_SUBFILE_LENGTH_INCORRECT, AamvaPDFArgumentConstant.JURISDICTION_SUBFILE_LENGTH_INCORRECT, m_IssuingCountry, true, m_TypeDocument, 40);
                    return;
                }
            }
            else if (m_AmountDataSubFiles > 1)
            {
                ValidateClass(ValidatorReasons.SUBFILE_DESIGNATORS_MISSING, AamvaPDFArgumentConstant.SUBFILE_DESIGNATORS_MISSING, m_IssuingCountry, true, m_TypeDocument, 30);
            }
        }

        /// <summary>
        /// Checks that every subfile begins at the offset given in its designator
        /// and that the overall length of the track string matches the designators.
        /// </summary>
        private void ValidateSubfilePositions()
        {
            // Per-subfile tolerance rules and the length package are matched on issuing country
            // and document type; with no package, the allowed length difference is 10.
            List<RegularType> validity = Verification.Settings.SubfileRules.FindAll(IsRuleForDocument);

            int mandatoryCount = 0, count = 0, weight;
            AddPlacePackage package = Verification.Settings.LengthRules.Find(IsPackageForDocument);

            if (package == null)
                weight = 10;
            else
                weight = package.Length;


            for (int i = 0; i < m_SubfileDesignators.Count; i++)
            {
                // Designators with offset 0 are ignored entirely and add nothing to the expected
                // length.
                if (m_SubfileDesignators[i].Offset > 0)
                {
                    if (validity.Count > 0)
                    {
                        // Rules number subfiles from 1; the matching rule's tolerance is how many
                        // characters either side of the offset are searched.
                        RegularType regular = validity.Find(rule => rule.SubfileNumber == i + 1);
                        if (regular != null)
                            mandatoryCount = regular.Tolerance;
                        else
                            mandatoryCount = 0;
                    }
                    else
                        mandatoryCount = 0;


                    count = 0;
                    if (i == 0)
                    {
                        // Example: designators at 41 and 319 with lengths 278 and 50 give an
                        // expected length of 41 + 278 + 50 = 369.
                        m_ExpectedLengthOfTrackString += m_SubfileDesignators[i].Offset;
                    }

                    // Where the type really occurs from just before the data start; used only in
                    // the report, and -1 means not found.
                    count = m_TrackString.IndexOf(m_SubfileDesignators[i].TypeSubfile, m_OffsetToDataSubfiles - 2);
                    m_ExpectedLengthOfTrackString += m_SubfileDesignators[i].Length;

                    bool misplaceBehavior = false;

                    // Tries offset+j and offset-j for j from 0 to the tolerance, e.g. 41, then 42
                    // and 40, then 43 and 39 for tolerance 2; the first hit ends the search
                    // without an issue.
                    for (int j = 0; j < mandatoryCount + 1; j++)
                    {
                        if (i == 0)
                        {
                            if ((m_TrackString.Length - (m_SubfileDesignators[i].Offset + j) >= 2) && (m_SubfileDesignators[i].Offset - j) > 0)
                            {
                                // For the first subfile, the two-letter type or an element code at
                                // either position counts as a hit.
                                if (!m_TrackString.Substring(m_SubfileDesignators[i].Offset + j, 2).Equals(m_SubfileDesignators[i].TypeSubfile) && !m_TrackString.Substring(m_SubfileDesignators[i].Offset - j, 2).Equals(m_SubfileDesignators[i].TypeSubfile))
                                {
                                    if ((m_TrackString.Length - (m_SubfileDesignators[i].Offset + j) >= 3) && (m_SubfileDesignators[i].Offset - j) > 0)
                                    {
                                        if (!m_CharaterValidationSubfileNameDataSubfile.ContainsKey(m_TrackString.Substring(m_SubfileDesignators[i].Offset + j, 3)) && !m_CharaterValidationSubfileNameDataSubfile.ContainsKey(m_TrackString.Substring(m_SubfileDesignators[i].Offset - j, 3)))
                                        {
                                            misplaceBehavior = true;
                                            continue;
                                        }
                                        else
                                        {
                                            misplaceBehavior = false;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        misplaceBehavior = true;
                                        continue;
                                    }
                                }
                                else
                                {
                                    misplaceBehavior = false;
                                    break;
                                }
                            }
                            else
                            {
                                // A position past the end or at zero marks the designator wrong;
                                // the code carries the subfile number, so ValidateClass keeps one
                                // such issue per subfile.
                                m_SubfileDesignators[i].OffsetRight = false;
                                ValidateClass(string.Format(AamvaPDFArgumentConstant.FIRST_SUBFILETYPE_SIZE_UNCORECT, i + 1), string.Format(AamvaPDFArgumentConstant.FIRST_SUBFILETYPE_SIZE_DIFF, i + 1), m_IssuingCountry, true, m_TypeDocument, 45);
                            }
                        }
                        else
                        {
                            // Later subfiles are expected to start with their type twice; when
                            // fewer than four characters remain, a single copy is accepted.
                            if (((m_TrackString.Length - (m_SubfileDesignators[i].Offset + j)) >= 4) && (m_SubfileDesignators[i].Offset - j) > 0)
                            {
                                if (!m_TrackString.Substring(m_SubfileDesignators[i].Offset + j, 4).Equals(m_SubfileDesignators[i].TypeSubfile + m_SubfileDesignators[i].TypeSubfile) && !m_TrackString.Substring(m_SubfileDesignators[i].Offset - j, 4).Equals(m_SubfileDesignators[i].TypeSubfile + m_SubfileDesignators[i].TypeSubfile))
                                {
                                    misplaceBehavior = true;
                                    continue;
                                }
                                else
                                {
                                    misplaceBehavior = false;
                                    break;
                                }
                            }
                            else if (((m_TrackString.Length - (m_SubfileDesignators[i].Offset + j)) >= 2) && (m_SubfileDesignators[i].Offset - j) > 0)
                            {
                                if (!m_TrackString.Substring(m_SubfileDesignators[i].Offset + j, 2).Equals(m_SubfileDesignators[i].TypeSubfile) && !m_TrackString.Substring(m_SubfileDesignators[i].Offset - j, 2).Equals(m_SubfileDesignators[i].TypeSubfile))
                                {
                                    misplaceBehavior = true;
                                    continue;
                                }
                                else
                                {
                                    misplaceBehavior = false;
                                    break;
                                }
                            }
                            else
                            {
                                m_SubfileDesignators[i].OffsetRight = false;
                                ValidateClass(string.Format(AamvaPDFArgumentConstant.FIRST_SUBFILETYPE_SIZE_UNCORECT, i + 1),
                                              string.Format(AamvaPDFArgumentConstant.SUBFILETYPE_SIZE_DIFF, i + 1, m_TrackString.Length, m_SubfileDesignators[i].Offset),
                                              m_IssuingCountry,
                                              true,
                                              m_TypeDocument, 45);
                            }
                        }

                    }

                    // Reports the declared offset, the type, the two characters actually there,
                    // the found index and its distance from the offset.
                    if (misplaceBehavior)
                    {
                        ValidateClass(
                            string.Format(AamvaPDFArgumentConstant.SUBFILETYPE_DIFF, i + 1),
                            string.Format(AamvaPDFArgumentConstant.SUBFILETYPE_DIFF_LONG_POSITION,
                                i + 1,
                                m_SubfileDesignators[i].Offset,
                                m_SubfileDesignators[i].TypeSubfile,
                                m_TrackString.Substring(m_SubfileDesignators[i].Offset, 2),
                                count,
                                count > 0 ? string.Format(AamvaPDFArgumentConstant.SUBFILETYPE_DIFF_LONG_POSITION_SUB, count - m_SubfileDesignators[i].Offset) : ""),
                            m_IssuingCountry,
                            true,
                            m_TypeDocument,
                            45);
                    }

                }
            }

            if (m_ExpectedLengthOfTrackString > 0)
            {
                // Example: expected 369 and actual 380 differ by 11, more than the default 10, so
                // the length is reported too big; both checks use the same tolerance.
                if ((m_ExpectedLengthOfTrackString - m_TrackString.Length) > weight)
                {
                    ValidateClass(ValidatorReasons.OVER_ALL_LENGTH_INCORRECT,
                                  string.Format(ValidatorReasons.OVER_ALL_LENGTH_INCORRECT + ", where {0} is less than {1} on {2}",
                                  m_ExpectedLengthOfTrackString,
                                  m_TrackString.Length,
                                  m_ExpectedLengthOfTrackString - m_TrackString.Length),
                                  m_IssuingCountry,
                                  true,
                                  m_TypeDocument,
                                  25);
                    return;
                }
                else if ((m_TrackString.Length - m_ExpectedLengthOfTrackString) > weight)
                {
                    ValidateClass(ValidatorReasons.OVER_ALL_LENGTH_TOO_BIG, String.Format(ValidatorReasons.OVER_ALL_LENGTH_TOO_BIG + ", where {0} is more than {1} on {2}", m_ExpectedLengthOfTrackString, m_TrackString.Length, (m_TrackString.Length - m_ExpectedLengthOfTrackString)), m_IssuingCountry, true, m_TypeDocument, 25);
                    return;
                }
            }
        }

        private void ValidateClass(string errorCode, string description, string issuingCountry, bool isWarning, string typeDocument, int weight)
        {
            // Checks disabled for this country and document type are dropped before anything is
            // recorded.
            if (!ValidationRules.IsCheckEnabled(errorCode, issuingCountry, typeDocument))
                return;

            if (AuthinticationErrors == null)
            {
                AuthinticationErrors = new List<LicenseAnalyzerResult>();
                AuthinticationErrors.Add(new LicenseAnalyzerResult()
                {
                    ErrorsCode = errorCode,
                    Issues = new[] { description },
                    IsValid = false,
                    Validated = true,
                    TypeVerification = ValidationType.StrictVerification,
                    IsWarning = isWarning,
                    Weight = weight
                });
                return;
            }

            // Only the first issue per error code is kept, so a later, different description under
            // the same code is lost.
            if (AuthinticationErrors.FindIndex(x => x.ErrorsCode.Equals(errorCode)) < 0)
            {
                AuthinticationErrors.Add(new LicenseAnalyzerResult()
                {
                    ErrorsCode = errorCode,
                    Issues = new[] { description },
                    IsValid = false,
                    Validated = true,
                    TypeVerification = ValidationType.StrictVerification,
                    IsWarning = isWarning,
                    Weight = weight
                });
            }
        }

        private bool ValidDataSubfileAAMVA(string data)
        {
            // Used only when at least two designators exist, as the index 1 requires.
            return data.StartsWith(m_SubfileDesignators[1].TypeSubfile);
        }

        private bool IsRuleForDocument(RegularType validity)
        {
            // Both fields must match exactly; empty country or document type strings only match
            // rules with the same empty values.
            return validity.RegularIIN == m_IssuingCountry && validity.DocumentType == m_TypeDocument;
        }

        private bool IsPackageForDocument(AddPlacePackage package)
        {
            return package.ClassIIN == m_IssuingCountry && package.DocumentType == m_TypeDocument;
        }

        #endregion
    }
}
