using System.IO;
using Xunit;

namespace solmetix.Tests
{
    public class DispatcherTests
    {
        // Text that no parser accepts is refused, and Text keeps what was given.
        [Fact]
        public void ExtractInfoRefusesTextNoParserAccepts()
        {
            Licensed.Grant();
            var card = new Nautilus.DriverLicense();
            Assert.False(card.ExtractInfo("hello world"));
            Assert.Equal("hello world", card.Text);
        }

        // Bracketed and slash-delimited scanner tokens are both stripped; a break put after a
        // three-digit code keeps the text that follows it.
        [Fact]
        public void InputIsCleanedBeforeParsing()
        {
            Assert.Equal("D1234567", Licensed.Extract("[AB]/CD/@\n\x1e\rANSI 636014030001DL00290190DLDCAC\nDCSDOE\nDCTJANE\n" +
                "DBB08311990\nDAQD1234567\nDCGUSA\r").LicenseNumber);
            Assert.Equal("123x \nab456c", IdParser.IdCardParser.NormalizeInput("123xab456c"));
        }

        // In exact mode a class name that no parser has is reported, not thrown.
        [Fact]
        public void RunTestsReportsAnUnknownClass()
        {
            Licensed.Grant();
            var result = IdParser.IdCardParser.RunTests("hello world");
            Assert.Contains("no instance could be created for expected class", result.First.Value.Messages);
        }

        // With no file name the text is written to a new temporary file, whose path is returned.
        [Fact]
        public void SaveToFileWithoutANameWritesATempFile()
        {
            Licensed.Grant();
            var card = new Nautilus.DriverLicense { Text = "@\nANSI 636000" };
            string path = card.SaveToFile("");
            try
            {
                Assert.Equal("@\nANSI 636000", File.ReadAllText(path));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
