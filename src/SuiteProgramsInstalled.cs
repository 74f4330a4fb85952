/*
 * Package carries a program's display name, version and install source. SuiteProgramsInstalled
 * reads the machine-wide Uninstall registry key in both the 32-bit and the 64-bit registry view.
 * It keeps only entries that would show in the installed-programs list: they have a display name,
 * and no release type, parent name or system-component flag. An entry is kept only if its display
 * name contains the given substring. That test is case-sensitive.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Installer
{
    public class Package
    {
        string packageNameField;
        string packageVersionField;
        string installSourceField;

        public Package()
        {
            packageNameField = string.Empty;
            packageVersionField = string.Empty;
            installSourceField = string.Empty;
        }

        public string PackageName
        {
            get { return packageNameField; }
            set { packageNameField = value; }
        }
        public string PackageVersion
        {
            get { return packageVersionField; }
            set { packageVersionField = value; }
        }
        public string InstallSource
        {
            get { return installSourceField; }
            set { installSourceField = value; }
        }
    }

    public class SuiteProgramsInstalled
    {
        const string PROGRAMS_REGISTRY_KEY = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall";

        public static List<Package> GetInstalledPrograms(string strSubstringToSearch)
        {
            List<Package> strlist = new List<Package>();

            // The results of the two views are joined without removing duplicates; on 32-bit
            // Windows the 64-bit view opens the same keys, so each match is listed twice.
            strlist.AddRange(GetInstalledProgramsFromRegistry(RegistryView.Registry32, strSubstringToSearch));
            strlist.AddRange(GetInstalledProgramsFromRegistry(RegistryView.Registry64, strSubstringToSearch));

            return strlist;
        }

        private static IEnumerable<Package> GetInstalledProgramsFromRegistry(RegistryView registryView, string strSubstringToSearch)
        {
            List<Package> strlist = new List<Package>();

            using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView).OpenSubKey(PROGRAMS_REGISTRY_KEY))
            {
                foreach (string subkey_name in key.GetSubKeyNames())
                {
                    using (RegistryKey subkey = key.OpenSubKey(subkey_name))
                    {
                        if (IsProgramVisible(subkey))
                        {
                            // IsProgramVisible has already required a non-empty DisplayName, so
                            // the value is never null here.
                            string appName = (string)subkey.GetValue("DisplayName");

                            if (appName.Contains(strSubstringToSearch))
                            {
                                Package p = new Package();
                                p.PackageName = appName;
                                // DisplayVersion and InstallSource may be absent from the subkey,
                                // in which case GetValue returns null and null is stored.
                                p.PackageVersion = (string)subkey.GetValue("DisplayVersion");
                                p.InstallSource = (string)subkey.GetValue("InstallSource");
                                strlist.Add(p);
                            }
                        }
                    }
                }
            }

            return strlist;
        }

        private static bool IsProgramVisible(RegistryKey subkey)
        {
            string name = (string)subkey.GetValue("DisplayName");
            string releaseType = (string)subkey.GetValue("ReleaseType");
            string parentName = (string)subkey.GetValue("ParentDisplayName");

            // Any SystemComponent value, even 0, hides the entry, because only a missing value
            // passes the null check.
            object systemComponent = subkey.GetValue("SystemComponent");

            // Entries with a ReleaseType or a ParentDisplayName are treated as updates or parts of
            // another product and are hidden.
            return !string.IsNullOrEmpty(name) && string.IsNullOrEmpty(releaseType) && string.IsNullOrEmpty(parentName) && systemComponent == null;
        }
    }
}
