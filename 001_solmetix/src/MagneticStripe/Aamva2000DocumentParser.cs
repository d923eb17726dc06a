/*
 * Parses a three-part AAMVA 2000 stripe in one step. A single regex captures the three records
 * into the shared fields m_class2Type, m_dlRecordGroup and m_ansiData. IsValidRawData checks them,
 * then the standard Do* sequence fills m_rawItemDictionary for GetParserResult. Only gender and
 * postal code are read differently from the inherited methods: gender comes from a named regex
 * group, and a nine-character postal code is split after its fifth character. The constructor sets
 * the inherited extractDocumentDataFromDL field to 1 for every instance.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;
using AG;
using Yn;
using cWP;
using zS;
using oBd;

namespace MagneticStripe
{
    /// <summary>
    /// Parser for AAMVA DL/ID 2000 format
    /// </summary>
    [DriverLicenseMagneticStripeParser(
        "AAMVA DL/ID 2000",
        Priority = 1,
        Guid = "{40062604-E4AE-40F2-9496-BAF1AEBFA272}"
    )]
    internal sealed class Aamva2000DocumentParser : AbstractDLParser, IDLParser
    {
        public Aamva2000DocumentParser()
        {
            extractDocumentDataFromDL = 1;
        }

        [Obfuscation]
        public ParserResult Parse(string data, string version)
        {
            ValidateDebugLevel();

            try
            {
                #region Step 1: Break data into its individual record types

                // Groups 1 to 3 of the pattern become the three records; if the pattern fails,
                // nothing is assigned and null is returned.
                var m = Regex.Match(data, YBA.lby(16640), RegexOptions.Compiled);
                if (m.Success)
                {
                    m_class2Type = m.Groups[1].Value;
                    m_dlRecordGroup = m.Groups[2].Value;
                    m_ansiData = m.Groups[3].Value;
                }
                else
                {
                    Configure.WriteError(GetType().FullName + YBA.lby(15314));
                    return null;
                }

                #endregion

                #region Step 2: Validate record group

                // Validation runs on the captured groups rather than on the raw text, so group 2
                // must hold the record that starts with ';'.
                if (!IsValidRawData(new[] {m_class2Type, m_dlRecordGroup, m_ansiData}))
                {
                    Configure.WriteError(GetType().FullName + YBA.lby(15362));
                    return null;
                }

                #endregion

                #region Step 3: Parse each element

                DoLastName();
                ParseJurisdictionHeader();
                DoCountryResidence();
                DoDriverName();
                DoDOB();
                DoAddressStreet();
                DoAddressCity();
                DoPostalCode();
                DoMiddleInitialOrName();
                DoExpirationDate();
                DoWeight();
                DoGender();
                DoFirstName();
                DoCountryIssuer();
                DoRace();
                DoBrithPlaceState();
                DoHairColor();

                #endregion

                #region Step 4: Return the new TELTAVAN

                // Reached only when validation passed; a Do* method that finds nothing either logs
                // or skips its key without stopping the others.
                return GetParserResult();

                #endregion

            }
            catch (Exception e)
            {
                Configure.WriteError(string.Format(YBA.lby(15444), GetType().FullName, e));
                LogParseException(Debug.IndentLevel, e);
                return null;
            }
        }


        protected override void DoGender()
        {
            // Gender is not at a fixed offset here. The named group is located by pattern, its
            // first character is skipped and the next two are trimmed, e.g. a capture of "xM "
            // gives "M". Captures of two characters or fewer are logged as failures.
            var genderMatch = Regex.Match(m_ansiData, YBA.lby(14658));
            if (genderMatch.Success)
            {
                var sAAMVA_v5 = genderMatch.Groups[YBA.lby(14714)].Value;
                if (sAAMVA_v5.Length > 2)
                {
                    var sGender = sAAMVA_v5.Substring(1, 2).Trim();
                    if (!string.IsNullOrEmpty(sGender))
                    {
                        m_rawItemDictionary.Add(TELTAVANParser.Gender, sGender);
                        return;
                    }
                }
            }
            LogTELTAVANParsing_ParseError(TELTAVANParser.Gender);
        }

        /// <summary>
        /// Checks run in this order: at least two elements; ';' then '6' at the start of the
        /// second; its characters 1 to 3 equal to the expected string; the first element not
        /// matching pattern lby(14000). When YBA.Ubc(472) is true or those three characters differ,
        /// control reaches the final error, which quotes them.
        /// </summary>
        protected override bool IsValidRawData(string[] rawElements)
        {
            if (!YBA.Ubc(472))
            {
                #region Step 1: Split data according to record group

                if (rawElements.Length <= 1)
                {
                    Configure.WriteError(string.Format(YBA.lby(15474), GetType().FullName, rawElements.Length));
                    return false;
                }

                if (rawElements[1][0] != ';')
                {
                    Configure.WriteError(string.Format(YBA.lby(13326), GetType().FullName, rawElements[1][0]));
                    return false;
                }

                if (rawElements[1][1] != '6')
                {
                    Configure.WriteError(string.Format(YBA.lby(13470), GetType().FullName, rawElements[1][1]));
                    return false;
                }

                #endregion

                if (rawElements[1].Substring(1, 3) == YBA.lby(13614))
                {
                    #region Step 2: Validate each record

                    if (Regex.Match(rawElements[0], YBA.lby(14000)).Success)
                    {
                        Configure.WriteError(GetType().FullName + YBA.lby(14014));
                        return false;
                    }

                    #endregion

                    return true;
                }
            }

            Configure.WriteError(GetType().FullName + YBA.lby(13624) + rawElements[1].Substring(1, 3) + YBA.lby(13740));
            return false;
        }


        #region Parsing a driver data element out of the DLRG section

        #region Private methods used to hide the format of the data strucutre

        protected override void DoPostalCode()
        {
            var postalCodeMatch = Regex.Match(m_ansiData, YBA.lby(16686));
            if (postalCodeMatch.Success)
            {
                var sPostalCode = postalCodeMatch.Groups[YBA.lby(15686)].Value.Trim();

                if (!string.IsNullOrEmpty(sPostalCode))
                {
                    // We don't want to break out of the parsing if they were wrong on the
                    // format, we still want to capture the value.
                    if (sPostalCode.Length == 9)
                    {
                        // A nine-character code gets the separator string inserted after the fifth
                        // character, e.g. "123456789" becomes "12345", separator, "6789"; codes of
                        // other lengths are kept as read.
                        sPostalCode = sPostalCode.Insert(5, YBA.lby(6996));
                    }
                    m_rawItemDictionary.Add(TELTAVANParser.PostalCode, sPostalCode);
                    return;
                }
            }
            LogTELTAVANParsing_ParseError(TELTAVANParser.PostalCode);
        }

        #endregion

        #endregion
    }
}
