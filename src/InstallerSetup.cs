/*
 * Describes one installable item and, through ListSetup, a list of child items. Both parameterized
 * constructors go through Init. One of them sets an executable to launch and leaves the setup
 * prefix and extension empty. The other sets the prefix and extension and leaves the executable
 * empty. AddInListCheckSO adds a child only when its relative directory suits the bitness of the
 * running Windows. The backup and delete lists start empty and are filled by the caller.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace Installer
{
    public class InstallerSetup
    {
        public string RegistrySubkeyProductInfo;
        public string RelativeDirectory;
        public string SetupPrefix;
        public string SetupExt;
        public string ExeToLaunch;
        public string Decription;
        public bool bInstall;

        public string PrefixBackupDirName;

        // files and dirs backup before install, used for rollback
        public List<string> ListBackupDir;
        // dirs to delete before install
        public List<string> ListDeleteDir;

        public List<InstallerSetup> ListSetup;

        /// <summary>
        /// Leaves every string empty and every list new and empty, the same starting state Init
        /// produces.
        /// </summary>
        public InstallerSetup()
        {
            RegistrySubkeyProductInfo = string.Empty;
            RelativeDirectory = string.Empty;
            SetupPrefix = string.Empty;

            SetupExt = string.Empty;
            ExeToLaunch = string.Empty;
            Decription = string.Empty;

            bInstall = false;

            PrefixBackupDirName = string.Empty;

            ListBackupDir = new List<string>();
            ListDeleteDir = new List<string>();
            ListSetup = new List<InstallerSetup>();
        }

      
        public InstallerSetup(string strSubkeyProductInfo, string strPrefixBackupDirName, string strDescr, string strDir, string strExeToLaunch)
        {
            Init(strSubkeyProductInfo, strPrefixBackupDirName, strDescr, strDir, strExeToLaunch, string.Empty, string.Empty);
        }

       
        public InstallerSetup(string strSubkeyProductInfo, string strPrefixBackupDirName, string strDescr, string strDir, string strPrefix, string strExt)
        {
            Init(strSubkeyProductInfo, strPrefixBackupDirName, strDescr, strDir, string.Empty, strPrefix, strExt);
        }

       
        private void Init(string strSubkeyProductInfo, string strPrefixBackupDirName, string strDescr, string strDir, string strExeToLaunch, string strSetupPrefix, string strSetupExt)
        {
            RegistrySubkeyProductInfo = strSubkeyProductInfo;
            RelativeDirectory = strDir;
            // An empty description falls back to the relative directory; a null description is
            // stored as null, because null is not equal to string.Empty.
            if (strDescr != string.Empty)
                this.Decription = strDescr;
            else
                this.Decription = RelativeDirectory;

            SetupPrefix = strSetupPrefix;
            SetupExt = strSetupExt;
            ExeToLaunch = strExeToLaunch;
            bInstall = false;

            PrefixBackupDirName = strPrefixBackupDirName;

            // Fresh lists per call, so instances never share backup, delete or child lists.
            ListBackupDir = new List<string>();
            ListDeleteDir = new List<string>();
            ListSetup = new List<InstallerSetup>();
        }

        public void AddInListCheckSO(InstallerSetup s)
        {
            // A result above zero means "\x86" or "\x64" occurs after the first character; a path
            // starting with the marker counts as architecture-neutral and is always added.
            int X86IdxDir = s.RelativeDirectory.IndexOf("\\x86");
            int X64IdxDir = s.RelativeDirectory.IndexOf("\\x64");
            if (X86IdxDir > 0 || X64IdxDir > 0)
            {
                // Example: "Drivers\x64" is added on 64-bit Windows and dropped on 32-bit;
                // "Drivers\x86" is the reverse; "Docs" is added on both.
                if (Environment.Is64BitOperatingSystem == true)
                {
                    if (X64IdxDir > 0)
                    {
                        ListSetup.Add(s);
                    }
                }
                else
                {
                    if (X86IdxDir > 0)
                    {
                        ListSetup.Add(s);
                    }
                }
            }
            else
            {
                ListSetup.Add(s);
            }
        }
    }

}
