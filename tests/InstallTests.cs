/*
 * Runs the launcher's install path end to end. The constructor copies every .msi package beside
 * the program and points INSTALLER_STUB_LOG at a log file in a fresh working folder that holds the
 * components file. Tick builds InstallerCustomActions from that folder and marks setups for
 * install. Tests then read the msiexec calls from that log, one line per call with its arguments
 * and working folder. They also read or write the product's uninstall registry key and remove it
 * in finally, so later tests see a new install.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Installer.Tests
{
    /// <summary>
    /// Installs as Form_Main drives it: the packages lie beside the program, the user ticks
    /// setups, and the setups run through the msiexec stand-in on PATH.
    /// </summary>
    public class InstallTests : IDisposable
    {
        const string UNINSTALL_KEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        const string PRODUCT_KEY = "Braroro Elvovia Flash Applications";

        /// <summary>
        /// Packages are looked up beside the assembly that holds InstallerCustomActions.
        /// </summary>
        private string _strProgramDir = Path.GetDirectoryName(typeof(InstallerCustomActions).Assembly.Location);
        private string _strStubLog;

        public InstallTests()
        {
            // Only .msi files are copied, keeping their folders relative to PackagesDir.
            foreach (string strFile in Directory.GetFiles(TestEnv.PackagesDir, "*.msi", SearchOption.AllDirectories))
            {
                // For example, PackagesDir/FlashSetup/Setup_v1.10.0.msi becomes
                // FlashSetup/Setup_v1.10.0.msi under the program folder.
                string strTo = _strProgramDir + strFile.Substring(TestEnv.PackagesDir.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(strTo));
                File.Copy(strFile, strTo, true);
            }
            // NewWorkingDir also makes this folder current, and the components file is read from
            // there.
            _strStubLog = Path.Combine(TestEnv.NewWorkingDir(true), "stubs.log");
            Environment.SetEnvironmentVariable("INSTALLER_STUB_LOG", _strStubLog);
        }

        public void Dispose()
        {
            // Removes the two folders the constructor filled with packages.
            Directory.Delete(Path.Combine(_strProgramDir, "FlashSetup"), true);
            Directory.Delete(Path.Combine(_strProgramDir, "FlashSetupWorkstation"), true);
        }

        private static RegistryKey OpenUninstallKey()
        {
            // Opens the 32-bit registry view under HKLM. CreateSubKey opens the key writable and
            // creates it if it is absent.
            return RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).CreateSubKey(UNINSTALL_KEY);
        }

        /// <summary>
        /// Lists the launcher's platform setups as PopulateComponentsList does and ticks those named.
        /// </summary>
        private InstallerCustomActions Tick(params string[] arrDescriptions)
        {
            // A new instance reads the components file from the current folder.
            InstallerCustomActions ca = new InstallerCustomActions();
            foreach (InstallerSetup setup in ca.FIP.ListSetup.Where(s => arrDescriptions.Contains(s.Decription)))
            {
                string strPackage = string.Empty;
                // Asserts that the package exists and picks its newest version; the chosen package
                // name is discarded here.
                Assert.True(ca.FileSetupExistAndLastVersion(setup, ref strPackage));
                setup.bInstall = true;
            }
            return ca;
        }

        [Fact]
        public void TickingASetupInTheLauncherMarksItAndInstallIsEnabledOnlyWhileSomethingIsTicked()
        {
            using (Form_Main form = new Form_Main())
            {
                form.Show();
                TreeView tree = (TreeView)form.Controls.Find("tsvFlashComponents", true)[0];
                Button install = (Button)form.Controls.Find("btnNext", true)[0];
                // The components file lists three top-level setups, but only two show here. The
                // third-party group, whose .msu packages were not copied beside the program, is
                // absent.
                Assert.Equal(new[] { "Flash Applications", "Flash Workstation" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));

                TreeNode node = tree.Nodes[0];
                node.Checked = true;
                // Each node's Tag is its InstallerSetup, and ticking the node sets bInstall on it.
                Assert.True(((InstallerSetup)node.Tag).bInstall);
                Assert.True(install.Enabled);

                node.Checked = false;
                Assert.False(((InstallerSetup)node.Tag).bInstall);
                Assert.False(install.Enabled);
            }
        }

        [Fact]
        public void NewInstallRunsTheNewestPackageOfEachTickedSetup()
        {
            // A new install is one whose product is not registered, whatever the machine holds.
            using (RegistryKey uninstall = OpenUninstallKey())
            {
                // Passing false means no exception is thrown when the key is already absent.
                uninstall.DeleteSubKeyTree(PRODUCT_KEY, false);
            }
            Tick("Flash Applications", "Flash Workstation").InstallerCommitActions_Operations();

            // Setup_v1.10.0 wins over Setup_v1.9.0, so versions are compared as numbers; compared
            // as text, 1.10.0 would sort before 1.9.0. A new install runs msiexec /i with no
            // further arguments, in the package's own folder.
            Assert.Equal(new[] { "msiexec /i Setup_v1.10.0.msi | " + Path.Combine(_strProgramDir, "FlashSetup"),
                                 "msiexec /i Setup_v2.0.1.msi | " + Path.Combine(_strProgramDir, "FlashSetupWorkstation") },
                         File.ReadAllLines(_strStubLog));
        }

        [Fact]
        public void UpdateBacksUpDeletesRestoresFromThePreviousBackupAndPassesTheTargetDir()
        {
            // The trailing slash is kept: the folder is passed on unchanged as TARGETDIR and
            // expected that way in the command.
            string strTargetDir = TestEnv.NewTempDir() + "/";
            Directory.CreateDirectory(strTargetDir + "Bin");
            File.WriteAllText(strTargetDir + "Bin/app.dll", "app");
            Directory.CreateDirectory(strTargetDir + "Config");
            File.WriteAllText(strTargetDir + "Config/app.cfg", "cfg");
            // An earlier backup holding only Plugins, registered below as BackupDir.
            string strOldBackup = strTargetDir + "Installer/20240101_1000_APPS_BKP_PRODUCT_UPDATE";
            Directory.CreateDirectory(strOldBackup + "/Plugins");
            File.WriteAllText(strOldBackup + "/Plugins/plugin.dll", "plugin");

            using (RegistryKey uninstall = OpenUninstallKey())
            {
                using (RegistryKey product = uninstall.CreateSubKey(PRODUCT_KEY))
                {
                    product.SetValue("TargetDir", strTargetDir);
                    product.SetValue("BackupDir", strOldBackup);
                }
                try
                {
                    // Per the components file, this setup backs up Bin and Config and deletes Bin
                    // and Plugins.
                    Tick("Flash Applications").InstallerCommitActions_Operations();

                    string strNewBackup;
                    using (RegistryKey product = uninstall.OpenSubKey(PRODUCT_KEY))
                    {
                        strNewBackup = (string)product.GetValue("BackupDir");
                    }
                    Assert.EndsWith("_APPS_BKP_PRODUCT_UPDATE", strNewBackup);
                    Assert.NotEqual(strOldBackup, strNewBackup);
                    // The new backup holds the two backed-up folders plus Plugins. Plugins is
                    // taken from the previous backup, since the target folder has none.
                    Assert.Equal("app", File.ReadAllText(strNewBackup + "/Bin/app.dll"));
                    Assert.Equal("cfg", File.ReadAllText(strNewBackup + "/Config/app.cfg"));
                    Assert.Equal("plugin", File.ReadAllText(strNewBackup + "/Plugins/plugin.dll"));
                    // Bin is in the delete list and is removed; Config is only backed up and
                    // stays.
                    Assert.False(Directory.Exists(strTargetDir + "Bin"));
                    Assert.True(File.Exists(strTargetDir + "Config/app.cfg"));

                    // An update runs msiexec with /qb+ ALLUSERS=1 and passes the registered
                    // TargetDir.
                    Assert.Equal(new[] { string.Format("msiexec /i Setup_v1.10.0.msi /qb+ ALLUSERS=1 TARGETDIR={0} | {1}", strTargetDir, Path.Combine(_strProgramDir, "FlashSetup")) },
                                 File.ReadAllLines(_strStubLog));
                }
                finally
                {
                    // Removed even on failure, so other tests start with no registered product.
                    uninstall.DeleteSubKeyTree(PRODUCT_KEY);
                }
            }
        }

        [Fact]
        public void AnUpdateWhoseBackupCannotCopyAFileDeletesNothing()
        {
            string strTargetDir = TestEnv.NewTempDir() + "/";
            Directory.CreateDirectory(strTargetDir + "Bin/Sub");
            File.WriteAllText(strTargetDir + "Bin/app.dll", "app");
            // A socket that a running service keeps can't be copied, like a locked file on Windows.
            Process.Start("python3", string.Format("-c \"import socket; socket.socket(socket.AF_UNIX).bind('{0}Bin/Sub/service.sock')\"", strTargetDir)).WaitForExit();

            using (RegistryKey uninstall = OpenUninstallKey())
            {
                using (RegistryKey product = uninstall.CreateSubKey(PRODUCT_KEY))
                {
                    product.SetValue("TargetDir", strTargetDir);
                }
                try
                {
                    InstallerCustomActions.InstallationType type = InstallerCustomActions.InstallationType.Unknown;
                    // Both the backup and the delete list name Bin. The socket file under Bin/Sub
                    // makes copying the backup fail, so the call returns false and nothing is
                    // deleted.
                    Assert.False(new InstallerCustomActions().BackupBeforeNewInstall(PRODUCT_KEY, "APPS", new List<string> { "Bin" }, new List<string> { "Bin" }, ref type));
                    Assert.True(File.Exists(strTargetDir + "Bin/app.dll"));
                }
                finally
                {
                    uninstall.DeleteSubKeyTree(PRODUCT_KEY);
                }
            }
        }
    }
}
