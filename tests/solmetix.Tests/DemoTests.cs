using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace solmetix.Tests
{
    public class DemoTests
    {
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
                Assert.Equal(SerialPort.GetPortNames(), listed);
            }
        }
    }
}
