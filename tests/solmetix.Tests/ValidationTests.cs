using System.Collections.Generic;
using AG;
using ValidationOrchestration;
using Xunit;

namespace solmetix.Tests
{
    public class ValidationTests
    {
        // A Washington licence: AAMVA element ids, dates MMddyyyy.
        static IdentityCardPresenter Card(params string[] changes)
        {
            var fields = new Dictionary<string, string>
            {
                { "DCS", "SMITH" }, { "DAC", "JOHN" }, { "DAQ", "WDLABCD456DG" }, { "DAJ", "WA" },
                { "DAK", "98110-1234" }, { "IIN", "636045" }, { "DocumentType", "DL" },
                { "DBB", "01151980" }, { "DBD", "01152020" }, { "DBA", "01152028" },
                { "DAY", "BLU" }, { "DAZ", "BRO" }, { "DCB", "B" }, { "DCD", "H" }
            };
            for (int i = 0; i < changes.Length; i += 2)
                fields[changes[i]] = changes[i + 1];
            return new IdentityCardPresenter(fields);
        }

        // Expiry before issue: the date check fails and names the error.
        [Fact]
        public void ContradictingDatesAreAnError()
        {
            Licensed.Grant();
            var result = new CheckDates().Run(Card("DBA", "01152019"), "AAMVA2009", ValidationType.StrictVerification);
            Assert.False(result.IsValid);
            Assert.Contains("DOCUMENT ISSUANCE DATE IS AFTER THE DOCUMENT EXPIRATION DATE", result.Issues);
        }

        // The state scanners, as the number-format check loads them, judge only their own state.
        [Fact]
        public void StateScannersCheckTheirOwnNumberFormat()
        {
            LicenseChecking.ILicenseChecker nh = new solmetix.Scanners.NH.NHDLScanner(), sc = new solmetix.Scanners.SC.SCDLScanner();
            Assert.Equal(new bool?[] { true, false, null, true },
                new[] { nh.Check(Card("DAQ", "12-345-678901", "DAJ", "NH")), nh.Check(Card("DAQ", "123456789", "DAJ", "NH")),
                    nh.Check(Card("DAQ", "123456789", "DAJ", "SC")), sc.Check(Card("DAQ", "123456789", "DAJ", "SC")) });
        }

        [Fact]
        public void WellFormedCardPasses()
        {
            Licensed.Grant();
            var code = IdentityValidator.ValidateIdentity(Card(), "AAMVA2009").ValidationCode;
            Assert.True(code.IsValid);
            Assert.Empty(code.Errors);
        }

        // The verdict of the last parse reaches the card's validation interface; a text no
        // parser accepts reaches none.
        [Fact]
        public void VerdictOfTheLastParseReachesTheCaller()
        {
            Licensed.Grant();
            Nautilus.ICanValidateDriverLicense card = new Nautilus.DriverLicense();
            Assert.True(((Nautilus.DriverLicense)card).ExtractInfo("P<UTOSMITH<<JOHN<PAUL<<<<<<<<<<<<<<<<<<<<<<<\nX123456785UTO8503150M2812313<<<<<<<<<<<<<<04"));
            Assert.True(card.IsValid);
            Assert.Empty(card.Errors);
            Assert.False(((Nautilus.DriverLicense)card).ExtractInfo("hello world"));
            Assert.Null(card.IsValid);
        }

        [Fact]
        public void EyeAndHairColoursComeFromTheAamvaCodes()
        {
            Licensed.Grant();
            Assert.True(new CheckEyeColor().Run(Card(), "CA", ValidationType.StrictVerification).IsValid);
            Assert.False(new CheckEyeColor().Run(Card("DAY", "PUR"), "CA", ValidationType.StrictVerification).IsValid);
            Assert.False(new CheckHairs().Run(Card("DAZ", "GREEN"), "CA", ValidationType.StrictVerification).IsValid);
        }

        // A one-letter code that is not on the list fails, with or without separators.
        [Fact]
        public void RestrictionCodesMustBeOnTheList()
        {
            Licensed.Grant();
            Assert.True(new CheckRestrictionCodes().Run(Card("DCB", "B E"), "V1", ValidationType.StrictVerification).IsValid);
            Assert.False(new CheckRestrictionCodes().Run(Card("DCB", "Q"), "V1", ValidationType.StrictVerification).IsValid);
            // A code of two characters is found inside a run of codes.
            NPI.BarcodeRegistry.States[NPI.BarcodeRegistry.getIndexState("ZZ")].RestrictionCodes = new List<string> { "B", "E", "B1" };
            Assert.True(new CheckRestrictionCodes().Run(Card("DCB", "B1E", "DAJ", "ZZ"), "V1", ValidationType.StrictVerification).IsValid);
        }

        [Fact]
        public void SuspiciousNamesFail()
        {
            Licensed.Grant();
            Assert.False(new CheckFirstLastName().Run(Card("DCS", "TEST"), "", ValidationType.LightVerification).IsValid);
        }
    }
}
