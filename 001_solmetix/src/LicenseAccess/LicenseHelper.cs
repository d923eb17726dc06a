using LicenseModels;

namespace LicenseAccess
{
    internal static class LicenseHelper
    {
        public static LicenseStatus GetStatus()
        {
            return ne8.Reb.mpZ();
        }

        /// <summary>
        /// Fetches the status through GPe on every call, so the override rules in iee
        /// apply.
        /// </summary>
        public static LeN.XeU GetLicenseType()
        {
            return ne8.Reb.mpZ().iee();
        }
    }
}
