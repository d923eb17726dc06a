using System;
using System.Reflection;
using TALNOZO;

// Mono's runtime can crash (SIGSEGV in its metadata loader) when several test classes load
// the library's types on different threads at once, so the tests run one class at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace solmetix.Tests
{
    /// <summary>
    /// Puts the licence engine into the state a successful check leaves: the library's
    /// assembly in the per-assembly cache of granted licences, and the status at Valid.
    /// Tests call it first; nothing shipped does this.
    /// </summary>
    internal static class Licensed
    {
        internal static void Grant()
        {
            string assembly = typeof(jBN).Assembly.FullName;
            Type licenseType = typeof(jBN).GetNestedType("iei", BindingFlags.NonPublic);
            object license = Activator.CreateInstance(licenseType, new object[] { new jBN(), "" });
            lock (jBN.ax3)
            {
                jBN.ax3[assembly] = license;
                jBN.Qxb[assembly] = true;
            }
            ne8.Reb.mpZ().Oef(LeN.XeU.Valid);
        }

        /// <summary>
        /// Grants the licence and parses the text through the card class the demos use.
        /// </summary>
        internal static Nautilus.DriverLicense Extract(string text)
        {
            Grant();
            var card = new Nautilus.DriverLicense();
            Xunit.Assert.True(card.ExtractInfo(text));
            return card;
        }
    }
}
