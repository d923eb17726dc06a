using System;
using System.Windows.Forms;

namespace DemoApp
{
    sealed class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment for dialogs, the clipboard and
        /// drag-and-drop.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // Must run before any window is created, or it throws.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new DemoForm());
        }
    }
}
