/*
 * Parses a three-part AAMVA 2000 stripe captured by one regex into m_class2Type, m_dlRecordGroup
 * and m_ansiData, validates them, and runs the fixed Do* sequence that fills m_rawItemDictionary
 * for GetParserResult. Unlike the other variants, it overrides most field readers. Last name,
 * middle name, birth date and expiration date come from m_dlRecordGroup by regex, street address
 * comes from m_class2Type, and the remaining fields come from fixed positions in m_ansiData. Date
 * readers pass values through TryParseExact and ToString with the lby(7002) format, and an
 * exception such as int.Parse on non-digits makes Parse return null.
 */
using System;
using System.Diagnostics;
using System.Globalization;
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
    [DriverLicenseMagneticStripeParser(
        "AAMVA DL/ID 2000",
        Priority = 1,
        Guid = "{3D45BADE-FE3B-4c1e-B6AB-7EEA350B9B20}"
    )]
    internal sealed class Aamva2000Parser : AbstractDLParser, IDLParser
    {
        [Obfuscation]
        public ParserResult Parse(string data, string version)
        {
            ValidateDebugLevel();

            try
            {
                #region Step 1: Break data into its individual record types

                // Groups 1, 2 and 3 map in that order to the three shared fields that every later
                // step reads.
                var m = Regex.Match(data, YBA.lby(15710), RegexOptions.Compiled);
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
        /// Runs only when YBA.Ubc(452) is true. The pattern yields the year in group 1, a code in
        /// group 2, a month in group 3 and the day in group 4. Group 2 is compared against three
        /// special strings; otherwise it is used as the month itself.
        /// </summary>
        protected override void DoExpirationDate()
        {
            if (YBA.Ubc(452))
            {
                var dateMatch = Regex.Match(m_dlRecordGroup, YBA.lby(15792));
                if (dateMatch.Success)
                {
                    var yyyy = dateMatch.Groups[1].Value;
                    var mm = dateMatch.Groups[2].Value;
                    var month = dateMatch.Groups[3].Value;
                    var dd = dateMatch.Groups[4].Value;

                    var iMM = int.Parse(mm);
                    // Rejects a zero code or zero year and codes above 12, except 77, 88 and 99,
                    // which pass on to the comparisons below. This return skips the error log at
                    // the end. Non-numeric parts make int.Parse throw, so Parse returns null.
                    if (int.Parse(mm) == 0 || int.Parse(yyyy) == 0 || iMM > 12 && iMM != 77 && iMM != 88 && iMM != 99)
                    {
                        return; //not valid
                    }

                    if (int.TryParse(yyyy, out var expYear))
                    {
                        var provider = new GregorianCalendar();
                        // TwoDigitYearMax only accepts 99 through 9999, so the configured bucket
                        // is applied only inside that range; otherwise the calendar default stays.
                        // For example, with a bucket of 2049, year 49 becomes 2049 and 50 becomes
                        // 1950, while a year of three or more digits is returned unchanged.
                        if (Configure.GetTeltavanYearBucket() >= 99 && Configure.GetTeltavanYearBucket() <= 9999)
                        {
                            provider.TwoDigitYearMax = Configure.GetTeltavanYearBucket();
                        }
                        int fourDigitYear = provider.ToFourDigitYear(expYear);
                        yyyy = fourDigitYear.ToString();
                    }
                    else
                    {
                        int century = DateTime.Now.Year / 100;
                        yyyy = century + yyyy;
                    }

                    if (mm == YBA.lby(14356))
                    {
                        // Stores DateTime.MaxValue, formatted the same way as every other stored
                        // date.
                        m_rawItemDictionary.Add(TELTAVANParser.ExpirationDate, DateTime.MaxValue.ToString(YBA.lby(7002)));
                        return;
                    }
                    else if (mm == YBA.lby(14364))
                    {
                        // Builds a date from the year, the group 3 month and a day of 1, then
                        // moves it forward one month, e.g. the first of June becomes the first of
                        // July.
                        var sTemp = yyyy + month + 1.ToString();
                        if (DateTimeExtension.TryParseExact(sTemp, YBA.lby(7002), null, DateTimeStyles.None,
                            out var dtTemp))
                        {
                            dtTemp = dtTemp.AddMonths(1);
                            m_rawItemDictionary.Add(TELTAVANParser.ExpirationDate, dtTemp.ToString(YBA.lby(7002)));
                            return;
                        }
                    }
                    else if (mm == YBA.lby(14372))
                    {
                        // Same as the final branch, except that the month comes from group 3
                        // instead of the code in group 2.
                        dd = DateTimeExtension.ValidateDaysInMonth(yyyy, month, dd);

                        var sTemp = yyyy + month + dd;
                        if (DateTimeExtension.TryParseExact(sTemp, YBA.lby(7002), null, DateTimeStyles.None,
                            out var dtTemp))
                        {
                            m_rawItemDictionary.Add(TELTAVANParser.ExpirationDate, dtTemp.ToString(YBA.lby(7002)));
                            return;
                        }
                    }
                    else
                    {
                        // Ordinary case: the group 2 code is itself the month.
                        dd = DateTimeExtension.ValidateDaysInMonth(yyyy, mm, dd);

                        if (DateTimeExtension.TryParseExact(yyyy + mm + dd, YBA.lby(7002), null, DateTimeStyles.None, out var dt))
                        {
                            m_rawItemDictionary.Add(TELTAVANParser.ExpirationDate, dt.ToString(YBA.lby(7002)));
                            return;
                        }
                    }
                }
                // Reached when the pattern fails or any branch's TryParseExact fails.
                LogTELTAVANParsing_ParseError(TELTAVANParser.ExpirationDate);
            }
        }

        /// <summary>
        /// Same checks and order as the document variant, gated on YBA.Ubc(456) being false. A
        /// second element shorter than four characters throws at Substring, which Parse turns into
        /// null.
        /// </summary>
        protected override bool IsValidRawData(string[] rawElements)
        {
            if (!YBA.Ubc(456))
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

        #region Private methods used to hide the format of the data section

        protected override void DoPostalCode()
        {
            // Stores group 1 as read; unlike the Canada and document readers, no separator is
            // inserted.
            var postalCodeMatch = Regex.Match(m_ansiData, YBA.lby(15892));
            if (postalCodeMatch.Success)
            {
                var sPostalCode = postalCodeMatch.Groups[1].Value.Trim();
                if (!string.IsNullOrEmpty(sPostalCode))
                {
                    m_rawItemDictionary.Add(TELTAVANParser.PostalCode, sPostalCode);
                    return;
                }
            }
            LogTELTAVANParsing_ParseError(TELTAVANParser.PostalCode);
        }

        /// <summary>
        /// The character at index 29 is added before it is checked, even when empty or rejected.
        /// The second write stores the same string, so a failed check both logs an error and leaves
        /// the raw character in the dictionary.
        /// </summary>
        protected override void DoCountryResidence()
        {
            if (m_ansiData.Length >= 30)
            {
                string sCountryResidence = m_ansiData.Substring(29, 1).Trim();
                m_rawItemDictionary.Add(TELTAVANParser.CountryResidence, sCountryResidence);

                if (!string.IsNullOrEmpty(sCountryResidence) && IsValidCountryResidence(sCountryResidence))
                {
                    m_rawItemDictionary[TELTAVANParser.CountryResidence] = sCountryResidence;
                    return;
                }
            }

            LogTELTAVANParsing_ParseError(TELTAVANParser.CountryResidence);
        }

        /// <summary>
        /// Layout in m_ansiData: gender 13-14, first name 15-24, weight 25-28, country of residence
        /// 29, issuer 30-32, race 33-35, hair colour 36-38, birth-place state 39-41. Each guard
        /// equals start plus length. Issuer, race, hair colour and birth-place state skip silently,
        /// while weight, gender and first name log failures.
        /// </summary>
        protected override void DoCountryIssuer()
        {
            if (m_ansiData.Length >= 33)
            {
                string sPOB = m_ansiData.Substring(30, 3).Trim();
                if (!string.IsNullOrEmpty(sPOB) && IsValidCountryIssuer(sPOB))
                {
                    m_rawItemDictionary.Add(TELTAVANParser.CountryIssuer, sPOB);
                }
            }
        }

        protected override void DoRace()
        {
            if (m_ansiData.Length >= 36)
            {
                string sRace = m_ansiData.Substring(33, 3).Trim();
                if (!string.IsNullOrEmpty(sRace) && IsValidRace(sRace))
                {
                    m_rawItemDictionary.Add(TELTAVANParser.Race, sRace);
                }
            }
        }

        protected override void DoBrithPlaceState()
        {
            if (m_ansiData.Length >= 42)
            {
                string sPOBState = m_ansiData.Substring(39, 3).Trim();
                if (!string.IsNullOrEmpty(sPOBState) && IsValidBrithPlaceState(sPOBState))
                {
                    m_rawItemDictionary.Add(TELTAVANParser.BirthPlaceState, sPOBState);
                }
            }
        }

        protected override void DoHairColor()
        {
            if (m_ansiData.Length >= 39)
            {
                string sHairColor = m_ansiData.Substring(36, 3).Trim();
                if (!string.IsNullOrEmpty(sHairColor) && IsValidHairColor(sHairColor))
                {
                    m_rawItemDictionary.Add(TELTAVANParser.HairColor, sHairColor);
                }
            }
        }

        protected override void DoWeight()
        {
            if (m_ansiData.Length >= 29)
            {
                // Weight is stored as read, with no validity check.
                string sWeight = m_ansiData.Substring(25, 4).Trim();
                if (!string.IsNullOrEmpty(sWeight))
                {
                    m_rawItemDictionary.Add(TELTAVANParser.Weight, sWeight);
                    return;
                }
            }
            LogTELTAVANParsing_ParseError(TELTAVANParser.Weight);
        }

        protected override void DoGender()
        {
            if (m_ansiData.Length >= 15)
            {
                string sGender = m_ansiData.Substring(13, 2).Trim();
                if (!string.IsNullOrEmpty(sGender))
                {
                    m_rawItemDictionary.Add(TELTAVANParser.Gender, sGender);
                    return;
                }
            }
            LogTELTAVANParsing_ParseError(TELTAVANParser.Gender);
        }

        protected override void DoFirstName()
        {
            if (m_ansiData.Length >= 25)
            {
                string sFirstName = m_ansiData.Substring(15, 10).Trim();
                if (!string.IsNullOrEmpty(sFirstName))
                {
                    m_rawItemDictionary.Add(TELTAVANParser.FirstName, sFirstName);
                    return;
                }
            }
            LogTELTAVANParsing_ParseError(TELTAVANParser.FirstName);
        }

        protected override void DoLastName()
        {
            var lastNameMatch = Regex.Match(m_dlRecordGroup, YBA.lby(15938));
            if (lastNameMatch.Success)
            {
                // The two groups are joined first and trimmed once, so spaces at the end of group
                // 1 stay inside the stored name.
                var sLastName =
                    (lastNameMatch.Groups[1].Value + lastNameMatch.Groups[2].Value).Trim();

                if (!string.IsNullOrEmpty(sLastName))
                {
                    // This key comes from the string table, not TELTAVANParser.LastName, while the
                    // failure path logs TELTAVANParser.LastName.
                    m_rawItemDictionary.Add(YBA.lby(2448), sLastName);
                    return;
                }
            }
            LogTELTAVANParsing_ParseError(TELTAVANParser.LastName);
        }

        protected override void DoMiddleInitialOrName()
        {
            // Middle name is group 1 of its pattern on m_dlRecordGroup; a miss or blank value is
            // logged.
            var middleNameMatch = Regex.Match(m_dlRecordGroup, YBA.lby(16004));
            if (middleNameMatch.Success)
            {
                var sMiddleName = middleNameMatch.Groups[1].Value.Trim();

                if (!string.IsNullOrEmpty(sMiddleName))
                {
                    m_rawItemDictionary.Add(TELTAVANParser.MiddleName, sMiddleName);
                    return;
                }
            }
            LogTELTAVANParsing_ParseError(TELTAVANParser.MiddleName);
        }

        protected override void DoDOB()
        {
            // Runs only when YBA.Ubc(460) is false. The candidate joins the first named group, the
            // month and group 4, and the day group is used only to stand in for an impossible
            // month. For example, month "13" with day "05" uses "05", while month "13" with day
            // "20" is kept as is. Only a regex miss is logged; a candidate that TryParseExact
            // rejects is dropped without logging.
            if (!YBA.Ubc(460))
            {
                var dateMatch = Regex.Match(m_dlRecordGroup, YBA.lby(16042));
                if (dateMatch.Success)
                {
                    var datV5 = dateMatch.Groups[YBA.lby(15240)].Value;
                    var datMonth = dateMatch.Groups[YBA.lby(11078)].Value;
                    var datDay = dateMatch.Groups[YBA.lby(15252)].Value;
                    var datYear = dateMatch.Groups[4].Value;

                    var dataOut = datV5 + datMonth + datYear;

                    if (int.Parse(datMonth) > 12 && int.Parse(datDay) <= 12)
                    {
                        dataOut = datV5 + datDay + datYear;
                    }

                    if (DateTimeExtension.TryParseExact(dataOut, YBA.lby(7002), null, DateTimeStyles.None,
                        out var dtTemp))
                    {
                        m_rawItemDictionary.Add(TELTAVANParser.DateOfBirth, dtTemp.ToString(YBA.lby(7002)));
                        return;
                    }
                }
                else
                    LogTELTAVANParsing_ParseError(TELTAVANParser.DateOfBirth);
            }
        }

        protected override void DoAddressStreet()
        {
            // Street address is group 1 of its pattern, matched against the first record,
            // m_class2Type.
            var addressMatch = Regex.Match(m_class2Type, YBA.lby(16188));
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

        #endregion

        #endregion
    }
}
