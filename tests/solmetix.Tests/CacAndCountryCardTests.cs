using System;
using Xunit;

namespace solmetix.Tests
{
    public class CacAndCountryCardTests
    {
        // A South African card: '|'-separated pieces, the last starting "PER".
        [Fact]
        public void SouthAfricaCardGivesNamesAndCountry()
        {
            var card = Licensed.Extract("MOKOENA|THABO JAMES|M|X|ZAF|800101M J 12|X|X|900101M PE 3|PERMANENT");
            Assert.Equal("MOKOENA", card.LastName);
            Assert.Equal("THABO", card.FirstName);
            Assert.Equal("JAMES", card.MiddleName);
            Assert.Equal("ZAF", card.Country);
        }

        // A type 5-6 health card: the name after the family name becomes the full name.
        [Fact]
        public void HealthCardGivesTheName()
        {
            Assert.Equal("JOHN", Licensed.Extract("@%>A1SMITH^JOHN^PAUL^\n;123456\n;789").FullName);
        }

        // A Puerto Rico card: one step per line (name, number, street, house number, suffix, two fillers, city).
        [Fact]
        public void PuertoRicoCardGivesItsSteps()
        {
            var card = Licensed.Extract("RIVERA<<\n800101M J 12\nCALLE SOL\nNO. 12 A\nAVE\n12345\n00000\nSAN JUAN, PR");
            Assert.Equal("CALLE SOL", card.FirstName);
            Assert.Equal("PRJ", card.Country);
        }
    }
}
