/*
 * Reads one magnetic-stripe track record into a set of named fields. Parse splits the raw text
 * with a regex and keeps exactly one non-trivial segment whose start passes IsValidRawData. It
 * stores that segment in m_class2Type, the state every extractor then reads instead of taking a
 * parameter. The extractors run in a fixed order and add entries to m_rawItemDictionary. Several
 * of them match one shared pattern and cut fixed-width slices from its named group, so the offsets
 * quoted below are positions in that group. GetParserResult turns the collected entries into the
 * result, and any exception yields null.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using AG;
using Yn;
using zS;


namespace MagneticStripe
{
    [DriverLicenseMagneticStripeParser("AAMVA DL/ID 2000", Priority = 2, Guid = "{C6314828-E84B-4DEC-AD3D-59E0242E085F}")]
    [System.ComponentModel.LicenseProviderAttribute(typeof(TALNOZO.jBN))]

    internal sealed class Aamva2000TrackParser : AbstractDLParser, DocumentParsing.IDocumentParser
    {
        /// <summary>
        /// Returns null, rather than throwing, when the text does not reduce to exactly one valid
        /// segment or when any extractor throws. Otherwise it returns the result built from
        /// whatever fields were found.
        /// </summary>
        public ParserResult Parse(string rawText, string path)
        {
            ValidateDebugLevel();

            try
            {
                // Drops pieces of one character or less, and pieces that are empty once two given
                // strings are removed, so separators and padding never count as segments.
                var segments =
                    Regex.Split(rawText, oBd.YBA.lby(10618))
                         .Where(a => a.Length > 1)
                         .Where(b => !string.IsNullOrEmpty(b.Replace(oBd.YBA.lby(5378), "").Replace(oBd.YBA.lby(3596), "")))
                         .ToArray();

                // Two or more segments are rejected here. Zero segments reach IsValidRawData,
                // which also rejects them, so only a single segment gets through.
                if (segments.Length > 1 || !IsValidRawData(segments))
                {
                    IdParser.IdCardParser.LogMessage(string.Format(oBd.YBA.lby(18850), GetType().FullName, segments.Length));
                    return null;
                }

                // This must be set before any extractor runs, because each of them reads
                // m_class2Type.
                m_class2Type = segments[0];

                // Each extractor reads m_class2Type and adds at most one entry to
                // m_rawItemDictionary. A throw from any of them, such as int.Parse on non-digits,
                // falls to the catch and discards the whole result.
                DoLicenseNumber();
                ParseJurisdictionHeader();
                DoCountryResidence();
                DoDOB();
                DoCardNumber();
                DoAddressStreet();
                DoAddress();
                DoExpirationDate();
                DoPostalCode();
                DoGender();
                DoLastName();
                DoFirstName();
                DoOptionalData();
                DoEyeColor();
                DoHeight();
                DoHairColor();
                DoWeight();

                return GetParserResult();
            }
            catch (Exception ex)
            {
                IdParser.IdCardParser.LogMessage(string.Format(oBd.YBA.lby(15444), GetType().FullName, ex));
                LogParseException(System.Diagnostics.Debug.IndentLevel, ex);
                return null;
            }
        }

        /// <summary>
        /// Zero segments are logged and rejected. Otherwise only the first segment's prefix
        /// decides, and Parse has already ensured there is just one segment.
        /// </summary>
        protected override bool IsValidRawData(string[] segments)
        {
            if (segments.Length < 1)
            {
                IdParser.IdCardParser.LogMessage(string.Format(oBd.YBA.lby(16930), GetType().FullName, segments.Length));
                return false;
            }

            // The first segment must begin with the same prefix that DoCardNumber stores as its code.
            if (!segments[0].StartsWith(oBd.YBA.lby(18940)))
                return false;

            // The log shows at most the first two characters, so Substring cannot throw on a
            // shorter segment.
            IdParser.IdCardParser.LogMessage(GetType().FullName + oBd.YBA.lby(18948) + (segments[0].Length >= 2 ? segments[0].Substring(0, 2) : segments[0]) + oBd.YBA.lby(19018));
            return true;
        }

        #region parsers

        /// <summary>
        /// Takes year, month, alternate month and day from groups 1 to 4. A failed pattern or a
        /// failed date parse is logged as missing, but a rejected month or year returns quietly
        /// without logging.
        /// </summary>
        protected override void DoExpirationDate()
        {
            //date of expiry
            var match = Regex.Match(m_class2Type, oBd.YBA.lby(19046));

            if(match.Success)
            {
            string year = match.Groups[1].Value;
            string month = match.Groups[2].Value;
            string altMonth = match.Groups[3].Value;
            string day = match.Groups[4].Value;

            // int.Parse throws on a non-numeric month, which ends the whole parse through the
            // catch in Parse.
            int iMonth = int.Parse(month);

            // Rejects month 0, year 0, and any month above 12 other than 77, 88 or 99. For
            // example, month 13 returns here while 88 continues.
            if (int.Parse(month) == 0 || int.Parse(year) == 0 || iMonth > 12 && iMonth != 77 && iMonth != 88 && iMonth != 99)
                return;
            
            int year2;
            if (Int32.TryParse(year, out year2))
            {
                GregorianCalendar cal = new GregorianCalendar();
                // The configured limit is applied only inside 99 to 9999, the range
                // GregorianCalendar accepts for TwoDigitYearMax. Outside that range the calendar's
                // default limit stays.
                if (IdParser.IdCardParser.GetTwoDigitYearMax() >= 99 && IdParser.IdCardParser.GetTwoDigitYearMax() <= 9999)
                    cal.TwoDigitYearMax = IdParser.IdCardParser.GetTwoDigitYearMax();
                // Two-digit years land in the century ending at TwoDigitYearMax: with 2049, 25
                // becomes 2025 and 60 becomes 1960. A four-digit year comes back unchanged.
                int fullYear = cal.ToFourDigitYear(year2);
                year = fullYear.ToString();
            }
            else
            {
                int century = DateTime.Now.Year / 100;
                year = century.ToString() + year;
            }            

            // For this month code the document is treated as never expiring, so DateTime.MaxValue
            // is stored in the shared date format.
            if(month == oBd.YBA.lby(14356))
            {
                m_rawItemDictionary.Add(FieldKeys.ExpirationDate, DateTime.MaxValue.ToString(oBd.YBA.lby(7002)));
                return;
            }
            else if(month == oBd.YBA.lby(14364))
            {
                DateTime dt;
                // The text 1 is appended after the alternate month, as in 2025 + 03 + 1 giving
                // 2025031. A successful parse is moved forward one month before it is stored.
                if (DateTimeExtension.TryParseExact(year + altMonth + 1, oBd.YBA.lby(7002), null, System.Globalization.DateTimeStyles.None, out dt))
                {
                    dt = dt.AddMonths(1);
                    m_rawItemDictionary.Add(FieldKeys.ExpirationDate, dt.ToString(oBd.YBA.lby(7002)));
                    return;
                }
            }
            else if(month == oBd.YBA.lby(14372))
            {
                // For this code the alternate month replaces the month, and the day is checked
                // against that month before parsing.
                day = DateTimeExtension.ValidateDaysInMonth(year, altMonth, day);

                DateTime dt;
                if (DateTimeExtension.TryParseExact(year + altMonth + day, oBd.YBA.lby(7002), null, System.Globalization.DateTimeStyles.None, out dt))
                {
                    m_rawItemDictionary.Add(FieldKeys.ExpirationDate, dt.ToString(oBd.YBA.lby(7002)));
                    return;
                }
                }
            else
                {
                    // Ordinary months use the month group directly, again checking the day against
                    // the month first.
                    day = DateTimeExtension.ValidateDaysInMonth(year, month, day);

                    DateTime dt;
                    if (DateTimeExtension.TryParseExact(year + month + day, oBd.YBA.lby(7002), null, System.Globalization.DateTimeStyles.None, out dt))
                    {
                        m_rawItemDictionary.Add(FieldKeys.ExpirationDate, dt.ToString(oBd.YBA.lby(7002)));
                        return;
                    }
                }
                    
            }

            // Reached when the pattern fails or the chosen date text does not parse.
            LogTELTAVANParsing_ParseError(FieldKeys.ExpirationDate);
        }

        /// <summary>
        /// Sex is the single character at offset 18 of the named group, and a blank there is logged
        /// as missing.
        /// </summary>
        protected override void DoGender()
        {
            //Gender
            Match match = Regex.Match(m_class2Type, oBd.YBA.lby(19148));

            if (match.Success)
            {
                
                string field = match.Groups[oBd.YBA.lby(14714)].Value;

                if (field.Length > 18)
                {
                    var val = field.Substring(18, 1).Trim();
                            if (!string.IsNullOrEmpty(val))
                    {
                                m_rawItemDictionary.Add(FieldKeys.Gender, val);
                        return;
                    }
                }
            }

            LogTELTAVANParsing_ParseError(FieldKeys.Gender);
        }

        private void DoEyeColor()
        {
            //eyes
            Match match = Regex.Match(m_class2Type, oBd.YBA.lby(19148));

            if (match.Success)
            {
                // Eye colour is read from offsets 19 to 21 and must match the colour pattern. Unlike sex, a
                // missing value here is not reported through LogTELTAVANParsing_ParseError.
                string field = match.Groups[oBd.YBA.lby(14714)].Value;

                if (field.Length > 19)
                {
                    var val = field.Substring(19,3).Trim();

                    if (!string.IsNullOrEmpty(val) && Regex.IsMatch(val, FieldValueValidator.ColorRegex))
                    {
                        m_rawItemDictionary.Add(FieldKeys.EyeColor, val);
                        return;
                    }
                }
            }
        }

        private void DoHeight()
        {
            //Height
            Match match = Regex.Match(m_class2Type, oBd.YBA.lby(19148));

            if (match.Success)
            {
                // Height is read from offsets 22 to 24 and must be digits. It is not reported as
                // missing when absent.
                string field = match.Groups[oBd.YBA.lby(14714)].Value;

                if (field.Length > 22)
                {
                    var val = field.Substring(22, 3).Trim();
                    if (!string.IsNullOrEmpty(val) && Regex.IsMatch(val, FieldValueValidator.DigitalGroupRegex))
                    {
                        m_rawItemDictionary.Add(FieldKeys.Height, val);
                        return;
                    }
                }
            }
        }

        protected override void DoHairColor()
        {
            //Hair
            Match match = Regex.Match(m_class2Type, oBd.YBA.lby(19148));

            if (match.Success)
            {
                // Hair colour is read from offsets 28 to 30 and must match the colour pattern.
                string field = match.Groups[oBd.YBA.lby(14714)].Value;

                if (field.Length > 28)
                {
                    var val = field.Substring(28, 3).Trim();
                    if (!string.IsNullOrEmpty(val) && IsValidHairColor(val))
                    {
                        m_rawItemDictionary.Add(FieldKeys.HairColor, val);
                        return;
                    }
                }
            }
        }

        protected override void DoWeight()
        {
            //Weight
            Match match = Regex.Match(m_class2Type, oBd.YBA.lby(19148));

            if (match.Success)
            {
                // Weight is read from offsets 25 to 27 and must be digits.
                string field = match.Groups[oBd.YBA.lby(14714)].Value;

                if (field.Length > 25)
                {
                    var val = field.Substring(25, 3).Trim();
                    if (!string.IsNullOrEmpty(val) && Regex.IsMatch(val, FieldValueValidator.DigitalGroupRegex))
                    {
                        m_rawItemDictionary.Add(FieldKeys.Weight, val);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Last name is offsets 14 to 17, trimmed. An empty value is not logged.
        /// </summary>
        protected override void DoLastName()
        {
            //last name
            Match match = Regex.Match(m_class2Type, oBd.YBA.lby(19148));

            if (match.Success)
            {
                string field = match.Groups[oBd.YBA.lby(14714)].Value;

                if (field.Length > 14)
                {
                    var val = field.Substring(14, 4).Trim();

                    if (!string.IsNullOrEmpty(val))
                    {
                        m_rawItemDictionary.Add(FieldKeys.LastName, val);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// First name is the ten characters from offset 4, trimmed. An empty value is not logged.
        /// </summary>
        protected override void DoFirstName()
        {
            //first name
            Match match = Regex.Match(m_class2Type, oBd.YBA.lby(19148));

            if (match.Success)
            {
                string field = match.Groups[oBd.YBA.lby(14714)].Value;

                if (field.Length > 4)
                {
                    var val = field.Substring(4,10).Trim();

                    if(!string.IsNullOrEmpty(val))
                    {
                        m_rawItemDictionary.Add(FieldKeys.FirstName, val);
                            return;
                    }
                }
            }
        }

        /// <summary>
        /// Optional data is the two characters at offsets 2 and 3, and here an empty value is
        /// logged as missing.
        /// </summary>
        private void DoOptionalData()
        {
            Match match = Regex.Match(m_class2Type, oBd.YBA.lby(19148));

            if (match.Success)
            {
                string field = match.Groups[oBd.YBA.lby(14714)].Value;

                if (field.Length > 2)
                {

                    var val = field.Substring(2,2).Trim();

                    if (!string.IsNullOrEmpty(val))

                    {
                        m_rawItemDictionary.Add(FieldKeys.OptionalData, val);
                        return;
                    }
                }
            }

            LogTELTAVANParsing_ParseError(FieldKeys.OptionalData);
        }

        /// <summary>
        /// Takes group 1 of its own pattern, trimmed, and stores it under its own key string rather
        /// than a FieldKeys constant.
        /// </summary>
        private void DoLicenseNumber()
        {
            Match match = Regex.Match(m_class2Type, oBd.YBA.lby(19250));

            if (match.Success)
            {
                var value = match.Groups[1].Value.Trim();
                if (!string.IsNullOrEmpty(value))
                {
                    m_rawItemDictionary.Add(oBd.YBA.lby(2448), value);
                    return;
                }
            }

            LogTELTAVANParsing_ParseError(FieldKeys.Nationality);
        }

        /// <summary>
        /// Group 1 is stored without trimming, so spaces captured by the pattern are kept.
        /// </summary>
        private void DoAddress()
        {
            Match match = Regex.Match(m_class2Type, oBd.YBA.lby(19318));

            if (match.Success)
            {
                string value = match.Groups[1].Value;

                if (!string.IsNullOrEmpty(value))
                {
                    m_rawItemDictionary.Add(FieldKeys.Address1, value);
                    return;
                }
            }

            LogTELTAVANParsing_ParseError(FieldKeys.Address1);
        }

        protected override void DoPostalCode()
        {
                Match match = Regex.Match(m_class2Type, oBd.YBA.lby(19358));

                if (match.Success)
                {
                string postalCode = match.Groups[oBd.YBA.lby(8946)].Value.Trim();

                if (!string.IsNullOrEmpty(postalCode))
                {
                    // A nine-character code gets the separator inserted after its fifth character:
                    // 123456789 becomes 12345, then the separator, then 6789. Codes of other
                    // lengths are stored trimmed but otherwise unchanged.
                    if (postalCode.Length == 9)
                        postalCode = postalCode.Insert(5, oBd.YBA.lby(6996) /*probably a valid zip, insert hyphen for consistency*/);

                    m_rawItemDictionary.Add(FieldKeys.PostalCode, postalCode);
                        return;
                        }
                }

                LogTELTAVANParsing_ParseError(FieldKeys.PostalCode);
        }

        private void DoCardNumber()
        {
            // The code stored here is the same prefix that IsValidRawData requires, so it is present on every
            // record that reaches this point.
            if (m_class2Type.StartsWith(oBd.YBA.lby(18940)))
            {
                string code = oBd.YBA.lby(18940);
                m_rawItemDictionary.Add(FieldKeys.CardNumber, code);
                return;
            }

            LogTELTAVANParsing_ParseError(FieldKeys.CardNumber);
        }

        /// <summary>
        /// Builds the birth date from the named year, month and alternate-month groups plus group 4
        /// for the day. It is re-formatted in the same format as the expiry date.
        /// </summary>
        protected override void DoDOB()
        {
            //date of birth
            Match match = Regex.Match(m_class2Type, oBd.YBA.lby(19462));

            if (match.Success)
            {
                string year = match.Groups[oBd.YBA.lby(15240)].Value;
                string month = match.Groups[oBd.YBA.lby(11078)].Value;
                string altMonth = match.Groups[oBd.YBA.lby(15252)].Value;
                string day = match.Groups[4].Value;
                string rawDate = year + month + day;
                
                // When the month is above 12 but the alternate month is 12 or less, the alternate
                // month is used: month 13 with alternate 05 gives year + 05 + day. The alternate
                // month is parsed only in that case, and non-digits make Int32.Parse throw, ending
                // the parse through the catch in Parse.
                if (Int32.Parse(month) > 12 && Int32.Parse(altMonth) <= 12)
                    rawDate = year + altMonth + day;
                
                DateTime output;
                //Try to parse the extracted raw date
                if (DateTimeExtension.TryParseExact(rawDate, oBd.YBA.lby(7002), null, System.Globalization.DateTimeStyles.None, out output))
                {
                    m_rawItemDictionary.Add(FieldKeys.Birthdate, output.ToString(oBd.YBA.lby(7002)));
                    return;
                }
            }

            // Logged as missing when the pattern fails or the assembled date does not parse.
            LogTELTAVANParsing_ParseError(FieldKeys.Birthdate);
        }

        #endregion

        public Aamva2000TrackParser()
        {
            EBU.TBZ.SLV0fFIsptsZtjvFft17();
        }

        /// <summary>
        /// License validation runs once per type, before the first construction by way of the Parse
        /// path. A failure prevents the type from initialising.
        /// </summary>
        static Aamva2000TrackParser()
        {
            System.ComponentModel.LicenseManager.Validate(typeof(Aamva2000TrackParser));
        }
    }
}
