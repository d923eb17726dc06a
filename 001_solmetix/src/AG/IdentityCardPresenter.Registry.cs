using System.Linq;
using NPI;

namespace AG
{
    /// <summary>
    /// The checks of a card against the issuer table (<see cref="NPI.BarcodeRegistry"/>).
    /// </summary>
    public partial class IdentityCardPresenter
    {
        /// <summary>
        /// True when the card's IIN belongs to an issuer in the table.
        /// </summary>
        public bool CheckIIN()
        {
            if (BarcodeRegistry.States.Count == 0) BarcodeRegistry.LoadStates();
            return BarcodeRegistry.States.Any(state => state.IIN == IIN.Value);
        }

        /// <summary>
        /// Checks the postal code against the ZIP range of the card's jurisdiction.
        /// </summary>
        public ResultOfCheckPostalCode CheckPostalCode()
        {
            if (string.IsNullOrEmpty(JurisdictionCode.Value)) return ResultOfCheckPostalCode.JurisdictionCodeNotSet;
            if (string.IsNullOrEmpty(PostalCode.Value)) return ResultOfCheckPostalCode.PostalCodeNotSet;
            if (BarcodeRegistry.States.Count == 0) BarcodeRegistry.LoadStates();
            var state = BarcodeRegistry.States.Find(s => s.Prefix == JurisdictionCode.Value);
            if (state == null) return ResultOfCheckPostalCode.StateNotFoundWhenCheckingPostalCode;
            return state.CheckZip(PostalCode.Value);
        }
    }
}
