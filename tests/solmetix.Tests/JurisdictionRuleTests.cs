using Xunit;

namespace solmetix.Tests
{
    public class JurisdictionRuleTests
    {
        private static string LicenceNumberOf(string issuer, string number)
        {
            Licensed.Grant();
            var card = new Nautilus.DriverLicense();
            Assert.True(card.ExtractInfo("@\n\x1e\rANSI 636014030001DL00290190DLDCAC\nDBA08312028\nDCSDOE\nDCTJANE\n" +
                "DBB08311990\nDAG100 MAIN ST\nDAICITY\nDAJ" + issuer + "\nDAK840010000\nDAQ" + number + "\nDCGUSA\r"));
            return card.LicenseNumber;
        }

        // The rule of the card's issuer corrects its licence number: Utah's drops the leading N.
        [Fact]
        public void TheIssuersRuleCorrectsTheLicenceNumber()
        {
            Assert.Equal("1234567", LicenceNumberOf("UT", "N1234567"));
        }

        // Arizona's rule refuses a number that is not 10 characters long: the parsed number stays.
        [Fact]
        public void ARuleThatRefusesLeavesTheFieldAsParsed()
        {
            Assert.Equal("04-12345", LicenceNumberOf("AZ", "04-12345"));
        }

        // California reads a full name alone in natural order (first, middle, last), or as
        // last name, comma, first name, where a surname of several words gives no middle name.
        [Fact]
        public void CaliforniaSplitsAFullNameInNaturalOrCommaOrder()
        {
            var card = Licensed.Extract("@\n\x1e\rANSI 636014030001DL00290190DLDCAC\nDAAJOHN PAUL SMITH\nDBB08311990\nDAJCA\nDCGUSA\r");
            Assert.Equal(new[] { "JOHN", "PAUL", "SMITH" }, new[] { card.FirstName, card.MiddleName, card.LastName });
            card = Licensed.Extract("@\n\x1e\rANSI 636014030001DL00290190DLDCAC\nDAADE LA CRUZ,MARIA\nDBB08311990\nDAJCA\nDCGUSA\r");
            Assert.Equal(new[] { "MARIA", "", "DE LA CRUZ" }, new[] { card.FirstName, card.MiddleName, card.LastName });
        }
    }
}
