using LicenseModels;

namespace LicenseAccess
{
    internal static class LicenseHelper
    {
        public static LicenseStatus GetStatus()
        {
            return LicenseCoordinator.LicenseService.GPe();
        }

        /// <summary>
        /// Fetches the status through GPe on every call, so the override rules in GetLicenseType
        /// apply.
        /// </summary>
        public static TimerAction.LicenseType GetLicenseType()
        {
            return LicenseCoordinator.LicenseService.GPe().GetLicenseType();
        }
    }
}
