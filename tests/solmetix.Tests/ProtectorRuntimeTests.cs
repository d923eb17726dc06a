using Ntg;
using Xunit;

namespace solmetix.Tests
{
    public class ProtectorRuntimeTests
    {
        // The card-number patterns are hidden strings; with the pool's empty value the parser
        // takes the no-match path even for a number whose check digit is right.
        [Fact]
        public void IdentificationCardNumberTakesTheEmptyPatternPath()
        {
            Assert.Null(IdentificationCardNumber.Parse("4111111111111111"));
        }
    }
}
