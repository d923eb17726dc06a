using System.Linq;

namespace AG
{
    /// <summary>
    /// The checks of a card against the issuer table (<see cref="ReferenceBook"/>).
    /// </summary>
    public partial class IdentityCardPresenter
    {
        /// <summary>
        /// True when the card's IIN belongs to an issuer in the table.
        /// </summary>
        public bool CheckIIN()
        {
            if (ReferenceBook.States.Count == 0) ReferenceBook.LoadStates();
            return ReferenceBook.States.Any(state => state.IIN == IIN.Value);
        }

        /// <summary>
        /// Checks the postal code against the ZIP range of the card's jurisdiction.
        /// </summary>
        public ResultOfCheckPostalCode CheckPostalCode()
        {
            if (string.IsNullOrEmpty(JurisdictionCode.Value)) return ResultOfCheckPostalCode.JurisdictionCodeNotSet;
            if (string.IsNullOrEmpty(PostalCode.Value)) return ResultOfCheckPostalCode.PostalCodeNotSet;
            if (ReferenceBook.States.Count == 0) ReferenceBook.LoadStates();
            var state = ReferenceBook.States.Find(s => s.Prefix == JurisdictionCode.Value);
            if (state == null) return ResultOfCheckPostalCode.StateNotFoundWhenCheckingPostalCode;
            return state.CheckZip(PostalCode.Value);
        }
    }
}
