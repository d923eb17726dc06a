/*
 * Handles a stripe that carries only the header record. Parse accepts the input if any of three
 * patterns matches, keeps the whole text as m_class2Type and validates it as a one-element array.
 * ParseJurisdictionHeader then sets m_isSupportedJurisdiction. Only when that is true are the
 * driver name, street and city read before GetParserResult builds the result, and every rejection,
 * including an exception, yields null.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;
using AG;
using Yn;
using cWP;
using oBd;

namespace MagneticStripe
{
    /// <summary>
    /// Parser for AAMVA DL/ID 2000 format
    /// </summary>
    [DriverLicenseMagneticStripeParser(
        "AAMVA DL/ID 2000",
        Priority = 2,
        Guid = "{6DE49841-1041-4E1B-8431-FEA4AF6BF33F}"
    )]
    internal sealed class Aamva2000HeaderParser : AbstractDLParser, IDLParser
    {
        [Obfuscation]
        public ParserResult Parse(string data, string version)
        {
            ValidateDebugLevel();

            try
            {
                #region Step 1: Break data into its individual record types

                // The three patterns are alternatives, and evaluation stops at the first match.
                // The text is stored whole rather than split into records.
                if (Regex.Match(data, YBA.lby(16758), RegexOptions.Compiled).Success ||
                    Regex.Match(data, YBA.lby(16808), RegexOptions.Compiled).Success ||
                    Regex.Match(data, YBA.lby(16878), RegexOptions.Compiled).Success)
                {
                    m_class2Type = data;
                }
                else
                {
                    Configure.WriteError(GetType().FullName + YBA.lby(15314));
                    return null;
                }

                #endregion

                #region Step 2: Validate record group

                if (!IsValidRawData(new[] {m_class2Type}))
                {
                    Configure.WriteError(GetType().FullName + YBA.lby(15362));
                    return null;
                }

                #endregion

                #region Step 3: Parse each element

                ParseJurisdictionHeader();

                // An unsupported jurisdiction ends parsing with null and, unlike the checks above,
                // writes no error here.
                if (!m_isSupportedJurisdiction)
                {
                    return null;
                }

                DoDriverName();
                DoAddressStreet();
                DoAddressCity();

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
        /// Returns true when YBA.Ubc(476) is false, at least one element is present, and the first
        /// element matches pattern lby(13888) but not pattern lby(14000). A match of lby(14000)
        /// falls to the final error.
        /// </summary>
        protected override bool IsValidRawData(string[] rawElements)
        {
            if (!YBA.Ubc(476))
            {
                #region Step 1: Split data according to record group

                if (rawElements.Length < 1)
                {
                    Configure.WriteError(string.Format(YBA.lby(16930), GetType().FullName, rawElements.Length));
                    return false;
                }

                if (!Regex.Match(rawElements[0],
                        YBA.lby(13888)).Success)
                {
                    Configure.WriteError(GetType().FullName + YBA.lby(13624) + rawElements[1].Substring(1, 3) + YBA.lby(13740));
                    return false;
                }

                #endregion

                #region Step 2: Validate each record

                if (!Regex.Match(rawElements[0], YBA.lby(14000)).Success)
                {
                    return true;
                }

                #endregion
            }

            Configure.WriteError(GetType().FullName + YBA.lby(14014));
            return false;
        }
    }
}
