using System;
using Xunit;

namespace solmetix.Tests
{
    public class MrzAndCardTests
    {
        // An ICAO 9303 TD3 passport zone (two lines of 44).
        [Fact]
        public void PassportZoneGivesNamesNumberCountryAndDates()
        {
            var card = Licensed.Extract("P<UTOSMITH<<JOHN<PAUL<<<<<<<<<<<<<<<<<<<<<<<\nX123456785UTO8503150M2812313<<<<<<<<<<<<<<04");
            Assert.Equal("SMITH", card.LastName);
            Assert.Equal("JOHN", card.FirstName);
            Assert.Equal("PAUL", card.MiddleName);
            Assert.Equal("X12345678", card.LicenseNumber);
            Assert.Equal("UTO", card.Country);
            Assert.Equal(new DateTime(1985, 3, 15).ToString(), card.Birthdate);
            Assert.Equal(new DateTime(2028, 12, 31).ToString(), card.ExpirationDate);
        }

        // A compound surname keeps its fillers; the given names start after the first double filler.
        [Fact]
        public void CompoundSurnameStopsAtTheDoubleFiller()
        {
            var card = Licensed.Extract("P<UTODE<LA<CRUZ<<MARIA<JOSE<<<<<<<<<<<<<<<<<<\nX123456785UTO8503150M2812313<<<<<<<<<<<<<<04");
            Assert.Equal(new[] { "DE<LA<CRUZ", "MARIA", "JOSE" }, new[] { card.LastName, card.FirstName, card.MiddleName });
        }

        // A TD2 travel document zone (two lines of 36).
        [Fact]
        public void TravelDocumentZoneGivesNamesNumberCountryAndDates()
        {
            var card = Licensed.Extract("I<UTOJONES<<MARY<ANN<<<<<<<<<<<<<<<<\r\nD987654327UTO9207042F2909303<<<<<<<8");
            Assert.Equal("JONES", card.LastName);
            Assert.Equal("MARY", card.FirstName);
            Assert.Equal("D98765432", card.LicenseNumber);
            Assert.Equal("UTO", card.Country);
            Assert.Equal(new DateTime(1992, 7, 4).ToString(), card.Birthdate);
            Assert.Equal(new DateTime(2029, 9, 30).ToString(), card.ExpirationDate);
        }

        // A number shorter than nine is padded with fillers, and a nationality may hold fillers; a
        // longer TD2 number goes on in the optional data of line 2, after a filler in the check place.
        [Fact]
        public void DocumentNumbersOfOtherLengths()
        {
            Assert.Equal("X1234567", Licensed.Extract("P<UTOSMITH<<JOHN<PAUL<<<<<<<<<<<<<<<<<<<<<<<\nX1234567<8UTO8503150M2812313<<<<<<<<<<<<<<04").LicenseNumber);
            Assert.Equal("D1234567", Licensed.Extract("I<UTOJONES<<MARY<ANN<<<<<<<<<<<<<<<<\r\nD1234567<6D<<9207042F2909303<<<<<<<8").LicenseNumber);
            Assert.Equal("D23145890AB1", Licensed.Extract("I<UTOJONES<<MARY<ANN<<<<<<<<<<<<<<<<\r\nD23145890<UTO9207042F2909303AB12<<<8").LicenseNumber);
            Assert.Equal("X12345678AB1", Licensed.Extract("P<UTOSMITH<<JOHN<PAUL<<<<<<<<<<<<<<<<<<<<<<<\nX12345678<D<<8503150M2812313AB12<<<<<<<<<<04").LicenseNumber);
        }

        // A Panama card: pipe-separated fields, given names joined by "_", dates as yyyyMMddHHmmss.
        [Fact]
        public void PanamaCardGivesNamesIssuerAndDates()
        {
            var card = Licensed.Extract("N|8-123-456|ANA_MARIA|PEREZ|X|X|X|X|19870412101010|20300115101010|20200110101010|A1");
            Assert.Equal("ANA", card.FirstName);
            Assert.Equal("MARIA", card.MiddleName);
            Assert.Equal("PEREZ", card.LastName);
            Assert.Equal("PA", card.IssuedBy);
            Assert.Equal(new DateTime(1987, 4, 12).ToString(), card.Birthdate);
        }

        // A U.S. Virgin Islands card: its elements read through the AAMVA element table.
        [Fact]
        public void VirginIslandsCardGivesItsElements()
        {
            var card = Licensed.Extract("IDVIQ000000000001\nDCSDOE\nDACJANE\nDBB01021980\nDAQV1234567");
            Assert.Equal("DOE", card.LastName);
            Assert.Equal("JANE", card.FirstName);
            Assert.Equal("V1234567", card.LicenseNumber);
            Assert.Equal(new DateTime(1980, 1, 2).ToString(), card.Birthdate);
        }
    }
}
