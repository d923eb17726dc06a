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
