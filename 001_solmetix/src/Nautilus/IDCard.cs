/*
 * Parses a raw driver-license track string into an AamvaCard and exposes its fields as string
 * properties to .NET and COM callers. ExtractInfo must run first: it stores the input in
 * _entireTrack, keeps the parse verdict in _validation and copies the parsed card into _aamvaCard,
 * which every field getter then reads. Most getters also check IsLicenseValid on each read and
 * return Resources.ocB() instead of card data when it fails. SaveToFile writes whatever Text holds
 * at the time, which after a failed parse may be an error report.
 */
#define TRACE
using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Nautilus
{
    /// <summary>
    /// The fixed Guid and ComVisible keep the class reachable from COM under a stable identity, and
    /// the LicenseProvider attribute names the provider that LicenseManager.Validate uses in the
    /// static constructor.
    /// </summary>
    [Guid("FD624473-3335-42D9-B0FE-74955FF7103C")]
    [LicenseProvider(typeof(TALNOZO.jBN))]
    [ComVisible(true)]
    public class DriverLicense : ICanValidateDriverLicense
    {
        /// <summary>
        /// Null until a parse succeeds; a later failed parse leaves the previous card here, so
        /// getters keep returning its values.
        /// </summary>
        AG.AamvaCard _aamvaCard ;
        /// <summary>
        /// Set on every parse that reaches the parser's result, including null when no card came
        /// back, so IsValid and Errors describe only the latest attempt.
        /// </summary>
        AG.ValidationCode _validation;

        /// <summary>
        /// Holds the raw input, or the exception report after a caught failure; SaveToFile writes
        /// this value.
        /// </summary>
        string _entireTrack;
        /// <summary>
        /// Backs only the obsolete KeyboardReader property; nothing else in the class reads it.
        /// </summary>
        bool _KeyboardReader;

        /// <summary>
        /// The static constructor has already run its license check before this body executes.
        /// </summary>
        public DriverLicense()
        {
            EBU.TBZ.SLV0fFIsptsZtjvFft17();
        }

        /// <summary>
        /// Runs once per AppDomain before first use. If LicenseManager.Validate throws, the
        /// exception surfaces as a TypeInitializationException and every later use of DriverLicense fails
        /// the same way.
        /// </summary>
        static DriverLicense()
        {
            LicenseManager.Validate(typeof(DriverLicense));
        }

        /// <summary>
        /// Returns true only when a card was parsed and copied; on a false return the card fields
        /// are not refreshed.
        /// </summary>
        public bool ExtractInfo(string entireTrack)
        {
            try
            {
                // Stored before parsing, so Text holds the input even when the parser returns
                // null.
                _entireTrack = entireTrack;
                var card = IdParser.IdCardParser.Parse(entireTrack, null);
                _validation = card == null ? null : card.ValidationCode;
                // Because TRACE is defined above, this call is compiled in and writes its line
                // only when the parser found no card.
                Trace.WriteLineIf(card == null, oBd.YBA.lby(41760), oBd.YBA.lby(41770));
                if (card == null)
                {
                    return false;
                }
                // Copies the presenter's properties into a new AamvaCard so later getters do not
                // depend on the parser's object.
                _aamvaCard = AG.SmartCopy.CopyProperties<AG.AamvaCard>(card.IdentityCardPresenter);
                return true;
            }
            catch (Exception ex)
            {
                // Replaces the stored input with the message and stack trace, so after an
                // exception Text no longer holds the track; _validation may already hold this
                // parse's verdict if the failure came during the copy.
                _entireTrack = ex.Message + oBd.YBA.lby(41786);
                _entireTrack += ex.StackTrace;
                return false;
            }
        }

        public string Text { get { return _entireTrack; } set { _entireTrack = value; } }
        /// <summary>
        /// LPStr marshals the returned path to COM callers as an ANSI string.
        /// </summary>
        [return: MarshalAs(UnmanagedType.LPStr)]
        public string SaveToFile(string fileName)
        {
            // A null or empty name falls back to Path.GetTempFileName, which creates an empty temp
            // file whose path is then overwritten and returned.
            if (string.IsNullOrEmpty(fileName))
            {
                fileName = Path.GetTempFileName();
            }
            // ASCII encoding turns any non-ASCII character into '?', and a null _entireTrack makes
            // GetBytes throw ArgumentNullException.
            var s = Encoding.ASCII.GetBytes(_entireTrack);
            File.WriteAllBytes(fileName, s);
            return fileName;
        }
        /// <summary>
        /// With error set to true, any compiled use of this property fails to build.
        /// </summary>
        [Obsolete("Obsolete.", true)]
        public bool KeyboardReader { get { return _KeyboardReader; } set { _KeyboardReader = value; } }

        #region Properties

        [DataElement(DataElementCategory.DocumentInfo)]
        public string Specification { get { return IsLicenseValid() ? _aamvaCard.Specification : Nautilus.Properties.Resources.ocB(); } }

        /// <summary>
        /// Evaluated again on every gated getter call rather than cached.
        /// </summary>
        private bool IsLicenseValid() => ne8.Reb.mpZ().iee() == LeN.XeU.Valid;

        /// <summary>
        /// FullName, MiddleName, LastName and FirstName skip the IsLicenseValid check and read
        /// _aamvaCard directly, so they throw NullReferenceException if no card was ever parsed.
        /// </summary>
        [DataElement(DataElementCategory.CustomerInfo)]
        [Mandatory]
        public string FullName { get { return _aamvaCard.FullName; } }
        [DataElement(DataElementCategory.CustomerInfo)]
        public string MiddleName { get { return _aamvaCard.MiddleName; } }
        [Mandatory]
        [DataElement(DataElementCategory.CustomerAddress)]
        public string Address1 { get { return IsLicenseValid() ? _aamvaCard.Address1 : Nautilus.Properties.Resources.ocB(); } }
        [DataElement(DataElementCategory.CustomerAddress)]
        public string Address2 { get { return IsLicenseValid() ? _aamvaCard.Address2 : Nautilus.Properties.Resources.ocB(); } }
        [DataElement(DataElementCategory.CustomerAddress)]
        [Mandatory]
        public string City { get { return IsLicenseValid() ? _aamvaCard.City : Nautilus.Properties.Resources.ocB(); } }
        [DataElement(DataElementCategory.CustomerAddress)]
        [Mandatory]
        public string JurisdictionCode { get { return IsLicenseValid() ? _aamvaCard.JurisdictionCode : Nautilus.Properties.Resources.ocB(); } }
        [Mandatory]
        [DataElement(DataElementCategory.CustomerAddress)]
        public string PostalCode { get { return IsLicenseValid() ? _aamvaCard.PostalCode : Nautilus.Properties.Resources.ocB(); } }

        [Mandatory]
        [DataElement(DataElementCategory.DocumentInfo)]
        public string LicenseNumber { get { return IsLicenseValid() ? _aamvaCard.LicenseNumber : Nautilus.Properties.Resources.ocB(); } }
        /// <summary>
        /// Three outcomes: ocB() when the license check fails, an empty string when the card has no
        /// date, otherwise the date formatted with the oBd.YBA.lby(6684) pattern, shared with
        /// Birthdate and IssueDate.
        /// </summary>
        [Mandatory]
        [DataElement(DataElementCategory.DocumentInfo)]
        public string ExpirationDate { get { return IsLicenseValid() ? _aamvaCard.ExpirationDate.HasValue ? _aamvaCard.ExpirationDate.Value.ToString(oBd.YBA.lby(6684)) : string.Empty : Nautilus.Properties.Resources.ocB(); } }

        [Mandatory]
        [DataElement(DataElementCategory.CustomerInfo)]
        public string Birthdate { get { return IsLicenseValid() ? _aamvaCard.Birthdate.HasValue ? _aamvaCard.Birthdate.Value.ToString(oBd.YBA.lby(6684)) : string.Empty : Nautilus.Properties.Resources.ocB(); } }

        [Mandatory]
        [DataElement(DataElementCategory.CustomerPhysicalDescription)]
        public string Gender { get { return IsLicenseValid() ? _aamvaCard.Gender : Nautilus.Properties.Resources.ocB(); } }

        [DataElement(DataElementCategory.DocumentInfo)]
        public string IssueDate { get { return IsLicenseValid() ? _aamvaCard.IssueDate.HasValue ? _aamvaCard.IssueDate.Value.ToString(oBd.YBA.lby(6684)) : string.Empty : Nautilus.Properties.Resources.ocB(); } }

        [Mandatory]
        [DataElement(DataElementCategory.DocumentInfo)]
        public string IssuedBy { get { return IsLicenseValid() ? _aamvaCard.IssuedBy : Nautilus.Properties.Resources.ocB(); } }

        [DataElement(DataElementCategory.CustomerInfo)]
        [Mandatory]
        public string LastName { get { return _aamvaCard.LastName; } }
        [Mandatory]
        [DataElement(DataElementCategory.CustomerInfo)]
        public string FirstName { get { return _aamvaCard.FirstName; } }

        /// <summary>
        /// The verdict of the last parse; null when it reached none.
        /// </summary>
        public bool? IsValid { get { return _validation == null ? null : _validation.IsValid; } }
        /// <summary>
        /// Null under the same condition as IsValid.
        /// </summary>
        public string[] Errors { get { return _validation == null ? null : _validation.Errors; } }

        [DataElement(DataElementCategory.CustomerPhysicalDescription)]
        public string EyeColor { get { return IsLicenseValid() ? _aamvaCard.EyeColor : Nautilus.Properties.Resources.ocB(); } }
        [DataElement(DataElementCategory.CustomerPhysicalDescription)]
        public string Height { get { return IsLicenseValid() ? _aamvaCard.Height : Nautilus.Properties.Resources.ocB(); } }

        /// <summary>
        /// Exposes the card's CountryCode under the name Country.
        /// </summary>
        [DataElement(DataElementCategory.DocumentInfo)]
        public string Country { get { return IsLicenseValid() ? _aamvaCard.CountryCode : Nautilus.Properties.Resources.ocB(); } }

        [DataElement(DataElementCategory.CustomerPhysicalDescription)]
        public string WeightLBS { get { return IsLicenseValid() ? _aamvaCard.WeightLBS : Nautilus.Properties.Resources.ocB(); } }
        [DataElement(DataElementCategory.CustomerPhysicalDescription)]
        public string WeightKG { get { return IsLicenseValid() ? _aamvaCard.WeightKG : Nautilus.Properties.Resources.ocB(); } }

        [Mandatory]
        [DataElement(DataElementCategory.DocumentInfo)]
        public string IIN { get { return IsLicenseValid() ? _aamvaCard.IIN : Nautilus.Properties.Resources.ocB(); } }

        [DataElement(DataElementCategory.CustomerPhysicalDescription)]
        public string Race { get { return IsLicenseValid() ? _aamvaCard.Race : Nautilus.Properties.Resources.ocB(); } }

        [DataElement(DataElementCategory.CustomerInfo)]
        public string NameSuffix { get { return IsLicenseValid() ? _aamvaCard.NameSuffix : Nautilus.Properties.Resources.ocB(); } }
        [DataElement(DataElementCategory.CustomerInfo)]
        public string NamePrefix { get { return IsLicenseValid() ? _aamvaCard.NamePrefix : Nautilus.Properties.Resources.ocB(); } }
        [DataElement(DataElementCategory.CustomerPhysicalDescription)]
        public string HairColor { get { return IsLicenseValid() ? _aamvaCard.HairColor : Nautilus.Properties.Resources.ocB(); } }

        #endregion


        /// <summary>
        /// Holds no resources, so there is nothing to release.
        /// </summary>
        public void Dispose()
        { }



        [Mandatory]
        [DataElement(DataElementCategory.DocumentInfo)]
        public string EndorsementsCode { get { return IsLicenseValid() ? _aamvaCard.EndorsementsCode : Nautilus.Properties.Resources.ocB(); } }

        [Mandatory]
        [DataElement(DataElementCategory.DocumentInfo)]
        public string ClassificationCode { get { return IsLicenseValid() ? _aamvaCard.ClassificationCode : Nautilus.Properties.Resources.ocB(); } }

        [DataElement(DataElementCategory.DocumentInfo)]
        [Mandatory]
        public string RestrictionCode { get { return IsLicenseValid() ? _aamvaCard.RestrictionCode : Nautilus.Properties.Resources.ocB(); } }

        [DataElement(DataElementCategory.DocumentInfo)]
        public string DocumentType { get { return IsLicenseValid() ? _aamvaCard.DocumentType : Nautilus.Properties.Resources.ocB(); } }

        /// <summary>
        /// Static and not gated by IsLicenseValid, so it can be read without an instance or a
        /// parsed card; each read calls G4q.J4Q.MdT again with all six flags set.
        /// </summary>
        public static string ComputerId { get { return G4q.J4Q.MdT(true, true, true, true, true, true); } }
    }
}
