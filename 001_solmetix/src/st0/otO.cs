using System.ComponentModel;
using LicenseChecking;

namespace st0
{
    internal struct otO
    {
        private readonly string label;

        private readonly ILicenseChecker value;

        static otO()
        {
            LicenseManager.Validate(typeof(otO));
        }

        /// <summary>
        /// Parameters come in value-then-label order, the reverse of the field declarations.
        /// </summary>
        public otO(ILicenseChecker value, string label)
        {
            this.value = value;
            this.label = label;
        }

        public string GR9()
        {
            return this.label;
        }

        public ILicenseChecker JRQ()
        {
            return value;
        }
    }
}
