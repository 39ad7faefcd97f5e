// Stands in for the host's registry aid CRegAid: the user's B-JAC settings keys under HKEY_CURRENT_USER.
using Microsoft.Win32;

namespace BelneLia.EDR.Components.Configuration
{
    /// <summary>
    /// Reads and writes the user's B-JAC keys, under the same top key as UtilityForms' RegHelper
    /// (Software\BelneLia\B-JAC\). The B-JAC strings sit under the version key of EDRVersionInfo.registryKeyPath.
    /// </summary>
    public class CRegAid
    {
        private const string TopKeyName = @"Software\BelneLia\B-JAC\";
        private const string VersionKey = @"13.2\";

        /// <summary>The value under the version key's section, or an empty string when there is none.</summary>
        public string GetBjacString(string section, string key)
        {
            using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(TopKeyName + VersionKey + section))
            {
                return regKey?.GetValue(key)?.ToString() ?? string.Empty;
            }
        }

        public void SetBjacString(string section, string key, string value)
        {
            WriteValue(VersionKey + section, key, value);
        }

        /// <summary>Writes a value under the top key's subKeyName, creating the key when it is missing.</summary>
        public void WriteValue(string subKeyName, string valueName, string keyValue)
        {
            using (RegistryKey regKey = Registry.CurrentUser.CreateSubKey(TopKeyName + subKeyName))
            {
                regKey.SetValue(valueName, keyValue);
            }
        }
    }
}
