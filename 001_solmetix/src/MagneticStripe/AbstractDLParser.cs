using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using AG;
using Yn;

namespace MagneticStripe
{
    /// <summary>
    /// Base of the AAMVA DL/ID 2000 parsers that split the stripe into m_class2Type (track 1:
    /// jurisdiction, city, name, address), m_dlRecordGroup (track 2: licence number, expiry, birth
    /// date) and m_ansiData (track 3: postal code, sex, weight, hair). Each Do method adds its item
    /// or logs it as missing; the keys are AAMVA element ids, which name the groups of the track
    /// patterns.
    /// </summary>
    internal abstract class AbstractDLParser
    {
        protected string m_class2Type;
        protected string m_dlRecordGroup;
        protected string m_ansiData;
        protected Dictionary<string, string> m_rawItemDictionary;
        protected bool m_isSupportedJurisdiction;
        /// <summary>
        /// 1: the licence number is also read from the DL record group.
        /// </summary>
        protected int extractDocumentDataFromDL;
        private List<string> m_missingItems;

        /// <summary>
        /// Starts a parse: empty items and record types.
        /// </summary>
        protected void ValidateDebugLevel()
        {
            m_rawItemDictionary = new Dictionary<string, string>();
            m_missingItems = new List<string>();
            m_class2Type = m_dlRecordGroup = m_ansiData = string.Empty;
            m_isSupportedJurisdiction = false;
        }

        protected static void LogParseException(int indentLevel, Exception e)
        {
            Debug.IndentLevel = indentLevel;
        }

        protected void LogTELTAVANParsing_ParseError(string key)
        {
            m_missingItems.Add(key);
            Configure.WriteError(GetType().FullName + " could not parse " + key);
        }

        /// <summary>
        /// The record group starts with ';' and the AAMVA IIN prefix "636".
        /// </summary>
        protected virtual bool IsValidRawData(string[] rawElements)
        {
            return rawElements.Length > 1 && rawElements[1].StartsWith(";636");
        }

        protected ParserResult GetParserResult()
        {
            if (m_rawItemDictionary.Count == 0) return null;
            return new ParserResult(new IdentityCardPresenter(m_rawItemDictionary, ""), m_rawItemDictionary.Keys.ToArray(), m_missingItems.ToArray());
        }

        private void Add(string key, string value)
        {
            if (!string.IsNullOrEmpty(value)) m_rawItemDictionary.Add(key, value); else LogTELTAVANParsing_ParseError(key);
        }

        private void Add(string record, string pattern, string key)
        {
            Add(key, FieldValueValidator.Find(record, pattern, key));
        }

        /// <summary>
        /// Reads the jurisdiction of track 1; a parse goes on only for a jurisdiction it names.
        /// </summary>
        protected void ParseJurisdictionHeader()
        {
            Add(m_class2Type, FieldValueValidator.Track1Regex, TELTAVANParser.State);
            m_isSupportedJurisdiction = m_rawItemDictionary.ContainsKey(TELTAVANParser.State);
            if (extractDocumentDataFromDL == 1) Add(m_dlRecordGroup, FieldValueValidator.Track2Regex, TELTAVANParser.DocumentNumber);
        }

        protected virtual void DoDriverName() { Add(m_class2Type, FieldValueValidator.Track1Regex, TELTAVANParser.DriverName); }
        protected virtual void DoLastName() { Add(m_class2Type, FieldValueValidator.Track1Regex, TELTAVANParser.LastName); }
        protected virtual void DoFirstName() { Add(m_class2Type, FieldValueValidator.Track1Regex, TELTAVANParser.FirstName); }
        protected virtual void DoMiddleInitialOrName() { Add(m_class2Type, FieldValueValidator.Track1Regex, TELTAVANParser.MiddleName); }
        protected virtual void DoAddressStreet() { Add(m_class2Type, FieldValueValidator.Track1Regex, TELTAVANParser.Address1Street1); }
        protected virtual void DoAddressCity() { Add(m_class2Type, FieldValueValidator.Track1Regex, TELTAVANParser.City); }
        protected virtual void DoDOB() { Add(m_dlRecordGroup, FieldValueValidator.Track2Regex, TELTAVANParser.DateOfBirth); }
        protected virtual void DoExpirationDate() { Add(TELTAVANParser.ExpirationDate, FieldValueValidator.ExpirationDate(m_dlRecordGroup, Configure.GetTeltavanYearBucket())); }
        protected virtual void DoPostalCode() { Add(m_ansiData, FieldValueValidator.Track3Regex, TELTAVANParser.PostalCode); }
        protected virtual void DoGender() { Add(m_ansiData, FieldValueValidator.Track3Regex, TELTAVANParser.Gender); }
        protected virtual void DoWeight() { Add(m_ansiData, FieldValueValidator.Track3Regex, TELTAVANParser.Weight); }

        /// <summary>
        /// Optional, as the overrides treat it: added only when valid.
        /// </summary>
        protected virtual void DoHairColor()
        {
            var hair = FieldValueValidator.Find(m_ansiData, FieldValueValidator.Track3Regex, TELTAVANParser.HairColor);
            if (IsValidHairColor(hair)) m_rawItemDictionary.Add(TELTAVANParser.HairColor, hair);
        }

        /// <summary>
        /// The standard tracks carry no residence, issuing country, race or birth place: residence
        /// is logged as missing, the other three are optional.
        /// </summary>
        protected virtual void DoCountryResidence() { LogTELTAVANParsing_ParseError(TELTAVANParser.CountryResidence); }
        protected virtual void DoCountryIssuer() { }
        protected virtual void DoRace() { }
        protected virtual void DoBrithPlaceState() { }

        /// <summary>
        /// Residence: one letter or digit; the others: AAMVA letter codes of two or three letters.
        /// </summary>
        protected bool IsValidCountryResidence(string s) { return Regex.IsMatch(s, "^[A-Z0-9]$"); }
        protected bool IsValidCountryIssuer(string s) { return Regex.IsMatch(s, "^[A-Z]{2,3}$"); }
        protected bool IsValidRace(string s) { return Regex.IsMatch(s, "^[A-Z]{2,3}$"); }
        protected bool IsValidBrithPlaceState(string s) { return Regex.IsMatch(s, "^[A-Z]{2,3}$"); }
        protected bool IsValidHairColor(string s) { return Regex.IsMatch(s, FieldValueValidator.ColorRegex); }
    }
}
