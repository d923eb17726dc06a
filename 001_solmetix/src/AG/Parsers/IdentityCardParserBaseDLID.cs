using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace AG.Parsers
{
    /// <summary>
    /// Base of the AG AAMVA DL/ID magnetic-stripe parsers. _buffer1 holds the card data, the piece
    /// starting ";636" (the parsers split on subfile tags, so _buffer0 and _buffer2 are the tags
    /// around it). The Get methods read its tracks: track 1 (jurisdiction, city, name, address),
    /// track 2 (licence number, expiry, birth date), track 3 (postal code, class, restrictions,
    /// endorsements, sex). Each adds its item or puts its name on the not exists list.
    /// </summary>
    abstract class IdentityCardParserBaseDLID
    {
        protected string _buffer0;
        protected string _buffer1;
        protected string _buffer2;
        protected Dictionary<string, string> _items;
        private List<string> _notExistsList;

        /// <summary>
        /// Restores the indent level passed in; the exception argument is not used.
        /// </summary>
        protected static void ResetDebugIndentLevel(int indentLevel, Exception ex)
        {
            Debug.IndentLevel = indentLevel;
        }

        protected void InitData()
        {
            _items = new Dictionary<string, string>();
            _notExistsList = new List<string>();
            _buffer0 = _buffer1 = _buffer2 = string.Empty;
        }

        protected void AddNotExistsList(string elementName)
        {
            _notExistsList.Add(elementName);
        }

        /// <summary>
        /// Three elements or more, the second starting with ';' and the AAMVA IIN prefix "636".
        /// </summary>
        protected virtual bool ValidateSplitBuffer(string[] splitBuffer)
        {
            if (splitBuffer.Length < 3 || !splitBuffer[1].StartsWith(";636"))
            {
                Debug.WriteLine(string.Format(@"{0}.Parse, split buffer (length {1}) has no "";636"" element 2.", GetType().FullName, splitBuffer.Length));
                return false;
            }
            return true;
        }

        protected ParserResult GetResult()
        {
            if (_items.Count > 0)
            {
                return new ParserResult(new IdentityCardPresenter(_items, ""), _items.Keys.ToArray(), _notExistsList.ToArray());
            }
            return null;
        }

        private void Get(string key, string value)
        {
            if (!string.IsNullOrEmpty(value)) _items.Add(key, value); else AddNotExistsList(key);
        }

        /// <summary>
        /// The keys are AAMVA element ids, which name the groups of the track patterns.
        /// </summary>
        private void Get(string buffer, string pattern, string key)
        {
            Get(key, FieldValueValidator.Find(buffer, pattern, key));
        }

        /// <summary>
        /// The licence number (track 2).
        /// </summary>
        protected virtual void GetFullName() { Get(_buffer1, FieldValueValidator.Track2Regex, Constants.Id.LicenceNumber); }
        protected void GetName() { Get(_buffer1, FieldValueValidator.Track1Regex, Constants.Id.FullName); }
        protected void GetFirstName() { Get(_buffer1, FieldValueValidator.Track1Regex, Constants.Id.FirstNameAndNames); }
        protected void GetMiddleName() { Get(_buffer1, FieldValueValidator.Track1Regex, Constants.Id.MiddleName); }
        protected void GetLastName() { Get(_buffer1, FieldValueValidator.Track1Regex, Constants.Id.SurName); }
        protected void GetNameSuffix() { Get(_buffer1, FieldValueValidator.Track1Regex, Constants.Id.NameSuffix); }
        protected void GetAddress() { Get(_buffer1, FieldValueValidator.Track1Regex, Constants.Id.Address); }
        protected void GetCity() { Get(_buffer1, FieldValueValidator.Track1Regex, Constants.Id.City); }
        protected void GetState() { Get(_buffer1, FieldValueValidator.Track1Regex, Constants.Id.State); }
        protected void GetDOB() { Get(_buffer1, FieldValueValidator.Track2Regex, Constants.Id.DOB); }
        protected void GetExpirationDate() { Get(Constants.Id.DateOfExpiration, FieldValueValidator.ExpirationDate(_buffer1, Yn.Configure.GetTeltavanYearBucket())); }
        protected void GetPostCode() { Get(_buffer1, FieldValueValidator.Track3Regex, Constants.Id.PostCode); }
        protected void GetDocumentClass() { Get(_buffer1, FieldValueValidator.Track3Regex, Constants.Id.DocumentClass); }
        protected void GetRestrictions() { Get(_buffer1, FieldValueValidator.Track3Regex, Constants.Id.Restrictions); }
        protected void GetEndorsements() { Get(_buffer1, FieldValueValidator.Track3Regex, Constants.Id.Endorsements); }
        protected void GetSex() { Get(_buffer1, FieldValueValidator.Track3Regex, Constants.Id.Sex); }

        /// <summary>
        /// The stripe names no document type, so it goes on the not exists list.
        /// </summary>
        protected void GetDocumentID() { AddNotExistsList(Constants.Id.DocumentID); }
    }
}
