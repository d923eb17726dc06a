/*
 * Holds one row of the US-state document-type table: IIN, document type and substring length.
 * DBInitializer fills it from the first three tab-separated fields of a row. The license is
 * validated once in the static constructor, and EBU.TBZ.SLV0fFIsptsZtjvFft17 runs on each
 * construction.
 */
namespace solmetix.DocumentTypes
{
    [System.ComponentModel.LicenseProviderAttribute(typeof(TALNOZO.jBN))]
    class DocumentTypeUSStates
    {
        //-> IIN
        private string iin;
        public string IIN
        {
            get { return iin; }
            set { iin = value; }
        }

        //-> DocumentType
        private string documentType;
        public string DocumentType
        {
            get { return documentType; }
            set { documentType = value; }
        }

        //-> SubstringLength
        private int substringLength;
        public int SubstringLength
        {
            get { return substringLength; }
            set { substringLength = value; }
        }

        public DocumentTypeUSStates()
        {
            EBU.TBZ.SLV0fFIsptsZtjvFft17();
        }

        static DocumentTypeUSStates()
        {
            System.ComponentModel.LicenseManager.Validate(typeof(DocumentTypeUSStates));
        }
    }
}
