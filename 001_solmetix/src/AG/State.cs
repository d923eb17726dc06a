/*
 * Holds one state's reference data for checking parsed licence fields: text identifiers, a numeric
 * ZIP range, and code lists. The Load methods fill the lists from AamvaParserResources text, one
 * entry per non-empty line, keyed by the prefix, so Prefix must be set before they run. The
 * constructor sets every string except the prefix to empty and every list to an empty instance, so
 * CheckZip and the list-based loader can run without null checks. HeightValueLength is worked out
 * from resource text on first read. SubfileDesignator is a plain field holder.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;
using System.Linq;
using System.Xml.Serialization;

namespace AG
{
    /// <summary>
    /// Class State has some danamic data
    /// </summary>
    class State
    {
        private string _iIN;
        private string _name;
        private string _prefix;
        private string _zipMin;
        private string _zipMax;
        private string _country;
        private List<ValidAAMVAPerYear> _validAAMVAVersionsPerYear = null;
        private List<string> _classificationCodes = null;
        private List<string> _restrictionCodes = null;
        private List<string> _endorsementsCodes = null;
        private List<string> _vehicleClassCodes = null;
        private int _lengthHeight;

        #region Get-Set
        public string IIN
        {
            get { return _iIN; }
            set { _iIN = value; }
        }
        
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Prefix
        {
            get { return _prefix; }
            set { _prefix = value; }
        }

        public string ZipMin
        {
            get { return _zipMin; }
            set { _zipMin = value; }
        }

        public string ZipMax
        {
            get { return _zipMax; }
            set { _zipMax = value; }
        }

        public string Country
        {
            get { return _country; }
            set { _country = value; }
        }

        public List<ValidAAMVAPerYear> ValidAAMVAVersionsPerYear
        {
            get { return _validAAMVAVersionsPerYear; }
            set { _validAAMVAVersionsPerYear = value; }
        }

        public List<string> ClassificationCodes
        {
            get { return _classificationCodes; }
            set { _classificationCodes = value; }
        }
        public List<string>RestrictionCodes
        {
            get { return _restrictionCodes; }
            set { _restrictionCodes = value; }
        }
        public List<string> EndorsementsCodes
        {
            get { return _endorsementsCodes; }
            set { _endorsementsCodes = value; }
        }

        public List<string> VehicleClassCodes
        {
            get { return _vehicleClassCodes; }
            set { _vehicleClassCodes = value; }
        }

        /// <summary>
        /// Zero means "not yet computed": the first read fills the value from resource text, and
        /// setting it back to 0 forces another lookup on the next read.
        /// </summary>
        public int HeightValueLength
        {
            get
            {
                if (_lengthHeight == 0)
                {
                    Init_HeightValueLength();
                }
                return _lengthHeight;
            }
            set { _lengthHeight = value; }
        }
        #endregion

        /// <summary>
        /// Falls back to 6 unless a resource line yields an integer. With no prefix, the resource
        /// text is never read.
        /// </summary>
        private void Init_HeightValueLength()
        {
            /// default
            _lengthHeight = 6;

            if (!string.IsNullOrEmpty(_prefix))
            {
                // The resource text is one entry per line and accepts both CRLF and LF endings.
                // Blank lines are dropped.
                var listOfStatesWithNumberLenghts = AamvaParserResources.HeightValueLength.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                if (listOfStatesWithNumberLenghts.Count > 0)
                {
                    // Takes the first line that starts with the upper-cased prefix. With a prefix
                    // "NY", a line "NY:5" is found; removing "NY:" leaves "5", which parses to 5.
                    var foundInList = listOfStatesWithNumberLenghts.Find(f => f.StartsWith(_prefix.ToUpper())); // start of string
                    // If no state line matches, the line starting with "All" is used with that
                    // word removed. If there is no such line, an empty string is used, which fails
                    // to parse and keeps 6.
                    if (string.IsNullOrEmpty(foundInList))
                        foundInList = (listOfStatesWithNumberLenghts.Find(f => f.StartsWith("All")) ?? "").Replace("All", "");

                    /// 6 is default
                    int height;
                    if (int.TryParse(foundInList.Replace(_prefix + ":", ""), out height))
                        _lengthHeight = height;
                }
            }
        }



        /// <summary>
        /// Checks the ZIP code against the ZipMin - ZipMax range of the state
        /// </summary>
        /// <param name="zip"> XX (3 or 5 or 9)</param>
        internal ResultOfCheckPostalCode CheckZip(string zip)
        {
            string[] arrayPostalCode;

            /// Only in this case we expand the desired ZIP to the format 00000-9999
            /// 5 -4 Digits
            if (!zip.Contains('-') && !string.IsNullOrEmpty(ZipMin) && !string.IsNullOrEmpty(ZipMax) && ZipMax.Equals(_zipMin) && zip.Length >= 6)
            {
                zip = zip.Substring(0, 5) + "-" + zip.Substring(5);
            }
            
            arrayPostalCode = zip.Split(new char[] { '-' });

            // Only a value with exactly one hyphen reaches the range check. For example, a plain
            // "98110" or "98110-2632-1" returns WrongPostalCodeFormat.
            if (arrayPostalCode.Length == 2) //examples : 98110-2632 , 070000000, 070900000
            {
                int zipNumber;
                // Only the part before the hyphen is compared with the range. The part after it is
                // never parsed.
                if (int.TryParse(arrayPostalCode[0], out zipNumber))
                {
                    int intZipMin;
                    int intZipMax;
                    // The bounds are inclusive. With ZipMin "98000" and ZipMax "99499",
                    // "98110-2632" gives 98110, which is inside the range, so the result is
                    // Success. Empty or non-numeric bounds give
                    // RangeOfPostalCodesNotSetForThisState.
                    if (int.TryParse(_zipMin, out intZipMin) && int.TryParse(_zipMax, out intZipMax))
                    {
                        if (@zipNumber >= intZipMin && @zipNumber <= intZipMax)
                            return ResultOfCheckPostalCode.Success;

                        return ResultOfCheckPostalCode.WrongPostalCode;
                    }
                    return ResultOfCheckPostalCode.RangeOfPostalCodesNotSetForThisState;
                }
                return ResultOfCheckPostalCode.WrongPostalCodeFormat;
            }
            return ResultOfCheckPostalCode.WrongPostalCodeFormat;
        }

        #region Load data from aamvaResources
        public void LoadAAMVAVersions()
        {
            // Each line is expected as a year and a versions string separated by a tab.
            var years = AamvaParserResources.GetValidAAMVAVersionsForState(_prefix).Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);

            if (years != null)
            {
                foreach (var year in years)
                {
                    var year_ValidVersions = year.Split('\t');
                    // Lines with fewer than two tab-separated fields are skipped. Fields after the
                    // second are ignored.
                    if (year_ValidVersions.Length >= 2)
                    {
                        try
                        {
                            // This appends rather than replaces, so calling the method twice adds
                            // every year again. A line whose year is not an integer is dropped by
                            // the catch below.
                            ValidAAMVAVersionsPerYear.Add(new ValidAAMVAPerYear { Year = int.Parse(year_ValidVersions[0]), ListOfValidVersions = year_ValidVersions[1] });
                        }
                        catch // or not integer if AAMV_VersionNumber
                        {
                            // ignore
                        }
                    }
                }
            }
        }
        public void LoadEndorsementsCodes()
        {
            // This replaces the whole list with one code per non-empty resource line. The same
            // pattern holds for the three loaders below.
            EndorsementsCodes = AamvaParserResources.GetEndorsementsCodeForState(_prefix).Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        public void LoadRestrictionCodes()
        {
            RestrictionCodes = AamvaParserResources.GetRestrictionCodeForState(_prefix).Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        public void LoadClassificationCodes()
        {
            ClassificationCodes = AamvaParserResources.GetClassificationCodeForState(_prefix).Split(new string[] {"\r\n", "\n"}, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        public void LoadVehicleClassCode()
        {
            VehicleClassCodes = AamvaParserResources.GetVehicleClassCodeForState(_prefix).Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }
        #endregion

        /// <summary>
        /// _prefix is left null, so HeightValueLength stays 6 and the Load methods pass null until
        /// Prefix is assigned.
        /// </summary>
        public State()
        {
            _iIN = "";
            _name = "";
            _zipMin = "";
            _zipMax = "";
            _country = "";
            _validAAMVAVersionsPerYear = new List<ValidAAMVAPerYear>();
            _classificationCodes = new List<string>();
            _restrictionCodes = new List<string>();
            _endorsementsCodes = new List<string>();
            _vehicleClassCodes = new List<string>();
        }
    }

    /// <summary>
    /// Plain public fields with no checks. The strings start empty, the integers at 0 and
    /// OffsetRight at false.
    /// </summary>
    public class SubfileDesignator
    {
        public SubfileDesignator()
        {
            TypeSubfile = "";
            Body = "";
        }
        public string TypeSubfile;
        public int Offset;
        public int Length;
        public string Body;
        public bool OffsetRight;
    }
}
