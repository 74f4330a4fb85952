using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Installer.Tests
{
    /// <summary>
    /// Serves the download center stand-in (stubs/download-center) on loopback.
    /// </summary>
    public class DownloadCenterFixture : IDisposable
    {
        public string BaseUrl;
        private Process _server;

        public DownloadCenterFixture()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int iPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            ProcessStartInfo psi = new ProcessStartInfo("python3", string.Format("-m http.server {0} --bind 127.0.0.1 --directory \"{1}\"", iPort, Path.GetDirectoryName(TestEnv.PackagesDir)));
            psi.UseShellExecute = false;
            psi.RedirectStandardError = true;
            _server = Process.Start(psi);
            _server.BeginErrorReadLine();
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", iPort)) { break; }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            BaseUrl = string.Format("http://127.0.0.1:{0}/FlashPackages/", iPort);
        }

        public void Dispose()
        {
            _server.Kill();
        }
    }

    public class DownloadTests : IClassFixture<DownloadCenterFixture>
    {
        private DownloadCenterFixture _center;
        private List<GenericTaskActionElement> _events = new List<GenericTaskActionElement>();
        private AutoResetEvent _finished = new AutoResetEvent(false);

        public DownloadTests(DownloadCenterFixture center)
        {
            _center = center;
        }

        /// <summary>
        /// Loads the list as Form_Main does (Load button), into a manager that downloads to
        /// strTargetDir.
        /// </summary>
        private DownloadManager Load(string strTargetDir)
        {
            DownloadManager dm = new DownloadManager(string.Empty, strTargetDir + Path.DirectorySeparatorChar);
            dm.NotifyGuiEvent += (sender, e) =>
            {
                lock (_events)
                {
                    _events.Add(e.actionInfo);
                }
                if (e.actionInfo.ActionName == "PACKAGES_LIST" || e.actionInfo.ActionInfo == "ALL_STOP")
                {
                    _finished.Set();
                }
            };
            dm.SetReferences(_center.BaseUrl + DownloadManager.DEFAULT_INDEX);
            dm.Start_ThreadLoadPackagesList();
            Assert.True(_finished.WaitOne(30000));
            return dm;
        }

        private void Download(DownloadManager dm, params string[] arrRelPaths)
        {
            foreach (string strRelPath in arrRelPaths)
            {
                PackageFileDownload pfd = dm._ListAvailablePackages.FirstOrDefault(p => p.strHREF == _center.BaseUrl + strRelPath);
                if (pfd == null)
                {
                    pfd = new PackageFileDownload();
                    pfd.strHREF = _center.BaseUrl + strRelPath;
                    dm._ListAvailablePackages.Add(pfd);
                }
                pfd.bDownloadSelected = true;
            }
            _events.Clear();
            dm.Download();
            Assert.True(_finished.WaitOne(60000));
        }

        [Fact]
        public void LoadListsTheLinksOfWantedTypesButNotTheProgramItself()
        {
            DownloadManager dm = Load(TestEnv.NewTempDir());
            Assert.Equal(new[] { "InstallerComponents.xml", "FlashSetup/Setup_v1.9.0.msi", "FlashSetup/Setup_v1.10.0.msi",
                                 "FlashSetupWorkstation/Setup_v2.0.1.msi", "ThirdPartsComponents/x86/Runtime_x86.msu",
                                 "ThirdPartsComponents/x64/Runtime_x64.msu" },
                         dm._ListAvailablePackages.Select(p => p.strHREF.Replace(_center.BaseUrl, string.Empty)));
        }

        [Fact]
        public void DownloadWritesTheTickedFilesUnderTheirFoldersAndAMissingOneEndsInError()
        {
            string strTargetDir = TestEnv.NewTempDir();
            DownloadManager dm = Load(strTargetDir);
            Download(dm, "FlashSetup/Setup_v1.10.0.msi", "ThirdPartsComponents/x64/Runtime_x64.msu", "FlashSetup/Setup_v0.0.1.msi");

            foreach (string strRelPath in new[] { "FlashSetup/Setup_v1.10.0.msi", "ThirdPartsComponents/x64/Runtime_x64.msu" })
            {
                Assert.Equal(File.ReadAllText(Path.Combine(TestEnv.PackagesDir, strRelPath)), File.ReadAllText(Path.Combine(strTargetDir, strRelPath)));
            }
            Assert.False(File.Exists(Path.Combine(strTargetDir, "FlashSetup/Setup_v1.9.0.msi")));
            Assert.False(File.Exists(Path.Combine(strTargetDir, "FlashSetup/Setup_v0.0.1.msi")));

            List<string> results = _events.Where(e => e.ActionInfo == "SUCCESS" || e.ActionInfo == "ERROR")
                                          .Select(e => ((FileDownloadManager)e.MyObject).FileName + " " + e.ActionInfo).ToList();
            Assert.Equal(new[] { "Setup_v1.10.0.msi SUCCESS", "Runtime_x64.msu SUCCESS", "Setup_v0.0.1.msi ERROR" }, results);
            Assert.Equal("ALL_STOP", _events.Last().ActionInfo);
        }

        [Fact]
        public void AnExistingComponentsFileIsBackedUpAndTheBackupDroppedWhenTheNewOneIsTheSame()
        {
            string strTargetDir = TestEnv.NewTempDir();
            string strComponents = Path.Combine(strTargetDir, "InstallerComponents.xml");
            File.WriteAllText(strComponents, "<InstallerConfig />");
            DownloadManager dm = Load(strTargetDir);

            Download(dm, "InstallerComponents.xml");
            Assert.Equal(File.ReadAllText(Path.Combine(TestEnv.PackagesDir, "InstallerComponents.xml")), File.ReadAllText(strComponents));
            string strBackup = Directory.GetDirectories(strTargetDir, "*_Bkp").Single();
            Assert.Equal("<InstallerConfig />", File.ReadAllText(Path.Combine(strBackup, "InstallerComponents.xml")));

            // backup folders are named by the second
            Thread.Sleep(1100);
            Download(dm, "InstallerComponents.xml");
            Assert.Equal(strBackup, Directory.GetDirectories(strTargetDir, "*_Bkp").Single());
            Assert.True(File.Exists(strComponents));
        }
    }
}
