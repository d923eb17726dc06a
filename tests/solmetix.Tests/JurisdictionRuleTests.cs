using System.Collections.Generic;
using AG;
using Xunit;

namespace solmetix.Tests
{
    public class JurisdictionRuleTests
    {
        private static IdentityCardPresenter Card(string issuer, string number)
        {
            Licensed.Grant();
            return new IdentityCardPresenter(new Dictionary<string, string> { { "DAJ", issuer }, { "DAQ", number }, { "DCS", "DOE" } });
        }

        // The rule of the card's issuer corrects its licence number: Utah's drops the leading N.
        [Fact]
        public void TheIssuersRuleCorrectsTheLicenceNumber()
        {
            var card = Card("UT", "N1234567");
            Assert.Equal("1234567", card.LicenseNumber.Value);
            Assert.True(card.LicenseNumber.IsInferred);
        }

        // Arizona's rule refuses a number that is not 10 characters long: the parsed number stays.
        [Fact]
        public void ARuleThatRefusesLeavesTheFieldAsParsed()
        {
            var card = Card("AZ", "04-12345");
            Assert.Equal("04-12345", card.LicenseNumber.Value);
            Assert.True(card.LicenseNumber.IsEncoded);
        }
    }
}
