using System.ComponentModel;

namespace st0
{
    internal struct otO
    {
        private readonly string label;

        private readonly WtU.CtZ value;

        static otO()
        {
            LicenseManager.Validate(typeof(otO));
        }

        /// <summary>
        /// Parameters come in value-then-label order, the reverse of the field declarations.
        /// </summary>
        public otO(WtU.CtZ value, string label)
        {
            this.value = value;
            this.label = label;
        }

        public string GR9()
        {
            return this.label;
        }

        public WtU.CtZ JRQ()
        {
            return value;
        }
    }
}
