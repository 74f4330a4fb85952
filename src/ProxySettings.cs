/*
 * Holds the proxy fields in memory. The constructor blanks them, GetParametersFromRegistry loads
 * them from the current user's hive, SetParametersInRegistry writes all five back, and
 * RemoveSubKeyFromRegistry deletes the stored key. Form_Proxy changes them only through
 * SetProxyReferences.
 */
using Microsoft.Win32;

namespace Installer
{
    /// <summary>
    /// Proxy used for the download center, kept in the current user's registry between runs.
    /// </summary>
    public class ProxySettings
    {
        /// <summary>
        /// This path is relative to HKEY_CURRENT_USER, and all three registry methods use this same
        /// path.
        /// </summary>
        static readonly string PROXY_REGISTRY_KEY = @"SOFTWARE\" + InstallerCustomActions.INS_REGISTRY_SUBKEY_PRODUCT_INFO + @"\Proxy";

        public string Host;
        public int Port;
        public string UserName;
        public string Password;
        public string Domain;

        public ProxySettings()
        {
            // A new object therefore holds empty strings and port 0, not nulls, until values are
            // loaded or set.
            ResetProxyReferences();
        }

        public void SetProxyReferences(string strHost, int iPort, string strUserName, string strPassword, string strDomain)
        {
            Host = strHost;
            Port = iPort;
            UserName = strUserName;
            Password = strPassword;
            Domain = strDomain;
        }

        public void ResetProxyReferences()
        {
            SetProxyReferences(string.Empty, 0, string.Empty, string.Empty, string.Empty);
        }

        /// <summary>
        /// A missing key leaves the values as they are; a missing value reads as empty.
        /// </summary>
        public void GetParametersFromRegistry()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(PROXY_REGISTRY_KEY))
            {
                if (key != null)
                {
                    // Each default applies on its own, so a key that has only Host set still gives
                    // empty strings and port 0 for the rest.
                    SetProxyReferences((string)key.GetValue("Host", string.Empty),
                                       (int)key.GetValue("Port", 0),
                                       (string)key.GetValue("UserName", string.Empty),
                                       (string)key.GetValue("Password", string.Empty),
                                       (string)key.GetValue("Domain", string.Empty));
                }
            }
        }

        public void SetParametersInRegistry()
        {
            // CreateSubKey opens the key for writing if it exists or creates it if not; all five
            // values are then overwritten.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(PROXY_REGISTRY_KEY))
            {
                key.SetValue("Host", Host);
                // The port is stored as a DWord so that the (int) cast in
                // GetParametersFromRegistry reads it back.
                key.SetValue("Port", Port, RegistryValueKind.DWord);
                key.SetValue("UserName", UserName);
                key.SetValue("Password", Password);
                key.SetValue("Domain", Domain);
            }
        }

        public void RemoveSubKeyFromRegistry()
        {
            // Passing false means a missing key raises no exception; the key and any subkeys under
            // it are removed.
            Registry.CurrentUser.DeleteSubKeyTree(PROXY_REGISTRY_KEY, false);
        }
    }
}
