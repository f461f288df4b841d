using Microsoft.Win32;

///<summary>
/// Gives the information that an application's installer records in the registry,
/// under HKEY_LOCAL_MACHINE\SOFTWARE\<vendor name>\<application id>.
/// </summary>

namespace CommonTools.Application
{
    public static class ApplicationInformation
    {
        /// <summary>
        /// Gets the string value of the given key for the application, or null where it is not there
        /// </summary>
        public static string GetAppInformation(string vendorName, string appId, string key)
        {
            using (RegistryKey appKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\" + vendorName + "\\" + appId))
            {
                // Null when the application key is missing, and when the value is absent or not a
                // string.
                return appKey == null ? null : appKey.GetValue(key) as string;
            }
        }
    }
}
