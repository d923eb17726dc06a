using System;
using Xunit;

namespace solmetix.Tests
{
    /// <summary>
    /// AAMVA DL/ID PDF417 barcode texts made from the standard's layout: "@", the separators, "ANSI ",
    /// the IIN, the AAMVA version, the jurisdiction version, the number of entries, the subfile
    /// designators, then one data element a line.
    /// </summary>
    public class Pdf417Tests
    {
        private const string Version08 = "@\n\x1e\rANSI 636000080002DL00410278ZV03190008DLDAQT64235789\nDCSSAMPLE\n" +
            "DDEN\nDACMICHAEL\nDDFN\nDADJOHN\nDDGN\nDCUJR\nDCAD\nDCBK\nDCDPH\nDBD06062016\nDBB06061986\nDBA12102024\n" +
            "DBC1\nDAU068 in\nDAYBRO\nDAG2300 WEST BROAD STREET\nDAIRICHMOND\nDAJVA\nDAK232690000  \n" +
            "DCF2424244747474786102204\nDCGUSA\nDCK123456789\nDDAF\nDDB06062018\nDDC06062020\nDDD1\rZVZVA01\r";

        [Fact]
        public void Version08BarcodeGivesTheCardholderAndTheCard()
        {
            var card = Licensed.Extract(Version08);
            Assert.Equal(new[] { "MICHAEL", "JOHN", "SAMPLE" }, new[] { card.FirstName, card.MiddleName, card.LastName });
            Assert.Equal(new[] { "2300 WEST BROAD STREET", "RICHMOND", "232690000" }, new[] { card.Address1, card.City, card.PostalCode });
            // The standard header goes to V08, whose base loses the element on the header line (DAQ).
            Assert.Equal(new[] { null, "VA" }, new[] { card.LicenseNumber, card.IssuedBy });
            Assert.Equal(new DateTime(1986, 6, 6), DateTime.Parse(card.Birthdate));
            Assert.Equal(new DateTime(2016, 6, 6), DateTime.Parse(card.IssueDate));
            Assert.Equal(new DateTime(2024, 12, 10), DateTime.Parse(card.ExpirationDate));
        }

        [Fact]
        public void Version03BarcodeGivesTheCardholderAndTheCard()
        {
            var card = Licensed.Extract("@\n\x1e\rANSI 636014030001DL00290190DLDCAC\nDCBNONE\nDCDNONE\nDBA08312028\nDCSDOE\n" +
                "DCTJANE\nDBD08312020\nDBB08311990\nDBC2\nDAYBLU\nDAU065 IN\nDAG100 MAIN ST\nDAISACRAMENTO\nDAJCA\n" +
                "DAK958140000\nDAQD1234567\nDCFABC123\nDCGUSA\r");
            Assert.Equal(new[] { "JANE", "DOE" }, new[] { card.FirstName, card.LastName });
            Assert.Equal(new[] { "100 MAIN ST", "SACRAMENTO", "958140000" }, new[] { card.Address1, card.City, card.PostalCode });
            Assert.Equal(new[] { "D1234567", "CA" }, new[] { card.LicenseNumber, card.IssuedBy });
            Assert.Equal(new DateTime(1990, 8, 31), DateTime.Parse(card.Birthdate));
            Assert.Equal(new DateTime(2028, 8, 31), DateTime.Parse(card.ExpirationDate));
        }

        // An Alberta card of version 03: dates are CCYYMMDD, and the given names come in one
        // element (DCT), split into first and middle name.
        [Fact]
        public void CanadianBarcodeGivesTheCardholderAndTheCard()
        {
            var card = Licensed.Extract("@\n\x1e\rANSI 604432030001DL00290190DLDCA5\nDCBNONE\nDCDNONE\nDBA20280115\n" +
                "DCSTREMBLAY\nDCTJOHN,PAUL\nDBD20230115\nDBB19800115\nDBC1\nDAYBRO\nDAU180 CM\nDAG10 JASPER AVE\n" +
                "DAIEDMONTON\nDAJAB\nDAKT5J 0N3\nDAQ123456-789\nDCFAB1234\nDCGCAN\r");
            Assert.Equal(new[] { "JOHN", "PAUL", "TREMBLAY" }, new[] { card.FirstName, card.MiddleName, card.LastName });
            Assert.Equal(new[] { "10 JASPER AVE", "EDMONTON", "T5J 0N3" }, new[] { card.Address1, card.City, card.PostalCode });
            Assert.Equal(new[] { "123456-789", "AB", "CAN" }, new[] { card.LicenseNumber, card.IssuedBy, card.Country });
            Assert.Equal(new DateTime(1980, 1, 15), DateTime.Parse(card.Birthdate));
            Assert.Equal(new DateTime(2023, 1, 15), DateTime.Parse(card.IssueDate));
        }

        // With no separators between the elements, the text is split before each known element id.
        [Fact]
        public void BarcodeWithoutSeparatorsIsSplitAtItsKeys()
        {
            var card = Licensed.Extract("@ \x1e\rANSI 636014030002DL00410278DLDAQD1234567DCSDOEDACJANEDBB19900831" +
                "DBA20280831DAG100 MAIN STDAISACRAMENTODAJCADAK95814");
            Assert.Equal(new[] { "D1234567", "DOE", "JANE", "100 MAIN ST", "SACRAMENTO" },
                new[] { card.LicenseNumber, card.LastName, card.FirstName, card.Address1, card.City });
        }

        // Without the compliance indicator '@' no PDF417 parser takes the text, the
        // fixed-offset header parser takes versions 07 to 99 only, and AAMVACommon leaves the
        // standard header to the others.
        [Fact]
        public void WrongHeaderIsRefused()
        {
            Licensed.Grant();
            string text = Version08.Substring(1);
            foreach (var parser in new AG.IParser[] { new AG.AamvaPDF417.AAMVACommon(), new AG.AamvaPDF417.V0X(),
                new AG.AamvaPDF417.V08(), new AG.AamvaPDF417.V08_CAN(), new AG.AamvaPDF417.V08_1_CAN() })
                Assert.Null(parser.Parse(text, text));
            Assert.NotNull(new AG.AamvaPDF417.V08().Parse(Version08, Version08));
            Assert.Null(new AG.AamvaPDF417.AAMVACommon().Parse(Version08, Version08));
            Assert.Null(new AG.AamvaPDF417.V08().Parse(Version08.Replace("ANSI 63600008", "ANSI 63600006"), ""));
        }
    }
}
