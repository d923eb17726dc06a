using System;
using AG;
using Xunit;

namespace solmetix.Tests
{
    /// <summary>
    /// AAMVA DL/ID 2000 magnetic-stripe text (issue #8): track 1 jurisdiction, city, name,
    /// address; track 2 IIN, licence number, expiry YYMM, birth date; track 3 postal code ... eyes.
    /// </summary>
    public class MagstripeTests
    {
        private const string Track1 = "%CAANYTOWN^DOE$JOHN$QUINCY^123 MAIN ST^?";
        private const string Track3 = "%0190210      C               1510180BROBLU?";

        private static string Track2(string expiry)
        {
            return ";6360141234567890=" + expiry + "19900115?";
        }

        private static IdentityCardPresenter Card<T>(string text) where T : DocumentParsing.IDocumentParser, new()
        {
            Licensed.Grant();
            return new T().Parse(text, text).IdentityCardPresenter;
        }

        private static Nautilus.DriverLicense Extract(string expiry, string track1 = Track1)
        {
            return Licensed.Extract(track1 + "\n" + Track2(expiry) + "\n" + Track3);
        }

        [Fact]
        public void ThreeTracksGiveTheCard()
        {
            var card = Extract("2512");
            Assert.Equal(new[] { "DOE", "JOHN", "QUINCY", "123 MAIN ST", "ANYTOWN", "CA", "90210", "1234567890" },
                new[] { card.LastName, card.FirstName, card.MiddleName, card.Address1, card.City, card.JurisdictionCode, card.PostalCode, card.LicenseNumber });
            Assert.Equal(new DateTime(1990, 1, 15).ToString(), card.Birthdate);
            Assert.Equal(new DateTime(2025, 12, 15).ToString(), card.ExpirationDate);
        }

        // A city of the full 13 characters is not followed by the separator '^'.
        [Fact]
        public void FullLengthCityNeedsNoSeparator()
        {
            var card = Extract("2512", "%UTSALT LAKE CITDOE$JOHN$Q^12 MAIN ST^?");
            Assert.Equal(new[] { "DOE", "JOHN", "SALT LAKE CIT", "12 MAIN ST" }, new[] { card.LastName, card.FirstName, card.City, card.Address1 });
        }

        // 77 never expires, 88 runs to the end of the birth month, 99 ends on the birthday.
        [Theory]
        [InlineData("2577", "9999-12-31")]
        [InlineData("2588", "2025-02-01")]
        [InlineData("2599", "2025-01-15")]
        public void ExpiryMonthCodes(string expiry, string expected)
        {
            Assert.Equal(DateTime.Parse(expected).ToString(), Extract(expiry).ExpirationDate);
        }

        // The DLParsers family reads the tracks behind the PDF417 header, track 2 on the "DL" line
        // and track 3 on the "DA" line; the AR variant also wants a phone number before them.
        [Fact]
        public void DLParsersReadTheTracksBehindTheHeader()
        {
            var card = Card<DLParsers.Parsers.AAMVA_DL_ID_2000_Parser>("@\n\x1e\r" + Track1 + "\nDL" + Track2("2512") + "\nDA" + Track3);
            Assert.Equal(new[] { "ANYTOWN", "123 MAIN ST", "90210" }, new[] { card.City.Value, card.Address1.Value, card.PostalCode.Value });
            Assert.Equal(new DateTime(1990, 1, 15), card.Birthdate.Value);
            Assert.Equal(new DateTime(2025, 12, 15), card.ExpirationDate.Value);
            card = Card<DLParsers.Parsers.AAMVA_DLID_2000_AR_Parser>("@\n\x1e\r" + Track1 + "\n555-123-4567\nDL" + Track2("2512") + "\nDA" + Track3);
            Assert.Equal("90210", card.PostalCode.Value);
            // A short track 3 is read as far as it goes; an issue date with month and day swapped
            // is put back in order.
            card = Card<DLParsers.Parsers.AAMVA_DL_ID_2000_Parser>("@\n\x1e\r" + Track1 + "\nDL" + Track2("2512") + "\nDBD20202503\nDA%0190210?");
            Assert.Equal("ANYTOWN", card.City.Value);
            Assert.Equal(new DateTime(2020, 3, 25), card.IssueDate.Value);
        }

        // The AG parsers split on subfile tags and read the piece starting ";636".
        [Fact]
        public void AgParserReadsThePieceBetweenSubfileTags()
        {
            var card = Card<AG.Parsers.Aamva2019Parser>("DL" + Track2("2512") + Track1 + Track3 + "DL");
            Assert.Equal(new[] { "DOE", "ANYTOWN", "90210" }, new[] { card.LastName.Value, card.City.Value, card.PostalCode.Value });
            Assert.Equal(new DateTime(2025, 12, 15), card.ExpirationDate.Value);
        }

        // Where the patterns are hidden, the parser ends the parse itself with no result.
        [Fact]
        public void HiddenPatternParsersGiveNoResult()
        {
            Licensed.Grant();
            string text = Track1 + "\n" + Track2("2512") + "\n" + Track3;
            Assert.All(new DocumentParsing.IDocumentParser[] { new MagneticStripe.Aamva2000Parser(), new MagneticStripe.Aamva2000SplitParser(), new MagneticStripe.Aamva2000CanadaParser(), new MagneticStripe.Aamva2000DocumentParser(), new MagneticStripe.Aamva2000HeaderParser(), new MagneticStripe.Aamva2000TrackParser() },
                parser => Assert.Null(parser.Parse(text, text)));
        }
    }
}
