/*
 * Parses a three-part AAMVA 2000 stripe by splitting rather than matching. The raw text is cut
 * with pattern lby(16208), tokens that are empty once two filler strings are removed are dropped,
 * and the first three survivors become m_class2Type, m_dlRecordGroup and m_ansiData. Those three
 * are validated as a new array, so extra tokens never reach IsValidRawData. All field readers are
 * inherited and fill m_rawItemDictionary for GetParserResult; any failure returns null.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using AG;
using Yn;
using cWP;
using oBd;

namespace MagneticStripe
{
    /// <summary>
    /// Parser for AAMVA DL/ID 2000 format only
    /// </summary>
    [DriverLicenseMagneticStripeParser(
        "AAMVA DL/ID 2000",
        Priority = 2,
        Guid = "{6515D66D-F65B-4c23-BA34-B94A42021227}"
    )]
    internal sealed class Aamva2000SplitParser : AbstractDLParser, IDLParser
    {
        [Obfuscation]
        public ParserResult Parse(string data, string version)
        {
            ValidateDebugLevel();

            try
            {
                #region Step 1: Break data into its individual record types

                // Filtering runs before counting, so tokens emptied by the filler removal don't
                // take one of the three positions.
                var tokens = Regex.Split(data, YBA.lby(16208), RegexOptions.Compiled)
                    .Where(a => !string.IsNullOrEmpty(a.Replace(YBA.lby(5378), "").Replace(YBA.lby(3596), ""))).ToArray();

                // Fewer than three surviving tokens ends parsing with null and puts the count in
                // the message; tokens beyond the third are ignored.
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

                #region Step 2: Validate record group

                // Unlike the Canada variant, this validates after the fields are set and passes
                // exactly three elements.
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

        /// <summary>
        /// Returns true only when YBA.Ubc(464) is false, there are two or more elements, the second
        /// starts with ';' and '6' followed by the expected characters, and the first does not
        /// match pattern lby(14000). A second element shorter than two characters throws at the
        /// indexer, and one shorter than four throws at Substring; Parse's catch returns null in
        /// both cases.
        /// </summary>
        protected override bool IsValidRawData(string[] rawElements)
        {
            if (!YBA.Ubc(464))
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
    }
}
