/*
 * Exercises the package downloader against local HTTP servers. One is a python http.server shared
 * by the class and serving the packages folder; the other is a per-test HttpListener that answers
 * chunked. Load starts the list download and blocks on _finished until the manager reports the
 * list. Download then ticks entries and blocks again until ALL_STOP, while every GUI event lands
 * in _events for the assertions. Load must run before Download, since Download reuses the base URL
 * and the list that Load filled.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Installer.Tests
{
    /// <summary>
    /// Serves the download center stand-in (stubs/download-center) on loopback.
    /// </summary>
    public class DownloadCenterFixture : IDisposable
    {
        /// <summary>
        /// Points at the FlashPackages folder on the server, with a trailing slash so relative
        /// paths can be appended directly.
        /// </summary>
        public string BaseUrl;
        private Process _server;

        public DownloadCenterFixture()
        {
            // Binding port 0 lets the OS pick a free port, and the listener is stopped at once so
            // the server process can take that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int iPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            // Serving the parent of PackagesDir makes the URL segment FlashPackages map onto
            // PackagesDir itself.
            ProcessStartInfo psi = new ProcessStartInfo("python3", string.Format("-m http.server {0} --bind 127.0.0.1 --directory \"{1}\"", iPort, Path.GetDirectoryName(TestEnv.PackagesDir)));
            psi.UseShellExecute = false;
            psi.RedirectStandardError = true;
            _server = Process.Start(psi);
            // http.server logs each request on stderr. Reading the redirected stream
            // asynchronously keeps a full pipe from stalling the server.
            _server.BeginErrorReadLine();
            // Polls for up to 100 tries 100 ms apart, about ten seconds, until the server accepts
            // a connection. If it never does, BaseUrl is still set and the first request fails.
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
            // Runs once after every test in the class, because xUnit shares this fixture across
            // them.
            _server.Kill();
        }
    }

    /// <summary>
    /// xUnit builds a new instance of this class for each test, so _events and _finished start
    /// fresh while the server is shared.
    /// </summary>
    public class DownloadTests : IClassFixture<DownloadCenterFixture>
    {
        private DownloadCenterFixture _center;
        private string _strBaseUrl;
        private List<GenericTaskActionElement> _events = new List<GenericTaskActionElement>();
        /// <summary>
        /// The handler signals this when the list is loaded or on ALL_STOP. As an AutoResetEvent it
        /// resets after each successful WaitOne, so Load and Download each wait for their own
        /// signal.
        /// </summary>
        private AutoResetEvent _finished = new AutoResetEvent(false);

        public DownloadTests(DownloadCenterFixture center)
        {
            _center = center;
        }

        /// <summary>
        /// A download center on loopback that answers every request with body, sent chunked, so
        /// with no declared length.
        /// </summary>
        private static HttpListener ServeChunked(byte[] body, out string strBaseUrl)
        {
            // Finds a free port the same way as the fixture, then hands it to HttpListener as the
            // prefix.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            strBaseUrl = string.Format("http://127.0.0.1:{0}/FlashPackages/", ((IPEndPoint)free.LocalEndpoint).Port);
            free.Stop();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(strBaseUrl);
            listener.Start();
            // Answers every request with the same body whatever the path, so any ticked file
            // downloads as body. Disposing the listener makes GetContext throw, which ends the
            // loop.
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerResponse response = listener.GetContext().Response;
                        // Chunked transfer sends no Content-Length, so the client has to read
                        // until the stream ends rather than up to a declared size.
                        response.SendChunked = true;
                        response.OutputStream.Write(body, 0, body.Length);
                        response.Close();
                    }
                }
                catch (Exception) { } // closed
            });
            return listener;
        }

        /// <summary>
        /// Loads the list as Form_Main does (Load button), from the stand-in or from strBaseUrl,
        /// into a manager that downloads to strTargetDir.
        /// </summary>
        private DownloadManager Load(string strTargetDir, string strBaseUrl = null)
        {
            _strBaseUrl = strBaseUrl ?? _center.BaseUrl;
            // The target folder is passed with a trailing separator, and the first argument is
            // left empty.
            DownloadManager dm = new DownloadManager(string.Empty, strTargetDir + Path.DirectorySeparatorChar);
            dm.NotifyGuiEvent += (sender, e) =>
            {
                lock (_events)
                {
                    _events.Add(e.actionInfo);
                }
                // PACKAGES_LIST arrives as an action name once the list is loaded; ALL_STOP
                // arrives as action info once every download has ended.
                if (e.actionInfo.ActionName == "PACKAGES_LIST" || e.actionInfo.ActionInfo == "ALL_STOP")
                {
                    _finished.Set();
                }
            };
            // The base URL plus DEFAULT_INDEX is the page whose links become the package list.
            dm.SetReferences(_strBaseUrl + DownloadManager.DEFAULT_INDEX);
            dm.Start_ThreadLoadPackagesList();
            // Fails the test if the list has not arrived within 30 seconds.
            Assert.True(_finished.WaitOne(30000));
            return dm;
        }

        private void Download(DownloadManager dm, params string[] arrRelPaths)
        {
            foreach (string strRelPath in arrRelPaths)
            {
                // Entries are matched by full URL. A path absent from the loaded list is added as
                // a new entry, which lets tests request files the server does not have.
                PackageFileDownload pfd = dm._ListAvailablePackages.FirstOrDefault(p => p.strHREF == _strBaseUrl + strRelPath);
                if (pfd == null)
                {
                    pfd = new PackageFileDownload();
                    pfd.strHREF = _strBaseUrl + strRelPath;
                    dm._ListAvailablePackages.Add(pfd);
                }
                pfd.bDownloadSelected = true;
            }
            // Cleared so the assertions see only this download's events.
            _events.Clear();
            dm.Download();
            // Waits up to 60 seconds for ALL_STOP.
            Assert.True(_finished.WaitOne(60000));
        }

        [Fact]
        public void LoadListsTheLinksOfWantedTypesButNotTheProgramItself()
        {
            DownloadManager dm = Load(TestEnv.NewTempDir());
            // Compares paths in list order after stripping the base URL.
            Assert.Equal(new[] { "InstallerComponents.xml", "FlashSetup/Setup_v1.9.0.msi", "FlashSetup/Setup_v1.10.0.msi",
                                 "FlashSetupWorkstation/Setup_v2.0.1.msi", "ThirdPartsComponents/x86/Runtime_x86.msu",
                                 "ThirdPartsComponents/x64/Runtime_x64.msu" },
                         dm._ListAvailablePackages.Select(p => p.strHREF.Replace(_center.BaseUrl, string.Empty)));
        }

        [Fact]
        public void LoadReadsLinksInSingleQuotesOrWithout()
        {
            string strBaseUrl;
            // Both a single-quoted and an unquoted href are read. Each relative href is resolved
            // against the base URL, as stripping strBaseUrl shows.
            using (ServeChunked(Encoding.ASCII.GetBytes("<a href='A/a.msi'>a</a> <a href=c.exe>c</a>"), out strBaseUrl))
            {
                DownloadManager dm = Load(TestEnv.NewTempDir(), strBaseUrl);
                Assert.Equal(new[] { "A/a.msi", "c.exe" }, dm._ListAvailablePackages.Select(p => p.strHREF.Replace(strBaseUrl, string.Empty)));
            }
        }

        [Fact]
        public void DownloadWritesTheTickedFilesUnderTheirFoldersAndAMissingOneEndsInError()
        {
            string strTargetDir = TestEnv.NewTempDir();
            DownloadManager dm = Load(strTargetDir);
            // Setup_v0.0.1.msi is not in the served folder, so its request fails while the other
            // two succeed.
            Download(dm, "FlashSetup/Setup_v1.10.0.msi", "ThirdPartsComponents/x64/Runtime_x64.msu", "FlashSetup/Setup_v0.0.1.msi");

            foreach (string strRelPath in new[] { "FlashSetup/Setup_v1.10.0.msi", "ThirdPartsComponents/x64/Runtime_x64.msu" })
            {
                Assert.Equal(File.ReadAllText(Path.Combine(TestEnv.PackagesDir, strRelPath)), File.ReadAllText(Path.Combine(strTargetDir, strRelPath)));
            }
            // Setup_v1.9.0.msi was listed but not ticked, and the failed file leaves nothing
            // behind.
            Assert.False(File.Exists(Path.Combine(strTargetDir, "FlashSetup/Setup_v1.9.0.msi")));
            Assert.False(File.Exists(Path.Combine(strTargetDir, "FlashSetup/Setup_v0.0.1.msi")));

            List<string> results = _events.Where(e => e.ActionInfo == "SUCCESS" || e.ActionInfo == "ERROR")
                                          .Select(e => ((FileDownloadManager)e.MyObject).FileName + " " + e.ActionInfo).ToList();
            // Results come in the order the files were ticked, and the last event is ALL_STOP even
            // though one file failed.
            Assert.Equal(new[] { "Setup_v1.10.0.msi SUCCESS", "Runtime_x64.msu SUCCESS", "Setup_v0.0.1.msi ERROR" }, results);
            Assert.Equal("ALL_STOP", _events.Last().ActionInfo);
        }

        [Fact]
        public void AFileSentWithoutDeclaredLengthIsWrittenWhole()
        {
            // 100,000 bytes, ten characters repeated 10,000 times. A read cut short anywhere would
            // show as a mismatch.
            byte[] content = Encoding.ASCII.GetBytes(string.Concat(Enumerable.Repeat("0123456789", 10000)));
            string strTargetDir = TestEnv.NewTempDir();
            string strBaseUrl;
            using (ServeChunked(content, out strBaseUrl))
            {
                // Every path gets the same body, so the file name only decides where the file is
                // written.
                Download(Load(strTargetDir, strBaseUrl), "FlashSetup/Setup_v1.10.0.msi");
            }
            Assert.Equal(content, File.ReadAllBytes(Path.Combine(strTargetDir, "FlashSetup/Setup_v1.10.0.msi")));
        }

        [Fact]
        public void AnExistingComponentsFileIsBackedUpAndTheBackupDroppedWhenTheNewOneIsTheSame()
        {
            string strTargetDir = TestEnv.NewTempDir();
            string strComponents = Path.Combine(strTargetDir, "InstallerComponents.xml");
            // This content differs from the served file, so the first download has to replace it.
            File.WriteAllText(strComponents, "<InstallerConfig />");
            DownloadManager dm = Load(strTargetDir);

            Download(dm, "InstallerComponents.xml");
            Assert.Equal(File.ReadAllText(Path.Combine(TestEnv.PackagesDir, "InstallerComponents.xml")), File.ReadAllText(strComponents));
            // The previous file is kept in a single folder whose name ends in _Bkp, inside the
            // target folder.
            string strBackup = Directory.GetDirectories(strTargetDir, "*_Bkp").Single();
            Assert.Equal("<InstallerConfig />", File.ReadAllText(Path.Combine(strBackup, "InstallerComponents.xml")));

            // backup folders are named by the second
            Thread.Sleep(1100);
            // Waiting more than a second gives a second backup a distinct name. Still finding
            // exactly one folder therefore shows that the backup of an identical file was dropped,
            // not written over the first one.
            Download(dm, "InstallerComponents.xml");
            Assert.Equal(strBackup, Directory.GetDirectories(strTargetDir, "*_Bkp").Single());
            Assert.True(File.Exists(strComponents));
        }

        [Fact]
        public void AnExistingComponentsFileStaysWhenItsNewDownloadFails()
        {
            string strTargetDir = TestEnv.NewTempDir();
            string strComponents = Path.Combine(strTargetDir, "Missing", "InstallerComponents.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(strComponents));
            File.WriteAllText(strComponents, "<InstallerConfig />");

            // No Missing folder exists on the server, so this download fails and the existing file
            // must keep its old content.
            Download(Load(strTargetDir), "Missing/InstallerComponents.xml");
            Assert.Equal("<InstallerConfig />", File.ReadAllText(strComponents));
            Assert.Contains(_events, e => e.MyObject is FileDownloadManager && e.ActionInfo == "ERROR");
        }

        [Fact]
        public void TheHeaderBoxIsOneControlHoweverOftenTheHeaderIsPainted()
        {
            // Makes a fresh working folder current, without a components file.
            TestEnv.NewWorkingDir(false);
            using (Form_Main form = new Form_Main())
            {
                form.Show();
                ListView files = (ListView)form.Controls.Find("listViewFiles", true)[0];
                using (Graphics graphics = files.CreateGraphics())
                {
                    for (int i = 0; i < 5; i++)
                    {
                        // OnDrawColumnHeader is protected, so it is called through reflection.
                        // Five paints of column 0 in a 20×20 box imitate repeated redraws of the
                        // header.
                        typeof(ListView).GetMethod("OnDrawColumnHeader", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(files, new object[] {
                            new DrawListViewColumnHeaderEventArgs(graphics, new Rectangle(0, 0, 20, 20), 0, files.Columns[0], ListViewItemStates.Default, files.ForeColor, files.BackColor, files.Font) });
                    }
                }
                // The header checkbox must be created once and reused, not added on each paint.
                Assert.Single(files.Controls.OfType<CheckBox>());
            }
        }
    }
}
