/*
 * Holds one row of the impacting document-type table: IIN, document type, start index and
 * substring length. DBInitializer fills it from rows of exactly four tab-separated fields. The
 * static constructor validates the license through LicenseManager, and each instance constructor
 * calls EBU.TBZ.SLV0fFIsptsZtjvFft17.
 */
namespace solmetix.DocumentTypes {
    [System.ComponentModel.LicenseProviderAttribute(typeof(TALNOZO.jBN))]
    class DocumentTypeImpacting {
        //-> IIN
        private string iin;
        public string IIN {
            get { return iin; }
            set { iin = value; }
        }


        //-> DocumentType
        private string documentType;
        public string DocumentType {
            get { return documentType; }
            set { documentType = value; }
        }

        //-> StartIndex
        private int startIndex;
        /// <summary>
        /// Set from int.Parse with no range check here, so a negative value is kept as given.
        /// </summary>
        public int StartIndex {
            get { return startIndex; }
            set { startIndex = value; }
        }

        //-> SubstringLength
        private int substringLength;
        public int SubstringLength {
            get { return substringLength; }
            set { substringLength = value; }
        }

        public DocumentTypeImpacting() {
            EBU.TBZ.SLV0fFIsptsZtjvFft17();
        }

        static DocumentTypeImpacting() {
            System.ComponentModel.LicenseManager.Validate(typeof(DocumentTypeImpacting));
        }
    }
}
