/*
 * Pairs an AAMVA version string with its year of issue; DBInitializer creates one for each row
 * whose year parses as an integer. The static constructor validates the license, and each instance
 * constructor calls EBU.TBZ.SLV0fFIsptsZtjvFft17.
 */
using System;

namespace solmetix.Models {
    //-> AAMVAVersion
    [System.ComponentModel.LicenseProviderAttribute(typeof(TALNOZO.jBN))]
    class AAMVAVersion {
        //-> YearOfIssue
        private int yearOfIssue;
        public int YearOfIssue {
            get { return yearOfIssue; }
            set { yearOfIssue = value; }
        }

        //-> Version
        private string version;
        public string Version {
            get { return version; }
            set { version = value; }
        }

        public AAMVAVersion() {
            EBU.TBZ.SLV0fFIsptsZtjvFft17();
        }

        static AAMVAVersion() {
            System.ComponentModel.LicenseManager.Validate(typeof(AAMVAVersion));
        }
    }
}
