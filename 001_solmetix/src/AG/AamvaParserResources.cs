namespace AG
{
    /// <summary>
    /// The element tables and texts of the PDF417 parsers (AAMVA DL/ID card design standard).
    /// </summary>
    internal static partial class AamvaParserResources
    {
        /// <summary>
        /// One data element a line: element id, field name (the element id, the presenter's key),
        /// description, and "S", the maximum length and MAN (mandatory) or OPT (optional).
        /// </summary>
        internal static readonly string Aamva2D08Elements =
            "DCA\tDCA\tJurisdiction-specific vehicle class\tS006MAN\n" +
            "DCB\tDCB\tJurisdiction-specific restriction codes\tS012MAN\n" +
            "DCD\tDCD\tJurisdiction-specific endorsement codes\tS005MAN\n" +
            "DBA\tDBA\tDocument Expiration Date\tS008MAN\n" +
            "DCS\tDCS\tCustomer Family Name\tS040MAN\n" +
            "DAC\tDAC\tCustomer First Name\tS040MAN\n" +
            "DAD\tDAD\tCustomer Middle Name(s)\tS040MAN\n" +
            "DBD\tDBD\tDocument Issue Date\tS008MAN\n" +
            "DBB\tDBB\tDate of Birth\tS008MAN\n" +
            "DBC\tDBC\tPhysical Description - Sex\tS001MAN\n" +
            "DAY\tDAY\tPhysical Description - Eye Color\tS003MAN\n" +
            "DAU\tDAU\tPhysical Description - Height\tS006MAN\n" +
            "DAG\tDAG\tAddress - Street 1\tS035MAN\n" +
            "DAI\tDAI\tAddress - City\tS020MAN\n" +
            "DAJ\tDAJ\tAddress - Jurisdiction Code\tS002MAN\n" +
            "DAK\tDAK\tAddress - Postal Code\tS011MAN\n" +
            "DAQ\tDAQ\tCustomer ID Number\tS025MAN\n" +
            "DCF\tDCF\tDocument Discriminator\tS025MAN\n" +
            "DCG\tDCG\tCountry Identification\tS003MAN\n" +
            "DDE\tDDE\tFamily name truncation\tS001MAN\n" +
            "DDF\tDDF\tFirst name truncation\tS001MAN\n" +
            "DDG\tDDG\tMiddle name truncation\tS001MAN\n" +
            "DAH\tDAH\tAddress - Street 2\tS035OPT\n" +
            "DAZ\tDAZ\tHair color\tS012OPT\n" +
            "DCI\tDCI\tPlace of birth\tS033OPT\n" +
            "DCJ\tDCJ\tAudit information\tS025OPT\n" +
            "DCK\tDCK\tInventory control number\tS025OPT\n" +
            "DBN\tDBN\tAlias / AKA Family Name\tS010OPT\n" +
            "DBG\tDBG\tAlias / AKA Given Name\tS015OPT\n" +
            "DBS\tDBS\tAlias / AKA Suffix Name\tS005OPT\n" +
            "DCU\tDCU\tName Suffix\tS005OPT\n" +
            "DCE\tDCE\tPhysical Description - Weight Range\tS001OPT\n" +
            "DCL\tDCL\tRace / ethnicity\tS003OPT\n" +
            "DCM\tDCM\tStandard vehicle classification\tS004OPT\n" +
            "DCN\tDCN\tStandard endorsement code\tS005OPT\n" +
            "DCO\tDCO\tStandard restriction code\tS012OPT\n" +
            "DCP\tDCP\tJurisdiction-specific vehicle classification description\tS050OPT\n" +
            "DCQ\tDCQ\tJurisdiction-specific endorsement code description\tS050OPT\n" +
            "DCR\tDCR\tJurisdiction-specific restriction code description\tS050OPT\n" +
            "DDA\tDDA\tCompliance Type\tS001OPT\n" +
            "DDB\tDDB\tCard Revision Date\tS008OPT\n" +
            "DDC\tDDC\tHAZMAT Endorsement Expiration Date\tS008OPT\n" +
            "DDD\tDDD\tLimited Duration Document Indicator\tS001OPT\n" +
            "DAW\tDAW\tWeight (pounds)\tS003OPT\n" +
            "DAX\tDAX\tWeight (kilograms)\tS003OPT\n" +
            "DDH\tDDH\tUnder 18 Until\tS008OPT\n" +
            "DDI\tDDI\tUnder 19 Until\tS008OPT\n" +
            "DDJ\tDDJ\tUnder 21 Until\tS008OPT\n" +
            "DDK\tDDK\tOrgan Donor Indicator\tS001OPT\n" +
            "DDL\tDDL\tVeteran Indicator\tS001OPT\n" +
            // Elements of the earlier versions (01 to 03) that later ones replaced.
            "DCT\tDCT\tCustomer Given Names\tS080OPT\n" +
            "DAA\tDAA\tDriver License Name\tS125OPT\n" +
            "DAB\tDAB\tDriver Last Name\tS040OPT\n" +
            "DAE\tDAE\tDriver Name Suffix\tS005OPT\n" +
            "DAF\tDAF\tDriver Name Prefix\tS005OPT\n" +
            "DAR\tDAR\tLicense Classification Code\tS004OPT\n" +
            "DAS\tDAS\tLicense Restriction Code\tS010OPT\n" +
            "DAT\tDAT\tLicense Endorsements Code\tS005OPT\n";

        /// <summary>
        /// Static fields start up in textual order within this file, so this must stay below
        /// Aamva2D08Elements or it would read null. Order across the partial files is not defined,
        /// so it must not move to another part.
        /// </summary>
        internal static readonly string AAMAVCommonElements = Aamva2D08Elements;

        /// <summary>
        /// Subfile types: driver licence, identification card and the jurisdiction subfiles (Z
        /// and a letter).
        /// </summary>
        internal static readonly string SubfilesNames =
            "DL\nID\nZA\nZB\nZC\nZD\nZE\nZF\nZG\nZH\nZI\nZJ\nZK\nZL\nZM\n" +
            "ZN\nZO\nZP\nZQ\nZR\nZS\nZT\nZU\nZV\nZW\nZX\nZY\nZZ";

        /// <summary>
        /// This is the presenter key that holds the document type, and it must match the key used
        /// when filling the presenter. The tests fill "DocumentType" with "DL".
        /// </summary>
        internal static readonly string DocumentType = "DocumentType";
        /// <summary>
        /// Subfile type code of a driver licence, the first entry of SubfilesNames; the
        /// identification card is "ID".
        /// </summary>
        internal static readonly string DriversLicense = "DL";
        /// <summary>
        /// This is a key name, not a version value. The version sits in the header as two digits
        /// after the six-digit IIN, e.g. "03" in "ANSI 636014030001".
        /// </summary>
        internal static readonly string Version = "AAMVAVersion";

        /// <summary>
        /// Text for a barcode that ends within its header and so leaves no room for any subfile.
        /// </summary>
        internal static readonly string ErrorHeaderSize = "The barcode is not longer than its header";
        /// <summary>
        /// The header must open with '@'; this text is for input whose first character is anything
        /// else.
        /// </summary>
        internal static readonly string ComplianceIndicatorNotFound = "The compliance indicator '@' was not found";
        internal static readonly string RecordSeparatorNotFound = "The AAMVA version is not supported";

        /// <summary>
        /// Issuers exempt from a subfile check, one a line: none.
        /// </summary>
        internal static readonly string UnspecifiedSubfileInTheHeader_2000 = "";
        internal static readonly string NoSubfileSpecifiedInTheHeader_2001 = "";
        internal static readonly string WrongSecondLatterInSubfileType_2005 = "";
        internal static readonly string WrongLineBreak_3000 = "";
    }
}
