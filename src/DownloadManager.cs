/*
 * Finds the downloadable packages and downloads the selected ones, reporting each step to the GUI
 * through NotifyGuiEvent. Start_ThreadLoadPackagesList fills _ListAvailablePackages on a
 * BackgroundWorker. Download then takes the packages whose bDownloadSelected is set and gives each
 * one a FileDownloadManager and an unstarted thread. StartDownloadPackages starts those threads
 * while _activeDownloadCount stays below _iNumThreadContemporary, and every finished download
 * calls it again to start the next one. The static dtStartOperationDownload is shared with
 * FileDownloadManager, which uses it to name its backup folders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;
using System.Security.Cryptography.X509Certificates;
using System.Linq;


namespace Installer
{
    /// <summary>
    /// Manager to coordinate multi thread packeages download 
    /// </summary>
    public class DownloadManager
    {
        public static string DEFAULT_DOWNLOAD_CENTER = "http://products.softhouse.example/DownloadCenter/";
        public static string DEFAULT_FLASH_PACK_DIR = "FlashPackages/";
        public static string DEFAULT_MISTIC_PACK_DIR = "MisticPackages/";
        public static string DEFAULT_OMNIA_PACK_DIR = "OmniaPackages/";
        public static string DEFAULT_NEXT_PACK_DIR = "NextPackages/";

        /// <summary>
        /// Index page name. Download strips it from the source URL, and what remains is the base
        /// that package links are mapped from onto the target folder.
        /// </summary>
        public static string DEFAULT_INDEX = "lastrev.html";

        public static string DEFAULT_DOWNLOAD_TARGET_DIR = @"C:\";

        /// <summary>
        /// Semicolon-separated wildcard patterns. The constructor copies them into
        /// _strListPackagesFileTypes, which is handed to DownloadCenterManager when the package
        /// list is built.
        /// </summary>
        public static string DEFAULT_FILE_TYPES = "*.exe;*.msi;*.xml;*.dll;*.config;*.ini;*.xslt;*.bat;*.zip;*.msu";

        /// <summary>
        /// Set while a StartDownloadPackages pass runs, and read and written only under
        /// _lockObjectStartDownloadPackages. It turns away a nested call on the same thread, which
        /// the reentrant Monitor lock alone would let in.
        /// </summary>
        private bool _inStartDownloadPackages = false;

        private object _lockObjectStartDownloadPackages = new object();
        /// <summary>
        /// Guards _activeDownloadCount: StartDownloadPackages increments it when it starts a
        /// thread, and finishing download threads decrement it in download_DownloadCompleted.
        /// </summary>
        private object _lockObject = new object();

        /// <summary>
        /// Static so that FileDownloadManager can read it: it formats this time as the backup
        /// folder name, so every special file replaced during one run goes into folders with the
        /// same stamp. The constructor and each Download call reset it.
        /// </summary>
        public static DateTime dtStartOperationDownload;
        private String _strPackagesSourceUrl;
        private String _strPackagesTargetDir;
        private int _iNumThreadContemporary;
        private string _strListPackagesFileTypes;
        private ProxySettings _proxy;

        /// <summary>
        /// Kept between calls so that a second list request made while a load is running can be
        /// ignored; every new load gets a new worker.
        /// </summary>
        private BackgroundWorker _workerThread = null;
        
        /// <summary>
        /// Replaced as a whole by bw_DoWork on the worker thread. Download and
        /// StartDownloadPackages walk it in order, using each entry's selection flag, thread and
        /// FileDownloadManager.
        /// </summary>
        public List<PackageFileDownload> _ListAvailablePackages;
        /// <summary>
        /// Number of selected packages, computed by Download. StartDownloadPackages compares its
        /// count of finished packages with it to decide when all downloads are over.
        /// </summary>
        int _iNumDownloadSelected = 0;

        /// <summary>
        /// attribute to track active threads
        /// </summary>
        int _activeDownloadCount;


        /// <summary>
        /// Definition of delegate for use with the GuiEvents
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void NotifyGuiEventHandler(object sender, NotifyGuiEventArgs e);

        /// <summary>
        /// Event to show in the Gui the download actions (Start, Progress, Completed)
        /// </summary>
        public event NotifyGuiEventHandler NotifyGuiEvent;

        
        /// <summary>
        /// Inizializza download manager
        /// </summary>
        /// <param name="strPackagesSourceUrl"></param>
        /// <param name="strPackagesTargetDir"></param>
        public DownloadManager(
            string strPackagesSourceUrl,
            string strPackagesTargetDir)
        {
            _inStartDownloadPackages = false;
            _strPackagesSourceUrl = strPackagesSourceUrl;
            _strPackagesTargetDir = strPackagesTargetDir;
            _strListPackagesFileTypes = DEFAULT_FILE_TYPES;
            _proxy = new ProxySettings();

            _ListAvailablePackages = new List<PackageFileDownload>();
            // A thread is started only while _activeDownloadCount is below this value, so with 1
            // the packages download one after another.
            _iNumThreadContemporary = 1;
            _iNumDownloadSelected = 0;
            DownloadManager.dtStartOperationDownload = System.DateTime.Now;
        }

        /// <summary>
        /// Aggiorna url di download
        /// </summary>
        /// <param name="strPackagesSourceUrl"></param>
        public void SetReferences(string strPackagesSourceUrl)
        {
            // Trim removes only leading and trailing spaces, asterisks, dots and parentheses. A
            // trailing slash is kept, which matters because Download maps package links by
            // replacing this base.
            _strPackagesSourceUrl = strPackagesSourceUrl.Trim(new char[] { ' ', '*','.','(',')' });
        }


        /// <summary>
        /// When the system reports a default proxy, this loads the stored settings into _proxy and
        /// shows Form_Proxy, which receives _proxy itself. It then stores the settings in the
        /// registry and copies the dialog's PS values into _proxy. Without a proxy, the references
        /// are reset and the registry key is removed. Call it before loading or downloading,
        /// because DownloadCenterManager and every FileDownloadManager get this same _proxy object.
        /// </summary>
        public void CheckProxy()
        {

            //Manage connection type
            System.Net.WebProxy proxy = System.Net.WebProxy.GetDefaultProxy();
            if (proxy.Address != null)
            {
                //a proxy is used to connect
                _proxy.GetParametersFromRegistry();

                Installer.Form_Proxy proxyform = new Installer.Form_Proxy(_proxy);
                proxyform.ShowDialog();

                _proxy.SetParametersInRegistry();
                _proxy.SetProxyReferences(
                   proxyform.PS.Host,
                   proxyform.PS.Port,
                   proxyform.PS.UserName,
                   proxyform.PS.Password,
                   proxyform.PS.Domain);
                proxyform.Dispose();
            }
            else
            {
                _proxy.ResetProxyReferences();
                _proxy.RemoveSubKeyFromRegistry();
            }
        }
       
        /// <summary>
        /// Starts loading the package list in the background. The result arrives as a PACKAGES_LIST
        /// notification whose ActionInfo is Completed, Canceled, or Error followed by the message.
        /// </summary>
        public void Start_ThreadLoadPackagesList()
        {
            //A list load still running keeps its worker
            if (_workerThread != null && _workerThread.IsBusy)
            {
                return;
            }

            //First of all create a background worker
            _workerThread = new BackgroundWorker();

            //Bind events to correspond with the method
            _workerThread.DoWork += new DoWorkEventHandler(bw_DoWork);
            _workerThread.ProgressChanged += new ProgressChangedEventHandler(bw_ProgressChanged);
            _workerThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);

            //Last execute background with an asynchronous method
            if (_workerThread.IsBusy != true)
            {
                _workerThread.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Sub thread execution
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            if (worker.CancellationPending == true)
            {
                e.Cancel = true;
                return;
            }
            // Runs on the worker thread. _ListAvailablePackages is replaced only when ListFiles
            // returns; if it throws, the old list stays.
            Installer.DownloadCenterManager dcm = new DownloadCenterManager(_strPackagesSourceUrl, _strListPackagesFileTypes, _proxy);
            _ListAvailablePackages = dcm.ListFiles();
        }

        private void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // An exception thrown in bw_DoWork does not escape the worker thread; it arrives here
            // as e.Error and becomes an Error notification.
            if (e.Cancelled == true)
            {
                FireNotifyGuiEventPackagesListLoaded("Canceled");
            }
            else if (e.Error != null)
            {
                FireNotifyGuiEventPackagesListLoaded("Error: " + e.Error.Message);
            }
            else
            {
                FireNotifyGuiEventPackagesListLoaded("Completed");
            }
        }


        /// <summary>
        /// Every Fire method builds a GenericTaskActionElement whose ActionName and ActionInfo pair
        /// tells the subscriber which step happened, and does nothing when no handler is attached.
        /// </summary>
        public void FireNotifyGuiEventPackagesListLoaded(string actionInfo)
        {
            if (NotifyGuiEvent != null)
            {
                GenericTaskActionElement element = new GenericTaskActionElement();
                element.ActionInfo = actionInfo;
                element.ActionName = "PACKAGES_LIST";
                NotifyGuiEventArgs e = new NotifyGuiEventArgs(element);
                NotifyGuiEvent(this, e);
            }
        }

        /// <summary>
        /// Fire il progressivo del download
        /// </summary>
        /// <returns></returns>
        public void FireNotifyGuiEventPackageListDownloadProgress(int iMax, int iValue)
        {
            if (NotifyGuiEvent != null)
            {
                GenericTaskActionElement element = new GenericTaskActionElement();
                element.MyObject = null;
                element.ActionInfo = "PROGRESS_LIST";
                element.ActionName = "DOWNLOAD";
                // iMax is the number of selected packages; Download sends the value 0 before any
                // thread starts.
                element.StatusCounterMax = iMax;
                element.StatusCounter = iValue;
                NotifyGuiEventArgs e = new NotifyGuiEventArgs(element);
                NotifyGuiEvent(this, e);
            }
        }

        /// <summary>
        /// Starting, Progress and Attempt notifications come from FileDownloadManager events, so
        /// they run on the package's download thread, not on the thread that called Download.
        /// Subscribers read the manager's counters and flags from MyObject.
        /// </summary>
        public void FireNotifyGuiEventPackageDownloadStarting(FileDownloadManager fdm)
        {
            if (NotifyGuiEvent != null)
            {
                GenericTaskActionElement element = new GenericTaskActionElement();
                element.MyObject = fdm;
                element.ActionInfo = "START";
                element.ActionName = "DOWNLOAD";
                NotifyGuiEventArgs e = new NotifyGuiEventArgs(element);
                NotifyGuiEvent(this, e);
            }
        }

        public void FireNotifyGuiEventPackageDownloadProgress(FileDownloadManager fdm)
        {
            if (NotifyGuiEvent != null)
            {
                GenericTaskActionElement element = new GenericTaskActionElement();
                element.MyObject = fdm;
                element.ActionInfo = "PROGRESS";
                element.ActionName = "DOWNLOAD";
                NotifyGuiEventArgs e = new NotifyGuiEventArgs(element);
                NotifyGuiEvent(this, e);
            }
        }

        public void FireNotifyGuiEventPackageDownloadAttempt(FileDownloadManager fdm)
        {
            if (NotifyGuiEvent != null)
            {
                GenericTaskActionElement element = new GenericTaskActionElement();
                element.MyObject = fdm;
                element.ActionInfo = "ATTEMPT";
                element.ActionName = "DOWNLOAD";
                NotifyGuiEventArgs e = new NotifyGuiEventArgs(element);
                NotifyGuiEvent(this, e);
            }
        }

        public void FireNotifyGuiEventPackageDownloadCompleted(FileDownloadManager fdm)
        {
            if (NotifyGuiEvent != null)
            {
                GenericTaskActionElement element = new GenericTaskActionElement();
                element.ActionName = "DOWNLOAD";
                element.MyObject = fdm;
                // Reads the flag set by FileDownloadManager, or by the setup failure path in
                // Download. The manager, with its stored exception, travels in MyObject.
                if (fdm._IsDownloadSuccessful)
                    element.ActionInfo = "SUCCESS";
                else
                    element.ActionInfo = "ERROR";
                NotifyGuiEventArgs e = new NotifyGuiEventArgs(element);
                NotifyGuiEvent(this, e);
            }
        }

        /// <summary>
        /// ALL_STOP is raised once StartDownloadPackages counts as many finished packages as were
        /// selected.
        /// </summary>
        public void FireNotifyGuiEventPackagesAllDownloadFinished()
        {
            if (NotifyGuiEvent != null)
            {
                GenericTaskActionElement element = new GenericTaskActionElement();
                element.MyObject = null;
                element.ActionInfo = "ALL_STOP";
                element.ActionName = "DOWNLOAD";
                NotifyGuiEventArgs e = new NotifyGuiEventArgs(element);
                NotifyGuiEvent(this, e);
            }
        }

        /// <summary>
        /// Used for failures that have no FileDownloadManager to report through; the exception
        /// itself goes in MyObject.
        /// </summary>
        public void FireNotifyGuiEventPackagesDownloadError(Exception ex)
        {
            if (NotifyGuiEvent != null)
            {
                GenericTaskActionElement element = new GenericTaskActionElement();
                element.MyObject = ex;
                element.ActionInfo = "ERROR";
                element.ActionName = "DOWNLOAD";
                NotifyGuiEventArgs e = new NotifyGuiEventArgs(element);
                NotifyGuiEvent(this, e);
            }
        }

        /// <summary>
        /// Opera il download
        /// </summary>
        public void Download()
        {
            // Restamped so that backup folders made in this run share this time.
            DownloadManager.dtStartOperationDownload = System.DateTime.Now;

            _activeDownloadCount = 0;
            // Counted before any thread is built because StartDownloadPackages needs the total to
            // detect the end. With zero selected nothing would ever raise ALL_STOP, hence the
            // early return.
            _iNumDownloadSelected = _ListAvailablePackages.Count(ii => ii.bDownloadSelected == true);

            if (_iNumDownloadSelected == 0)
            {
                MessageBox.Show("Please select one or more files to download.");
                return;
            }

            //Count download selected packages
            FireNotifyGuiEventPackageListDownloadProgress(_iNumDownloadSelected, 0);

            foreach (PackageFileDownload pp in _ListAvailablePackages)
            {
                if (!pp.bDownloadSelected)
                {
                    continue;
                }
                try
                {
                    // Example: a source URL ending in DC/lastrev.html loses the index name,
                    // leaving the base ...DC/. A link ...DC/Flash/a.exe with target C:\Dl\ becomes
                    // C:\Dl\Flash/a.exe and then C:\Dl\Flash\a.exe, and its folder C:\Dl\Flash
                    // goes to the FileDownloadManager. A link outside the base is left unchanged
                    // by Replace.
                    string strPackageDownloadUrl = pp.strHREF;

                    //Replace los indexes from the download url
                    string strSourceUrl = this._strPackagesSourceUrl.Replace(DownloadManager.DEFAULT_INDEX, String.Empty);

                    //Exclude file name from relative path
                    string strPath = strPackageDownloadUrl.Replace(strSourceUrl, _strPackagesTargetDir).Replace('/', '\\');
                    // Rejects a mapped path that resolves outside the target folder, such as one
                    // climbing out through .. segments. The throw lands in the catch below, so no
                    // thread is created for that package.
                    if (!IsPathInsideFolder(strPath, _strPackagesTargetDir))
                    {
                        throw new InvalidOperationException("The package path is outside the download folder: " + strPackageDownloadUrl);
                    }
                    string strNewFileDownloadFolder = Path.GetDirectoryName(strPath);


                    //strPath -> percorso sul web
                    //strNewFileDownloadFolder -> percorso di output con directory annesse (sono quelle che devono essere appese al percorso di output)


                    pp.fileDownloadMan = new FileDownloadManager(strPackageDownloadUrl, strNewFileDownloadFolder, _proxy);
                    // All four events are attached before the thread exists because
                    // FileDownloadManager invokes them directly from StartDownload.
                    pp.fileDownloadMan.FireGuiEventDownloadStarting += new FileDownloadManager._delDownloadStarting(download_DownloadStarting);
                    pp.fileDownloadMan.FireGuiEventDownloadProgress += new FileDownloadManager._delDownloadProgress(download_DownloadProgress);
                    pp.fileDownloadMan.FireGuiEventDownloadAttempt += new FileDownloadManager._delDownloadAttempt(download_DownloadAttempt);
                    pp.fileDownloadMan.FireGuiEventDownloadCompleted += new FileDownloadManager._delDownloadCompleted(download_DownloadCompleted);

                    ThreadStart dStart = new ThreadStart(pp.fileDownloadMan.StartDownload);
                    // Created but not started here. StartDownloadPackages decides when to start
                    // it, and the Unstarted state is how it tells waiting packages from the
                    // others.
                    pp.myThread = new Thread(dStart);
                    pp.myThread.Name = strPackageDownloadUrl; //optional
                }
                catch (Exception ex1)
                {
                    // A package that failed before it got a FileDownloadManager is reported
                    // through a generic ERROR notification instead of a completed one.
                    if (pp != null && pp.fileDownloadMan != null)
                    {
                        pp.fileDownloadMan._IsDownloadSuccessful = false;
                        FireNotifyGuiEventPackageDownloadCompleted(pp.fileDownloadMan);
                    }
                    else
                    {
                        FireNotifyGuiEventPackagesDownloadError(ex1);
                    }
                }
            }
            // Starts the first threads, up to the concurrency limit; the others start one at a
            // time from download_DownloadCompleted.
            StartDownloadPackages();
        }

        /// <summary>
        /// A separator is appended to the full base so that a sibling folder with the same prefix
        /// fails. For example, base C:\Dl becomes C:\Dl\, so C:\Dl\Flash\a.exe passes and
        /// C:\Dl2\a.exe does not. An empty base means the current directory, and case is ignored.
        /// </summary>
        private static bool IsPathInsideFolder(string path, string baseDir)
        {
            string fullBase = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        private void download_DownloadStarting(FileDownloadManager fdm)
        {
            FireNotifyGuiEventPackageDownloadStarting(fdm);
        }

        private void download_DownloadProgress(FileDownloadManager fdm)
        {
            FireNotifyGuiEventPackageDownloadProgress(fdm);
        }
        
        private void download_DownloadAttempt(FileDownloadManager fdm)
        {
            FireNotifyGuiEventPackageDownloadAttempt(fdm);
        }

        /// <summary>
        /// Runs on the finishing download thread. It frees a slot under _lockObject first, so the
        /// following StartDownloadPackages pass can start the next waiting package.
        /// </summary>
        private void download_DownloadCompleted(FileDownloadManager fdm)
        {
            //acquisisco il lock
            lock (_lockObject)
            {
                _activeDownloadCount--; //decremento il numero delle connessioni attive
            }

            FireNotifyGuiEventPackageDownloadCompleted(fdm);

            StartDownloadPackages();
        }
       

        /// <summary>
        /// Method to control multiple requests from the threads and start download packages
        /// </summary>
        private void StartDownloadPackages()
        {
            // Called from Download and from every finishing thread, so this lock runs the passes
            // one at a time. A pass starts waiting threads in list order until the limit is hit.
            // It also counts the selected packages that are no longer waiting, meaning those with
            // no thread or with a thread already started, including the one now finishing.
            lock (_lockObjectStartDownloadPackages)
            {
                if (_inStartDownloadPackages == false)
                {
                    _inStartDownloadPackages = true;

                    bool bDownloadPackagesCompleted = false;
                    int iNumDownloadSelectedCompleted = 0;

                    foreach (PackageFileDownload pp in this._ListAvailablePackages)
                    {
                        try
                        {
                            if (pp.bDownloadSelected)
                            {
                                // A package whose setup failed in Download has no thread and counts as done.
                                if (pp.myThread != null && pp.myThread.ThreadState == ThreadState.Unstarted)
                                {
                                    //WE STARTED THREAD ONLY IF IT IS UNSTARTED
                                    if (!pp.fileDownloadMan._IsStarted)
                                    {
                                        //controllo che il numero di thread che sono attivi in questo momento non superino quelli impostati
                                        //lo lockko
                                        lock (_lockObject)
                                        {
                                            if (_activeDownloadCount >= this._iNumThreadContemporary)
                                            {
                                                // The break also stops the counting, so a pass that
                                                // hits the limit never reports ALL_STOP. Example
                                                // with three selected and limit 1: Download starts
                                                // A. A's completion pass counts A and starts B. B's
                                                // pass counts A and B and starts C. C's pass counts
                                                // all three and raises ALL_STOP.
                                                break; // l'iterazione prosegue quando un thread termina
                                            }
                                            else
                                            {
                                                //se il numero è inferiore allora ne lancio uno nuovo e lo registro come attivo
                                                pp.myThread.Start();
                                                _activeDownloadCount++;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    iNumDownloadSelectedCompleted += 1;

                                    if (iNumDownloadSelectedCompleted == _iNumDownloadSelected)
                                    {
                                        bDownloadPackagesCompleted = true;
                                    }
                                }
                            }                            
                        }
                        catch (Exception ex1)
                        {
                            // A package whose check or start throws is reported and counted as
                            // finished, so the end can still be reached.
                            FireNotifyGuiEventPackagesDownloadError(ex1);
                            iNumDownloadSelectedCompleted += 1;

                            if (iNumDownloadSelectedCompleted == _iNumDownloadSelected)
                            {
                                bDownloadPackagesCompleted = true;
                            }
                        }
                    }

                    if (bDownloadPackagesCompleted == true)
                    {
                        FireNotifyGuiEventPackagesAllDownloadFinished();
                    }

                    // Cleared before the lock is released so that the next waiting call runs its
                    // own pass.
                    _inStartDownloadPackages = false;
                }
            }            
        }
    }
}
