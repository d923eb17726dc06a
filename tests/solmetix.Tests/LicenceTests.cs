using System;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace solmetix.Tests
{
    public class LicenceTests
    {
        // Without a licence every protected type refuses, and the first refusal does not let a
        // later check through. Runs in a fresh AppDomain, before any test grants a licence.
        [Fact]
        public void ProtectedTypesRefuseWithoutALicence()
        {
            AppDomain domain = AppDomain.CreateDomain("unlicensed", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(ValidateTwoTypes);
                Assert.Equal("LicenseException,LicenseException", domain.GetData("result"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void ValidateTwoTypes()
        {
            string result = "";
            foreach (Type type in new[] { typeof(Licensing.Core.LicenseHost), typeof(Nautilus.SolmetixLicenseStatus) })
            {
                try
                {
                    LicenseManager.Validate(type);
                    result += (result.Length > 0 ? "," : "") + "passed";
                }
                catch (Exception e)
                {
                    result += (result.Length > 0 ? "," : "") + e.GetType().Name;
                }
            }
            AppDomain.CurrentDomain.SetData("result", result);
        }

        // The computer id is built from this machine's id: its first segment is two bytes of the
        // hash of /etc/machine-id.
        [Fact]
        public void ComputerIdComesFromThisMachinesId()
        {
            byte[] hash;
            using (MD5 md5 = MD5.Create())
                hash = md5.ComputeHash(Encoding.Unicode.GetBytes(File.ReadAllText("/etc/machine-id")));
            Licensed.Grant();
            string id = Nautilus.DriverLicense.ComputerId;
            Assert.StartsWith(hash[3].ToString("X") + hash[11].ToString("X") + "-", id);
        }
    }
}
