using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace solmetix.Tests
{
    public class DemoTests
    {
        /// <summary>
        /// Looks up a property first and then a field, non-public ones included. A name matching
        /// neither makes GetField return null, and GetValue then throws NullReferenceException.
        /// </summary>
        private static T Field<T>(object form, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            var property = form.GetType().GetProperty(name, flags);
            return (T)(property != null ? property.GetValue(form) : form.GetType().GetField(name, flags).GetValue(form));
        }

        // On Load the demo shows this machine's computer id.
        [Fact]
        public void DemoFormShowsTheComputerId()
        {
            Licensed.Grant();
            using (var form = new DemoApp.DemoForm())
            {
                form.Show();
                Assert.Equal(Nautilus.DriverLicense.ComputerId, Field<TextBox>(form, "_computerId").Text);
                form.Close();
            }
        }

        // The VB demo lists the serial ports of this machine in its menu.
        [Fact]
        public void VbFormListsTheSerialPorts()
        {
            Licensed.Grant();
            using (var form = new SolmeTixDemoVB.MainForm())
            {
                var listed = Field<ToolStripComboBox>(form, "serialPorts").Items.Cast<string>();
                // The sequences are compared element by element, so the menu must keep the order
                // that GetPortNames gives.
                Assert.Equal(SerialPort.GetPortNames(), listed);
            }
        }

        // "Populate Fields" parses the scan held in MainForm.scannedText and fills the names.
        [Fact]
        public void VbFormPopulatesTheFieldsFromTheScan()
        {
            Licensed.Grant();
            // scannedText is static, so it stays set for later tests in this process. The header
            // uses '@', LF as element separator, 0x1E as record separator and CR as terminator.
            // The first name comes only from DCT, since there is no DAC element.
            SolmeTixDemoVB.MainForm.scannedText = "@\n\x1e\rANSI 636014030001DL00290190DLDCAC\nDCBNONE\nDCDNONE\n" +
                "DBA08312028\nDCSDOE\nDCTJANE\nDBD08312020\nDBB08311990\nDBC2\nDAYBLU\nDAU065 IN\nDAG100 MAIN ST\n" +
                "DAISACRAMENTO\nDAJCA\nDAK958140000\nDAQD1234567\nDCFABC123\nDCGUSA\r";
            using (var form = new SolmeTixDemoVB.MainForm())
            {
                form.Show();
                Field<Button>(form, "_openBtn").PerformClick();
                Assert.Equal("JANE", Field<TextBox>(form, "tbf").Text);
                Assert.Equal("DOE", Field<TextBox>(form, "tbl").Text);
                Assert.Equal("100 MAIN ST", Field<TextBox>(form, "_address").Text);
                form.Close();
            }
        }
    }
}
