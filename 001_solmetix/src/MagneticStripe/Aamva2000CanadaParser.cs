/*
 * Reads a driver licence stripe whose parser is registered with country code CAN. Parse splits the
 * raw text with a regex and drops tokens that are empty once two filler strings are removed. It
 * checks the surviving tokens with IsValidRawData, then stores the first three as m_class2Type,
 * m_dlRecordGroup and m_ansiData. A fixed sequence of Do* methods reads those shared fields and
 * adds values to m_rawItemDictionary, which GetParserResult turns into the result. Each
 * fixed-position field overridden here sits two characters further into m_ansiData than in
 * Aamva2000Parser, and any exception during parsing is logged and yields null.
 */
using System;
using System.Diagnostics;
using System.Linq;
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
    /// Parser for AAMVA DL/ID 2000 format only
    /// </summary>
    [DriverLicenseMagneticStripeParser("AAMVA DL/ID 2000 Canada",
        Priority = 2,
        Guid = "{7A9D047E-6169-4268-BDD6-8E5D93957CFE}",
        CountryCode = "CAN")]
    internal sealed class Aamva2000CanadaParser : AbstractDLParser, IDLParser
    {
        [Obfuscation]
        public ParserResult Parse(string data, string version)
        {
            // This runs outside the try, so anything it throws reaches the caller instead of
            // becoming a null result.
            ValidateDebugLevel();

            try
            {
                #region Step 1: Break data into its individual record types

                // A token survives only if something remains after both filler strings are
                // stripped out, so a token made only of those strings never takes one of the three
                // record positions.
                var tokens = Regex.Split(data, YBA.lby(16208), RegexOptions.Compiled)
                    .Where(a => !string.IsNullOrEmpty(a.Replace(YBA.lby(5378), "").Replace(YBA.lby(3596), ""))).ToArray();

                // Validation here runs on the whole token array before the count check below, so
                // IsValidRawData may see more or fewer than three tokens; its own Length <= 1 test
                // covers the short case.
                if (!IsValidRawData(tokens)) return null;

                // Tokens beyond the third are ignored.
                if (tokens.Length >= 3)

                {
                    m_class2Type = tokens[0].Trim();
                    m_dlRecordGroup = tokens[1].Trim();
                    m_ansiData = tokens[2].Trim();
                }
                else
                {
                    Configure.WriteError(string.Format(YBA.lby(16216), GetType().FullName, tokens.Length));
                    return null;
                }

                #endregion

                #region Step 3: Parse each element

                // Each Do* call reads the three fields set above and adds to m_rawItemDictionary.
                // DoLastName, ParseJurisdictionHeader, DoDOB, DoAddressCity, DoMiddleInitialOrName
                // and DoExpirationDate are inherited; the rest are overridden below.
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

                return GetParserResult();

                #endregion
            }
            catch (Exception e)
            {
                // Any failure, including an index or parse exception in a Do* method, is written
                // and logged with the current Debug indent level, and the caller gets null rather
                // than a partial result.
                Configure.WriteError(string.Format(YBA.lby(15444), GetType().FullName, e));
                LogParseException(Debug.IndentLevel, e);
                return null;
            }
        }

        /// <summary>
        /// Returns true only when YBA.Ubc(468) is false, at least two elements exist, the first
        /// does not match pattern lby(14000), the second starts with ';' then '6', and its
        /// characters 1 to 3 equal the expected string. Here the lby(14000) rejection is tested
        /// before the ';' check. A second element whose character after ';' is not '6' falls
        /// through to the final error, which reports that character.
        /// </summary>
        protected override bool IsValidRawData(string[] rawElements)
        {
            if (!YBA.Ubc(468))
            {
                #region Step 1: Split data according to record group

                if (rawElements.Length <= 1)
                {
                    Configure.WriteError(string.Format(YBA.lby(15474), GetType().FullName, rawElements.Length));
                    return false;
                }

                if (Regex.Match(rawElements[0],
                        YBA.lby(14000)).Success)
                {
                    Configure.WriteError($"{GetType().FullName}{YBA.lby(14014)}");
                    return false;
                }

                #endregion

                #region Step 2: Validate each record

                if (rawElements[1][0] != ';')
                {
                    Configure.WriteError(string.Format(YBA.lby(13326), GetType().FullName, rawElements[1][0]));
                    return false;
                }

                if (rawElements[1][1] == '6')
                {
                    // Substring(1, 3) takes the three characters after ';', e.g. ";6AB..." gives
                    // "6AB". A record shorter than four characters throws here, and Parse's catch
                    // turns that into null.
                    if (rawElements[1].Substring(1, 3) != YBA.lby(13614))
                    {
                        Configure.WriteError(GetType().FullName + YBA.lby(13624) + rawElements[1].Substring(1, 3) + YBA.lby(13740));
                        return false;
                    }

                    return true;
                }

                #endregion
            }

            Configure.WriteError(string.Format(YBA.lby(13470), GetType().FullName, rawElements[1][1]));
            return false;
        }


        #region Parsing a driver data element out of the DLRG section

        #region Private methods used to hide the format of the data strucutre

        /// <summary>
        /// Reads the single character at index 31, so the guard needs at least 32 characters. An
        /// empty, blank or rejected value is logged as a parse error and not stored.
        /// </summary>
        protected override void DoCountryResidence()
        {
            if (m_ansiData.Length >= 32)
            {
                string s = m_ansiData[31].ToString().Trim();
                if (!string.IsNullOrEmpty(s) && IsValidCountryResidence(s))
                {
                    m_rawItemDictionary.Add(TELTAVANParser.CountryResidence, s);
                    return;
                }
            }
            LogTELTAVANParsing_ParseError(TELTAVANParser.CountryResidence);
        }

        /// <summary>
        /// Layout in m_ansiData: issuer at 32-34, race at 35-37, hair colour at 38-40 and
        /// birth-place state at 41-43. Each length guard equals start plus length, so Substring
        /// cannot run past the end. These four readers skip a missing or rejected value without
        /// logging.
        /// </summary>
        protected override void DoCountryIssuer()
        {
            if (m_ansiData.Length >= 35)
            {
                var sPOB = m_ansiData.Substring(32, 3).Trim();
                if (!string.IsNullOrEmpty(sPOB) && IsValidCountryIssuer(sPOB))
                {
                    m_rawItemDictionary.Add(TELTAVANParser.CountryIssuer, sPOB);
                }
            }
        }

        protected override void DoRace()
        {
            if (m_ansiData.Length >= 38)
            {
                var sRace = m_ansiData.Substring(35, 3).Trim();
                if (!string.IsNullOrEmpty(sRace) && IsValidRace(sRace))
                {
                    m_rawItemDictionary.Add(TELTAVANParser.Race, sRace);
                }
            }
        }

        protected override void DoBrithPlaceState()
        {
            if (m_ansiData.Length >= 44)
            {
                var sPOBState = m_ansiData.Substring(41, 3).Trim();
                if (!string.IsNullOrEmpty(sPOBState) && IsValidBrithPlaceState(sPOBState))
                {
                    m_rawItemDictionary.Add(TELTAVANParser.BirthPlaceState, sPOBState);
                }
            }
        }

        protected override void DoHairColor()
        {
            if (m_ansiData.Length >= 41)
            {
                var sHairColor = m_ansiData.Substring(38, 3).Trim();
                if (!string.IsNullOrEmpty(sHairColor) && IsValidHairColor(sHairColor))
                {
                    m_rawItemDictionary.Add(TELTAVANParser.HairColor, sHairColor);
                }
            }
        }

        /// <summary>
        /// Weight is characters 27-30 and is stored as read, with no validity check; a short record
        /// or blank value is skipped silently.
        /// </summary>
        protected override void DoWeight()
        {
            if (m_ansiData.Length >= 31)
            {
                var sWeight = m_ansiData.Substring(27, 4).Trim();
                if (!string.IsNullOrEmpty(sWeight))
                {
                    m_rawItemDictionary.Add(TELTAVANParser.Weight, sWeight);
                }
            }
        }

        /// <summary>
        /// First name is the ten characters 17-26, directly before the weight field.
        /// </summary>
        protected override void DoFirstName()
        {
            if (m_ansiData.Length >= 27)
            {
                var sFirstName = m_ansiData.Substring(17, 10).Trim();
                if (!string.IsNullOrEmpty(sFirstName))
                {
                    m_rawItemDictionary.Add(TELTAVANParser.FirstName, sFirstName);
                }
            }
        }

        /// <summary>
        /// Gender is characters 15-16, trimmed, so a one-character code padded with a space is
        /// stored as that single character.
        /// </summary>
        protected override void DoGender()
        {
            if (m_ansiData.Length >= 17)
            {
                var sGender = m_ansiData.Substring(15, 2).Trim();
                if (!string.IsNullOrEmpty(sGender))
                {
                    m_rawItemDictionary.Add(TELTAVANParser.Gender, sGender);
                }
            }
        }

        protected override void DoPostalCode()
        {
            // Searches all of m_ansiData rather than a fixed offset and reads the named group; a
            // miss or blank value is logged.
            var postalCodeMatch = Regex.Match(m_ansiData, YBA.lby(16302));
            if (postalCodeMatch.Success)
            {
                var sPostalCode = postalCodeMatch.Groups[YBA.lby(16384)].Value.Trim();
                if (!string.IsNullOrEmpty(sPostalCode))
                {
                    // We don't want to break out of the parsing if they were wrong on the
                    // format, we still want to capture the value.
                    if (sPostalCode.Length == 6)
                    {
                        // A six-character code gets the separator string inserted after its third
                        // character, e.g. "A1B2C3" becomes "A1B", separator, "2C3".
                        sPostalCode = sPostalCode.Insert(3, YBA.lby(3496));
                    }

                    m_rawItemDictionary.Add(TELTAVANParser.PostalCode, sPostalCode);
                    return;
                }
            }
            LogTELTAVANParsing_ParseError(TELTAVANParser.PostalCode);
        }

        protected override void DoAddressStreet()
        {
            // Street address comes from the first token, m_class2Type, via capture group 1.
            var addressMatch = Regex.Match(m_class2Type, YBA.lby(15070));
            if (addressMatch.Success)
            {
                var sAddress = addressMatch.Groups[1].Value.Trim();
                if (!string.IsNullOrEmpty(sAddress))
                {
                    m_rawItemDictionary.Add(TELTAVANParser.Address1Street1, sAddress);
                    return;
                }
            }
            LogTELTAVANParsing_ParseError(TELTAVANParser.Address1Street1);
        }

        protected override void DoDriverName()
        {
            var driverNameMatch = Regex.Match(m_class2Type, YBA.lby(16404));
            if (driverNameMatch.Success)
            {
                var sDriverName = driverNameMatch.Groups[YBA.lby(10570)].Value.Trim();

                // Every match of pattern lby(14236) is replaced with the same string used as the
                // postal-code separator. Trimming happened before this replacement, so the result
                // is not trimmed again.
                sDriverName = Regex.Replace(sDriverName, YBA.lby(14236), YBA.lby(3496));

                if (!string.IsNullOrEmpty(sDriverName))
                {
                    m_rawItemDictionary.Add(TELTAVANParser.DriverName, sDriverName);
                    return;
                }
            }
            LogTELTAVANParsing_ParseError(TELTAVANParser.DriverName);
        }

        #endregion

        #endregion
    }
}
