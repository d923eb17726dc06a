namespace solmetix {
    
    
    [System.ComponentModel.LicenseProviderAttribute(typeof(TALNOZO.jBN))]
    internal class Settings {
        static Settings() {
            System.ComponentModel.LicenseManager.Validate(typeof(Settings));
        }

        public Settings() {
            EBU.TBZ.SLV0fFIsptsZtjvFft17();
        }
    }
}
