/*
 * Installs a configured list of setup packages and keeps a backup of each registered product
 * before replacing it. The constructor fixes the start time, derives the product from the running
 * executable's path, opens the log and loads the component list into _fip. InstallerCommitActions
 * starts a BackgroundWorker whose DoWork runs InstallerCommitActions_Operations, which counts the
 * selected setups and then calls LaunchCommitStep for each one in list order. A step checks
 * whether the package version is already installed, may run BackupBeforeNewInstall, picks the
 * highest-versioned package and runs it to completion. The backup reads and writes the Uninstall
 * registry key, may open the backup manager, copies folders, deletes folders and restores missing
 * ones from the previous backup. Progress and status reach the GUI only through NotifyGuiEvent,
 * and every decision is written to the log.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Installer
{
    /// <summary>
    /// Holds the per-run state that every step shares: the start time, the product name, the log
    /// and the loaded parameters. The constructor must finish before any member that logs is used,
    /// because Log dereferences _oLog.
    /// </summary>
    class InstallerCustomActions
    {
        //FIXED SYSTEM PARAMETERS
        //CASE FLASH
        public static string INS_REGISTRY_SUBKEY_PRODUCT_INFO = "Braroro Elvovia Flash Installer";
        public static string INS_REGISTRY_BACKUPDIR_PRODUCT_INFO = "INS";
        public static string INS_SETUP_PRODUCT_LOG = "FlashInstaller.log";

        public static string GAC_REGISTRY_SUBKEY_PRODUCT_INFO = "Braroro Elvovia Flash Common Libraries";
        public static string GAC_REGISTRY_BACKUPDIR_PRODUCT_INFO = "GAC";

        public static string DBS_REGISTRY_SUBKEY_PRODUCT_INFO = "Braroro Elvovia Flash DBComponents";
        public static string DBS_REGISTRY_BACKUPDIR_PRODUCT_INFO = "DBS";

        public static string APP_REGISTRY_SUBKEY_PRODUCT_INFO = "Braroro Elvovia Flash Applications";
        public static string APP_REGISTRY_BACKUPDIR_PRODUCT_INFO = "APPS";

        public static string WRK_REGISTRY_SUBKEY_PRODUCT_INFO = "Braroro Elvovia Flash Workstation";
        public static string WRK_REGISTRY_BACKUPDIR_PRODUCT_INFO = "WRK";

        public static string FNET_REGISTRY_SUBKEY_PRODUCT_INFO = "Braroro Elvovia FlashNet";
        public static string FNET_REGISTRY_BACKUPDIR_PRODUCT_INFO = "FNET"; 

        public static string IFT_REGISTRY_SUBKEY_PRODUCT_INFO = "Braroro Elvovia Infotransit";
        public static string IFT_REGISTRY_BACKUPDIR_PRODUCT_INFO = "IFT";
  
        public static string DIR_SETUP_GAC  = "FlashSetupCommonLibraries";
        public static string DIR_SETUP_DBS  = "FlashSetupDbMachine";
        public static string DIR_SETUP_APP  = "FlashSetup";
        public static string DIR_SETUP_FNET = "FlashNetSetup";
        public static string DIR_SETUP_WRK  = "FlashSetupWorkstation";
        public static string DIR_SETUP_IFT  = "FlashSetupInfotransit";
        
        /// <summary>
        /// Path relative to HKEY_LOCAL_MACHINE. Every registry method here opens it through the
        /// 32-bit view, so on 64-bit Windows the reads and writes land under the WOW6432Node
        /// branch.
        /// </summary>
        const string REGISTRY_ROOT_KEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
       
        /// <summary>
        /// A new worker is created on each InstallerCommitActions call, and the field is cleared in
        /// bw_RunWorkerCompleted.
        /// </summary>
        private System.ComponentModel.BackgroundWorker _wtCommitTask;

        private CLog _oLog;        
        /// <summary>
        /// Captured once in the constructor. The same minute-resolution stamp goes into the log
        /// file name and into every backup folder name made in this run.
        /// </summary>
        private DateTime _dtStartOperation;
        /// <summary>
        /// Result of CheckProductLaunched at construction. It names the log file and chooses the
        /// default setup prefix and extension in ReadInstallerConfigFile.
        /// </summary>
        private string _strElvoviaProduct;
        /// <summary>
        /// Replaced on every ReadInstallerConfigFile call. InstallerCommitActions_Operations walks
        /// its ListSetup and reads the bInstall flags that were set on those entries before the
        /// commit starts.
        /// </summary>
        private InstallerParameters _fip;
    
        //=======================================================================
        // CHECK PRODUCT
        //=======================================================================
        public bool CheckProductExist(string strSubkeyProductInfo)
        {
            // Returns true only when the named product subkey exists under the Uninstall key. Any
            // exception is logged and yields false, for example when the Uninstall key cannot be
            // opened with write access or the name is null.
            bool bret = false;
            Log(string.Format("Check Product: '{0}' Registry Root: {1}",strSubkeyProductInfo, REGISTRY_ROOT_KEY));
            // An empty name returns false without touching the registry. A null name is not caught
            // here: OpenSubKey throws on it, and the catch below turns that into false.
            if (strSubkeyProductInfo == string.Empty)
            {
                return false;
            }

            try
            {
                RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                RegistryKey keyroot = key.OpenSubKey(REGISTRY_ROOT_KEY, true);

                // read information about the config    
                RegistryKey myRegistryKey = keyroot.OpenSubKey(strSubkeyProductInfo);
                if (myRegistryKey != null)
                {                    
                    bret = true;
                    myRegistryKey.Close();                    
                }
                else
                {                    
                    bret = false;         
                }
            }
            catch (Exception ex)
            {
                bret = false;                        
                string strProduct = string.Format("Check Product - Registry Path: {0} - SubKey: {1}", REGISTRY_ROOT_KEY, strSubkeyProductInfo);  
                string strLog = string.Format("###ERROR: Read parameters from registry failed - {0} - Error Details: {1}", strProduct, ex.Message);  
                Log(strLog);
            }
            
            return bret;
        }

        /// <summary>
        /// Returns the packages folder that matches the running product and discards the product
        /// name.
        /// </summary>
        public string CheckProductGetPackagesDir()
        {
            string strPackagesDir = string.Empty;
            CheckProductLaunched(out strPackagesDir);
            return strPackagesDir;
        }

        /// <summary>
        /// Returns only the product name; the packages folder out value is thrown away.
        /// </summary>
        public string CheckProductLaunched()
        {
            string strPackagesDir = string.Empty;
            return CheckProductLaunched(out strPackagesDir);
        }

        /// <summary>
        /// Picks the product from the executing assembly's full path. The tests run in the order
        /// written and the first substring match wins, so a folder name anywhere in the path can
        /// decide the result. When nothing matches, the defaults set below stay.
        /// </summary>
        public string CheckProductLaunched( out string strPackagesDir)
        {
            // These defaults are what the caller gets when no marker matches or when reading the
            // assembly location throws.
            string strProduct = "Flash"; //default
            strPackagesDir = DownloadManager.DEFAULT_FLASH_PACK_DIR;
            try
            {
                Assembly asm = Assembly.GetExecutingAssembly();
                string strLocation = asm.Location;
                // Upper-casing the location against upper-case literals makes every test
                // case-insensitive.
                if (strLocation.ToUpper().Contains(@"FLASHINSTALLER.EXE"))
                {
                    strProduct = "Flash";
                    strPackagesDir = DownloadManager.DEFAULT_FLASH_PACK_DIR;
                }
                else if (strLocation.ToUpper().Contains(@"MISTIC"))
                {
                    strProduct = "Mistic";
                    strPackagesDir = DownloadManager.DEFAULT_MISTIC_PACK_DIR;
                }
                else if (strLocation.ToUpper().Contains(@"OMNIA"))
                {
                    strProduct = "Omnia";
                    strPackagesDir = DownloadManager.DEFAULT_OMNIA_PACK_DIR;
                }
                else if (strLocation.ToUpper().Contains(@"NEXT"))
                {
                    strProduct = "Next";
                    strPackagesDir = DownloadManager.DEFAULT_NEXT_PACK_DIR;
                }
            }
            catch (Exception )
            {
            }

            return strProduct;
        }

        /// <summary>
        /// Unknown is the starting value in LaunchCommitStep before any backup decision.
        /// GetInstallationType itself only ever returns FirstOrNewInstallation or ProductUpdate.
        /// </summary>
        public enum InstallationType
        { 
            Unknown = 0,
            FirstOrNewInstallation = 1,
            ProductUpdate = 2,
            Uninstall = 3
        }
        
        /// <summary>
        /// If the product's Uninstall subkey exists, the run counts as an update. If the subkey is
        /// absent, or reading it fails, the run counts as a new installation. The chosen label is
        /// logged before returning.
        /// </summary>
        public InstallationType GetInstallationType(string strSubkeyProductInfo)
        {
            InstallationType iret;
      
            if (CheckProductExist(strSubkeyProductInfo))
            {
                iret = InstallationType.ProductUpdate;
            }
            else
            {
                iret = InstallationType.FirstOrNewInstallation;
            }

            Log(GetInstallationTypeString(iret));

            return iret;
        }

        /// <summary>
        /// Gives the log label for a type. Any value outside the three named cases, including
        /// Unknown, maps to UNKNOWN.
        /// </summary>
        public string GetInstallationTypeString(InstallationType type)
        {
            string installationTypeString = string.Empty; 
            switch (type)
            {
                case InstallationType.FirstOrNewInstallation:
                    installationTypeString = "NEW INSTALLATION";
                break;

                case InstallationType.ProductUpdate:
                    installationTypeString = "PRODUCT UPDATE";
                break;

                case InstallationType.Uninstall:
                    installationTypeString = "UNINSTALL";
                break;

                default:
                    installationTypeString = "UNKNOWN";
                break;
            }
            
            return installationTypeString;
        }

        //=======================================================================
        // FILES/DIRECTORIES PROCEDURE MANAGEMENT
        //=======================================================================
        public bool MoveFileTypeFromDirectory(string strPathOrigin, string strPathDestination, string strFileType, bool bMove)
        {
            // strFileType is a search pattern for Directory.GetFiles, such as "*.dll", and only
            // the top level of the origin folder is searched. The first failure ends the loop and
            // returns false, and files already moved stay at the destination.
            bool bRet = true;
            Log(string.Format("Backup - FilesType: {0} - Origin: {1} Destination: {2}", strFileType, strPathOrigin, strPathDestination));

            try
            {
                // Check if the target directory exists, if not, create it.
                if (Directory.Exists(strPathDestination) == false)
                {
                    Directory.CreateDirectory(strPathDestination);
                }
 
                foreach (string strFileName in Directory.GetFiles(strPathOrigin, strFileType))
                {
                    string destFile = Path.Combine(strPathDestination, Path.GetFileName(strFileName));
                    // file already exist in target directory need to be deleted
                    if (File.Exists(destFile))
                    {
                        // An existing destination file is removed first because File.Move throws
                        // when the destination exists. The copy branch would overwrite it anyway.
                        File.Delete(destFile);  
                    }
                    
                    if (bMove)
                    {
                        File.Move(strFileName, destFile);
                    }
                    else
                    {
                        File.Copy(strFileName, destFile, true);
                    }
                }
            }
            catch (Exception ex)
            {
                bRet = false;
                string strDetails = string.Format("Origin: {0} Dest: {1} FileType:{2}", strPathOrigin, strPathDestination, strFileType);  
                string strLog = string.Format("###ERROR: Move file type failed - {0} - Error Details: {1}", strDetails, ex.Message);  
                Log(strLog);
            }

            return bRet;
        }

        public string GetBackupDir(InstallationType iInstallationType, string strTargerDir, string strPrefixBackupDir)
        {
            string strBackupDir = string.Empty;

            // Name pattern is "<stamp>_<prefix>_BKP_<type>". For example, prefix "APPS" on an
            // update gives "<yyyyMMdd_HHmm>_APPS_BKP_PRODUCT_UPDATE". The stamp comes from
            // _dtStartOperation, so every backup in one run shares it.
            string strDateString = _dtStartOperation.ToString("yyyyMMdd_HHmm");
            string strPrefixBackupDirName = string.Format("{0}_{1}_BKP_",strDateString,strPrefixBackupDir); 
            
            switch (iInstallationType)
            {
                case InstallationType.FirstOrNewInstallation:
                    strPrefixBackupDirName += "NEW_INSTALLATION";
                    Log("************* Backup Before New Installation **************");
                    break;

                case InstallationType.ProductUpdate:
                    strPrefixBackupDirName += "PRODUCT_UPDATE";
                    Log("************* Backup Before Product Update *************");
                    break;

                case InstallationType.Uninstall:
                    strPrefixBackupDirName += "UNINSTALL";
                    Log("************* Backup Before Uninstall *************");
                    break;

                default:
                    strPrefixBackupDirName += "UNKNOWN";
                    Log("************* Backup Before UNKNOWN status (install or update ?) *************");
                    break;
            }

            // The name always holds at least the stamp and "_BKP_" here, so this branch is always
            // taken.
            if (strPrefixBackupDirName != string.Empty)
            {
                // Plain concatenation with no separator, so strTargerDir must end with a
                // backslash. For example, "D:\App\" gives "D:\App\Installer\<name>"; without the
                // trailing backslash the folder name would be glued onto the last path segment.
                strBackupDir = strTargerDir + string.Format(@"Installer\{0}",strPrefixBackupDirName);
                Log(string.Format("Backup Directory: {0}", strPrefixBackupDirName));
            }
 
            return strBackupDir;
        } 

        //=======================================================================
        // REGISTRY READ
        //=======================================================================
        private void GetSingleParameterFromRegistry(RegistryKey myRegistryKey, string subkey, ref string value)
        {
            // A null key leaves the caller's value untouched rather than clearing it.
            if (myRegistryKey == null)
            {
                return;
            }
            
            // read information about the config    
            object refValue = myRegistryKey.GetValue(subkey);
            // Any registry value type is turned into its string form. A missing value becomes an
            // empty string, so callers cannot tell an absent value from an empty one.
            if (refValue != null)
            {                
                value = refValue.ToString();
                if (value == null)
                {
                    value = string.Empty;
                }
            }
            else
            {                
                value = string.Empty;         
            }
        }

        /// <summary>
        /// Returns true whenever the product key exists, even if the TargetDir value is missing;
        /// strTargetDir is then empty, and callers test for that. When the key is absent or the
        /// read throws, the method returns false and strTargetDir keeps its previous value.
        /// </summary>
        public Boolean GetTargetDirFromRegistry(ref string strTargetDir, string subkeyProductInfo)
        {
            bool bret = true;
            string strRegistryKey = string.Format("Registry Path:{0} - SubKey: {1}", REGISTRY_ROOT_KEY, subkeyProductInfo);  
            try
            {
                RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                RegistryKey keyroot = key.OpenSubKey(REGISTRY_ROOT_KEY, true);
               
                // read information about the config    
                RegistryKey myRegistryKey = keyroot.OpenSubKey(subkeyProductInfo);
                if (myRegistryKey != null)
                {
                    GetSingleParameterFromRegistry(myRegistryKey, "TargetDir", ref strTargetDir);                    
                   
                    myRegistryKey.Close();
                }
                else
                {
                    bret = false; // new installation or corrupted installation no more compatible --> skip backup
                }
            }
            catch (Exception ex)
            {
                bret = false;
                string strLog = string.Format("###ERROR: Read target dir from registry failed - {0} - Error Details: {1}", strRegistryKey, ex.Message);  
                Log(strLog);
            }

            return bret;
        }

        /// <summary>
        /// Same contract as GetTargetDirFromRegistry, applied to the BackupDir value written by
        /// SetBackupDirInRegistry after a successful backup. The value found is logged.
        /// </summary>
        public Boolean GetOldBackupDirFromRegistry(ref string strBackupDir, string subkeyProductInfo)
        {
            bool bret = true;

            string strRegistryKey = string.Format("Registry Path:{0} - SubKey: {1}", REGISTRY_ROOT_KEY, subkeyProductInfo);  
            try
            {
                RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                RegistryKey keyroot = key.OpenSubKey(REGISTRY_ROOT_KEY, true);
               
                // read information about the config    
                RegistryKey myRegistryKey = keyroot.OpenSubKey(subkeyProductInfo);
                if (myRegistryKey != null)
                {
                    GetSingleParameterFromRegistry(myRegistryKey, "BackupDir", ref strBackupDir);                    
                    Log(string.Format("Backup Directory from registry: {0}", strBackupDir));
                    myRegistryKey.Close();
                }
                else
                {
                    bret = false; // new installation or corrupted installation no more compatible --> skip backup
                }
            }
            catch (Exception ex)
            {
                bret = false;
                string strLog = string.Format("###ERROR: Read backup dir from registry failed - {0} - Error Details: {1}", strRegistryKey, ex.Message);  
                Log(strLog);
            }

            return bret;
        }

        //=======================================================================
        // REGISTRY WRITE
        //=======================================================================
        public bool SetBackupDirInRegistry(string strBackupDir, string subkeyProductInfo)
        {
            // CreateSubKey opens the key if it exists and creates it otherwise. So even with an
            // empty or null backup path, the product key ends up present, though no value is
            // written.
            bool bret = true;
            try
            {
                RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                RegistryKey keyroot = key.OpenSubKey(REGISTRY_ROOT_KEY, true);
              
                // Create a subkey    
                RegistryKey myRegistryKey = keyroot.CreateSubKey(subkeyProductInfo);
                if (myRegistryKey != null)
                {
                    // write information about the config 
                    if (strBackupDir != null && strBackupDir != string.Empty)
                    {
                        // Save the BackDir value.    
                        myRegistryKey.SetValue("BackupDir", strBackupDir);
                    }

                    myRegistryKey.Close();
                }
            }
            catch (Exception ex)
            {
                bret = false;
                string strRegistryKey = string.Format("Registry Path:{0} SubKey: {1} Value: {2}", 
                                                    REGISTRY_ROOT_KEY, subkeyProductInfo, strBackupDir);  
                string strLog = string.Format("###ERROR: Write backup dir from registry failed - {0} - Error Details: {1}", strRegistryKey, ex.Message);  
                Log(strLog);
            }

            return bret;
        }

        /// <summary>
        /// Adds to the caller's running totals rather than resetting them. iStep grows by the
        /// number of files in the whole tree. lDim grows by their byte sizes only if it was zero or
        /// positive on entry, so passing -1 asks for a file count alone. Example: lDim 0 and iStep
        /// 5, with files of 10, 20 and 30 bytes, end as lDim 60 and iStep 8.
        /// </summary>
        public bool GetDimAndStep(string strDirectory, ref long lDim, ref int iStep)
        {
            bool bRet = true;

            try
            {
                List<string> allCurrentFile = Directory.EnumerateFiles(strDirectory, "*.*", SearchOption.AllDirectories).ToList();
                if (allCurrentFile.Count > 0)
                {
                    iStep = iStep + allCurrentFile.Count;
                    if (lDim >= 0)
                    {
                        foreach (string file in allCurrentFile)
                        {
                            FileInfo fi = new System.IO.FileInfo(file);
                            lDim = lDim + fi.Length;
                        }
                    }
                }
            }
            catch (Exception )
            {
                // If enumeration fails, nothing is added. If a later FileInfo read fails, iStep
                // already holds the full count while lDim holds a partial sum.
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// strDirRoot is joined to each listed folder with no separator, so it needs a trailing
        /// backslash. Listed folders that do not exist add nothing. Free space is measured on the
        /// root drive of strBkpDir, which works before that folder exists because GetDirectoryRoot
        /// only parses the path.
        /// </summary>
        public bool CountBackupStepsAndSpace(string strDirRoot, string strBkpDir, List<string> ListBackupDirsFromBackupTask, ref long lDim, ref int iStep, ref long lAvailableDim)
        {
            bool bRet = true;
            try
            {  
                foreach (string strDirectory in ListBackupDirsFromBackupTask)
                {
                    string strDirectoryFrom = strDirRoot + strDirectory;
                    if (Directory.Exists(strDirectoryFrom))
                    {
                        GetDimAndStep(strDirectoryFrom, ref lDim, ref iStep);
                    }
                }
                
                string pathRoot = Directory.GetDirectoryRoot(strBkpDir);
                DriveInfo destinationDrive = new DriveInfo(pathRoot);
                // On any failure lAvailableDim stays at the caller's initial 0. The free-space
                // test in BackupBeforeNewInstall then refuses the backup, because 0 is never
                // greater than twice a size that is zero or more.
                lAvailableDim = destinationDrive.AvailableFreeSpace;
            }
            catch (Exception )
            {
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Counts files across every listed folder that exists under strDirRoot. There is no try
        /// block here, so enumeration errors reach the caller.
        /// </summary>
        public int CountDeleteSteps(string strDirRoot, List<string> ListDeleteDirsFromBackupTask)
        {
            int iStep = 0;
            foreach (string strDirectory in ListDeleteDirsFromBackupTask)
            {
                string strDirectoryTemp = strDirRoot + strDirectory;
                if (Directory.Exists(strDirectoryTemp))
                {
                    iStep += Directory.EnumerateFiles(strDirectoryTemp, "*.*", SearchOption.AllDirectories).Count();
                }
            }

            return iStep;
        }

        /// <summary>
        /// Copies recursively and overwrites existing files. Each file sends one progress tick. A
        /// failure in a subfolder is logged there, copying of the remaining siblings goes on, and
        /// the result is false.
        /// </summary>
        public bool CopyDirectory(string strPathOrigin, string strPathDestination, string strForFireEvent)
        {
            bool bRet = true;

            try
            {
                // Check if the target directory exists, if not, create it.
                if (Directory.Exists(strPathOrigin))
                {
                    if (Directory.Exists(strPathDestination) == false)
                    {
                        Directory.CreateDirectory(strPathDestination);
                    }

                    // Copy each file into it's new directory.
                    foreach (string strFileName in Directory.GetFiles(strPathOrigin))
                    {
                        string destFile = Path.Combine(strPathDestination, Path.GetFileName(strFileName));
                        {
                            File.Copy(strFileName, destFile, true);

                            // Sends one tick per copied file with -1 for both numbers; the
                            // receiver steps its bar against the maximum sent earlier with
                            // FireNotifyGuiEventProgressBar(label, count, 0).
                            FireNotifyGuiEventProgressBar(strForFireEvent, -1,-1); //progress is indeteminate here
                        }
                    }
 
                    // Copy all the sub directories by recursively calling this same routine.
                    foreach (string strDirName in Directory.GetDirectories(strPathOrigin))
                    {
                        string destdir = Path.Combine(strPathDestination, Path.GetFileName(strDirName));
                        if (!CopyDirectory(strDirName, destdir, strForFireEvent))
                        {
                            bRet = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                 // An exception at this level stops the remaining files and subfolders of this
                 // folder only; the parent call goes on with its other subfolders.
                 bRet = false;
                string strLog = string.Format("###ERROR: Copy directory failed - Path: {0} - Error Details: {1}", strPathOrigin, ex.Message);  
                Log(strLog);
            }

            return bRet;
        }

        public bool BackupBeforeNewInstall(string strRegistrySubkeyProductInfo, string strPrefixBackupDir, 
                                            List<string> ListBackupDirsFrom, List<string> ListDeleteDirsFrom,
                                            ref InstallationType iInstallationType)
        {
            // Backs up a registered product before its package runs. The steps run in this order:
            // decide the installation type, read the target folder, optionally open the backup
            // manager, check disk space, copy the backup folders, record the new backup folder,
            // delete the listed folders, then refill any deleted folder missing from the backup
            // out of the previous backup. Returns false only when the space check fails or a
            // backup copy fails.
            bool bRet = true;

            // Stored into the caller's variable as well, because LaunchCommitStep later uses
            // ProductUpdate to switch to an msi install over the existing folder.
            iInstallationType = GetInstallationType(strRegistrySubkeyProductInfo);
            if (iInstallationType != InstallationType.FirstOrNewInstallation)
            {
                string strTargetDir = string.Empty;
                GetTargetDirFromRegistry(ref strTargetDir, strRegistrySubkeyProductInfo);
                
                // A product key without a TargetDir value skips the whole backup and returns true,
                // so the package still runs.
                if (strTargetDir != string.Empty)
                {
                    //Backup dir (updating)
                    string strBackupDir = GetBackupDir(iInstallationType, strTargetDir, strPrefixBackupDir);   
                    
                    // GetOldBackupDir from Registry
                    string strOldBackupDir = string.Empty;
                    // The previous backup folder serves two purposes: it is where the backup
                    // manager looks, and it is the source used below to refill folders missing
                    // from the new backup.
                    bool bOldBkp = GetOldBackupDirFromRegistry(ref strOldBackupDir, strRegistrySubkeyProductInfo);
                    
                    if (bOldBkp && strOldBackupDir != string.Empty)
                    {
                        FireNotifyGuiEventBackupDelete("Checking backup storage...");
                        Form_BackupManager frmBkpManager = new Form_BackupManager(strTargetDir,strPrefixBackupDir, strOldBackupDir);
                        // The manager dialog opens only when it lists more than one backup folder.
                        // This is modal and blocks the worker thread until closed; the form is
                        // disposed either way.
                        if (frmBkpManager != null && frmBkpManager.BkpDirs != null && frmBkpManager.BkpDirs.Count > 1)
                        {
                            FireNotifyGuiEventBackupDelete("Please delete old backups using Backup Manager");
                            frmBkpManager.ShowDialog();
                        }
                        frmBkpManager.Dispose();

                    }

                    Log("---------------------------------------------------------------------------------------");
                    //Backup Files
                    if (strTargetDir != string.Empty)
                    {
                        if (ListBackupDirsFrom.Count > 0)
                        {
                            long lDim = 0;
                            long lFreeSpace = 0;
                            int iStep = 0;
                            CountBackupStepsAndSpace(strTargetDir, strBackupDir, ListBackupDirsFrom, ref lDim, ref iStep, ref lFreeSpace);
                            // The backup needs strictly more than twice its own size free on the
                            // drive. For example, 400,000,000 bytes of files need at least
                            // 800,000,001 bytes free. Failing this skips the copy and all
                            // deletions.
                            if (lFreeSpace > (lDim*2)) //2 time space for safety
                            {
                                // Sets the bar's maximum to the file count, with 0 done; each file
                                // copied by CopyDirectory then sends one tick.
                                FireNotifyGuiEventProgressBar("Backup:", iStep, 0);
                                Log(string.Format("Backup Files: {0} Backup Resources Space: {1} Available Disk Space: {2}", iStep, lDim, lFreeSpace));
                                //start copy
                                foreach (string strDirectory in ListBackupDirsFrom)
                                {
                                    string strDirectoryFrom = strTargetDir + strDirectory;
                                    if (Directory.Exists(strDirectoryFrom))
                                    {
                                        // Each source folder is recreated under the backup folder
                                        // by its listed relative name, so the backup mirrors the
                                        // layout under the target folder.
                                        string strDirectoryTo = strBackupDir + "\\" + strDirectory;
                                        Log(string.Format("Backup Directory From: {0} To: {1}", strDirectoryFrom, strDirectoryTo));
                                        // A failed folder marks the backup as failed but does not
                                        // stop the copy of the remaining folders; the result
                                        // blocks deletion and the package launch.
                                        if (!CopyDirectory(strDirectoryFrom, strDirectoryTo, "Backup:"))
                                        {
                                            bRet = false;
                                        }
                                    }
                                    else
                                    {
                                        Log(string.Format("#WARNING: Directory to backup not found - Path: {0}", strDirectoryFrom));
                                    }
                                }

                                // The pair -2, -2 tells the receiver that this progress phase has
                                // ended.
                                FireNotifyGuiEventProgressBar("Backup executed", -2,-2);
                            }
                            else
                            {
                                bRet = false;
                                Log("###ERROR: Insufficient disk space for backup activities");
                                Log(string.Format("###ERROR: Backup Files: {0} Backup Resources Space: {1} Available Disk Space: {2} Required Space: {3}", iStep, lDim, lFreeSpace, (lDim*2)));
                                Log(string.Format("---> Mandatory Cleanup Disk Space: {0} bytes", (lDim*2)));
                            }
                        }
                        else
                        {
                            Log(string.Format("#WARNING: Directory to backup not found - list is empty"));
                        }

                        //delete files **************************************************************************************
                        if (bRet)
                        {
                            //Set Backup Directory in Registry before use it, once the backup is done!
                            SetBackupDirInRegistry(strBackupDir, strRegistrySubkeyProductInfo);

                            #region delete files
                            
                            //delete directory
                            if (ListDeleteDirsFrom.Count > 0)
                            {
                                // From here on, the new backup folder is already recorded in the
                                // registry, so a later run treats it as the previous backup. Each
                                // deleted folder moves the bar from 0 of 1 to 1 of 1.
                                FireNotifyGuiEventProgressBar("Delete:", 1,0);
                                string strDirectoryFrom = string.Empty;
                                try
                                {
                                    foreach (string strDirectory in ListDeleteDirsFrom)
                                    {
                                        strDirectoryFrom = strTargetDir + strDirectory;
                                        if (Directory.Exists(strDirectoryFrom)) 
                                        {
                                            Log(string.Format("Delete Directory: {0}", strDirectoryFrom));
                                            // Recursive delete of the whole folder tree, which is
                                            // why the backup above must succeed before this point.
                                            Directory.Delete(strDirectoryFrom, true);
                                            FireNotifyGuiEventProgressBar("Delete executed", 1,1);
                                            System.Threading.Thread.Sleep(300);
                                        }
                                        else
                                        {
                                            Log(string.Format("#WARNING: Directory to delete not found - Path: {0}", strDirectoryFrom));
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    // The first failed delete stops the remaining deletions. It is
                                    // logged only as a warning and does not change the return
                                    // value.
                                    Log(string.Format("#WARNING: Directory to delete error - Path: {0} - Error Details: {1}", strDirectoryFrom, e.Message));
                                }

                                FireNotifyGuiEventProgressBar("Delete executed", -2,-2);
                                Log("************* Delete Completed **************");
                            }
                            else
                            {
                                Log(string.Format("List of directories to delete is empty"));
                            }

                            //Restore directory deleted previously
                            if (ListDeleteDirsFrom.Count > 0)
                            {
                               
                                    // -1 asks CountBackupStepsAndSpace for a file count only. The
                                    // count is taken from the previous backup, which is where any
                                    // refill copies come from.
                                    long lDimD = -1; //Separate evaluation
                                    long lFreeSpaceD = 0;
                                    int iStepD = 0;
                                    CountBackupStepsAndSpace(strOldBackupDir + @"\", strBackupDir, ListDeleteDirsFrom, ref lDimD, ref iStepD, ref lFreeSpaceD);
                                    FireNotifyGuiEventProgressBar("Check:", iStepD, 0);
                                    //start copy
                                    foreach (string strDirectory in ListDeleteDirsFrom)
                                    {
                                        // Every deleted folder should now exist in the new backup.
                                        // One that is missing, because it was absent from the
                                        // target at copy time, is refilled from the previous
                                        // backup so the new backup stays complete.
                                        string strDirDeletedPresent = strBackupDir + "\\" + strDirectory;
                                        if (Directory.Exists(strDirDeletedPresent) == false)
                                        {
                                            //directory deleted must be present in backup dir
                                            Log(string.Format("#WARNING: Directory commonly deleted not found in backup - Path: {0}", strDirDeletedPresent));
                                            string strDirDeletedFromOldBackup = strOldBackupDir + "\\" + strDirectory;
                                            if (Directory.Exists(strDirDeletedFromOldBackup))
                                            {
                                                string strDirectoryTo = strBackupDir + "\\" + strDirectory;
                                                Log(string.Format("Backup Directory from OLD BACKUP From: {0} To: {1}", strDirDeletedFromOldBackup, strDirectoryTo));
                                                // The result is ignored, so a failed refill is only
                                                // visible in the log and does not affect the return
                                                // value.
                                                CopyDirectory(strDirDeletedFromOldBackup, strDirectoryTo, "Check:");    
                                            }
                                            else
                                            {
                                                Log(string.Format("#WARNING: Directory from old backup not found - Path: {0}", strDirDeletedFromOldBackup));
                                            }
                                        }
                                    }

                                    FireNotifyGuiEventProgressBar("Check executed", -2,-2);
                            }

                            #endregion
                        }
                        else
                        {
                            // When the backup failed, neither the registry value nor any folder
                            // has been touched, so the existing installation stays as it was.
                            Log(string.Format("###ERROR: Backup not executed... skipped also delete actions"));
                        }

                    }
                }
            }
            else
            {
                Log("New installation - no backup to be performed");
            }

            return bRet;
        }

        //=======================================================================
        // RUN SETUP PACKAGES
        //=======================================================================

        //get max version part
        public int GetMaxVersionPart(string strPath, string strPrefix, string strExt, int iPart, bool bFilterFileStartingWithUnderscore)
        {
            // Returns the largest value of one version field, counted from 1, across the files
            // matching "<prefix>*<ext>", or -1 when no file yields one. Example: files
            // "Setup_v3.12.5.exe" and "Setup_v3.9.7.exe" with iPart 2 give the texts "3.12.5" and
            // "3.9.7", and the result is 12 because fields compare as integers. A field that is
            // not a number, or a name with too few fields, throws to the caller.
            int iVersion = -1;

            string strFilter = string.Format("{0}*{1}",strPrefix,strExt);
            string[] arrFiles = Directory.GetFiles(strPath, strFilter);
         
            foreach(string strFile in arrFiles)
            {
                //version of Elvovia software are not prefixed with underscore to differentiate localized version (from OnlineUpdate/Transfer Portal)
                if (bFilterFileStartingWithUnderscore)
                {
                    // When the flag is set, names starting with an underscore are left out of the
                    // maximum.
                    FileInfo fi = new FileInfo(strFile);
                    if(fi != null && fi.Name.Length > 0 && fi.Name[0] == '_')
                    {
                        //skip file starting with _
                        continue;
                    }
                }
                
                //three parts version with "v" prefix start after
                if(strFile.IndexOf("_v") > 0)
                {
                    // The version text starts after the first "_v" found in the full path and runs
                    // up to the extension, which is cut off by its length.
                    int iStartIndexVersion = strFile.IndexOf("_v") + "_v".Length;
                    string strTemp = strFile.Substring(iStartIndexVersion, strFile.Length - iStartIndexVersion - strExt.Length);
                    string[] arrVersion = strTemp.Split('.'); 
                    //compare int value 3 parts version
                    if(arrVersion != null && Convert.ToInt32(arrVersion[iPart-1]) > iVersion)
                    {
                        iVersion = Convert.ToInt32(arrVersion[iPart-1]);
                    }
                }
                //three parts version start after last "_"
                else if (strFile.LastIndexOf("_") > 0)
                {
                    // With no "_v", the version starts after the last underscore. For example,
                    // "Pkg_2.0.1.msi" yields "2.0.1".
                    int iStartIndexVersion = strFile.LastIndexOf("_") + "_".Length;
                    string strTemp = strFile.Substring(iStartIndexVersion, strFile.Length - iStartIndexVersion - strExt.Length);
                    string[] arrVersion = strTemp.Split('.');
                    if (arrVersion != null && Convert.ToInt32(arrVersion[iPart-1]) > iVersion)
                    {
                        iVersion = Convert.ToInt32(arrVersion[iPart-1]);
                    }
                }
                    
            }

            return iVersion;
        }

        // search for setup archive, search to file with max version
        public string GetLastVersion(string strPath, string strPrefix, string strExt)
        {
            // Finds the highest three-part version by fixing one field per pass. Example with
            // prefix "Setup_v" and files v2.20.4, v3.9.1 and v3.10.0, all ".exe": pass 1 over
            // "Setup_v*.exe" gives 3; pass 2 over "Setup_v3.*.exe" gives 10; pass 3 over
            // "Setup_v3.10.*.exe" gives 0; the result is "Setup_v3.10.0.exe". Returns the full
            // path, or an empty string when the file is missing or any pass fails.
            string strSetupFindVersion = string.Empty;
            string strLogParams = string.Format("Path: {0} Prefix: {1} Ext: {2}", strPath, strPrefix, strExt);
            try
            {
                int iPart1Version = 0;
                int iPart2Version = 0;
                int iPart3Version = 0;
                string strRetSetupFind = string.Empty;

                // Both an empty prefix and "*" take the wildcard branch, which ignores
                // underscore-prefixed files and takes the first file on disk that carries the
                // winning version.
                if (strPrefix != string.Empty && strPrefix != "*")
                {
                    iPart1Version = GetMaxVersionPart(strPath, strPrefix, strExt, 1, false);   //xy_v1.2.1 --> y

                    //between second and third element prefix also "xy_v1.
                    string strTempPref = string.Format("{0}{1}.", strPrefix, iPart1Version);
                    iPart2Version = GetMaxVersionPart(strPath, strTempPref, strExt, 2, false); //xy_v1.2.1 --> 2

                    //between third and forth element prefix also "xy_v1.2.
                    string strTempPref2 = string.Format("{0}{1}.{2}.", strPrefix, iPart1Version, iPart2Version);
                    iPart3Version = GetMaxVersionPart(strPath, strTempPref2, strExt, 3, false); //xy_v1.2.5 --> 5

                    // If any pass returns -1, no name is built. The path checked below is then
                    // just the folder with a trailing backslash, File.Exists is false, and the
                    // error is logged.
                    if (iPart1Version >= 0 && iPart2Version >= 0 && iPart3Version >= 0)
                    {
                        strRetSetupFind = string.Format("{0}{1}.{2}.{3}{4}", strPrefix, iPart1Version, iPart2Version, iPart3Version, strExt);
                    }
                }
                else
                {
                    //Backward compatibility management - a jolly char is used no prefix... the first file found will be used!
                    iPart1Version = GetMaxVersionPart(strPath, strPrefix, strExt, 1, true);   //xy_v1.2.1 --> y

                    //between second and third element prefix also "xy_v1.
                    string strTempPref = string.Format("*{0}.", iPart1Version);
                    iPart2Version = GetMaxVersionPart(strPath, strTempPref, strExt, 2, true); //xy_v1.2.1 --> 2

                    //between third and forth element prefix also "xy_v1.2.
                    string strTempPref2 = string.Format("*{0}.{1}.", iPart1Version, iPart2Version);
                    iPart3Version = GetMaxVersionPart(strPath, strTempPref2, strExt, 3, true); //xy_v1.2.5 --> 5

                    if (iPart1Version >= 0 && iPart2Version >= 0 && iPart3Version >= 0)
                    {
                        // The version is already fixed here, so this search only recovers the real
                        // file name that goes with it.
                        string strSearchPatternFile2 = string.Format("*{0}.{1}.{2}{3}", iPart1Version, iPart2Version, iPart3Version, strExt);

                        string[] fileNames = Directory.GetFiles(strPath, strSearchPatternFile2); 

                        if (fileNames != null && fileNames.Count() > 0)
                        {
                            string strFile = fileNames[0];
                            FileInfo fi = new FileInfo(strFile);
                            if(fi != null)
                            {
                                strRetSetupFind = fi.Name;
                                //Log file used!
                                Log(string.Format("Prefix not declared - File used: {0}", strRetSetupFind));
                            }
                        }
                    }
                }

                string strFileSearched = string.Format("{0}\\{1}", strPath, strRetSetupFind);
                if (File.Exists(strFileSearched))
                {
                    strSetupFindVersion = strFileSearched;
                }
                else
                {
                    Log(string.Format("###ERROR: File not found: {0}", strFileSearched));
                }
            }
            catch (Exception ex)
            {
                Log(string.Format("###ERROR: GetLastVersion {0} - Error Details: {1}", strLogParams, ex.Message));
            }

            return strSetupFindVersion;
        }

        /// <summary>
        /// Runs a package and blocks until it exits. Files ending in ".msi" are passed to msiexec
        /// /i together with strMsiArguments. Files ending in ".msu" go to wusa.exe. Anything else
        /// is started directly. The extension test is case-sensitive, so ".MSI" would be started
        /// directly. The exit code is only logged, so the caller cannot tell a failed install from
        /// a good one.
        /// </summary>
        public void LaunchProcessAndWait(string strPathProcess, string strMsiArguments)
        {
            Log("Launch package " + strPathProcess);

            try
            {
                Process process = new Process();
                ProcessStartInfo startInfo = new ProcessStartInfo(strPathProcess);

                //modify in case of .msi file!
                FileInfo fi = new FileInfo(strPathProcess);
                if (fi.Extension == ".msi")
                {
                    //case of .msi file - run it through msiexec
                    startInfo.FileName = "msiexec";
                    // Only the bare file name is passed to msiexec, so it resolves against the
                    // working directory set to the package's folder.
                    startInfo.Arguments = string.Format(" /i \"{0}\" {1}", fi.Name, strMsiArguments);
                    startInfo.WorkingDirectory = Path.GetDirectoryName(strPathProcess);
                    Log(string.Format("Modify Process Start Info to .msi file - Arguments: {0} WorkingDirectory: {1}",startInfo.Arguments, startInfo.WorkingDirectory));
                }
                else if (fi.Extension == ".msu")
                {
                    startInfo.FileName = "wusa.exe";
                    startInfo.Arguments = string.Format(" \"{0}\"", fi.Name);
                    startInfo.WorkingDirectory = Path.GetDirectoryName(strPathProcess);
                    
                    Log(string.Format("Modify Process Start Info to .msu file - Arguments: {0} WorkingDirectory: {1}", startInfo.Arguments, startInfo.WorkingDirectory));
                }

                startInfo.UseShellExecute = false;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                startInfo.RedirectStandardError = false;
                // Set again for every type. For msi and msu this repeats the earlier value, and
                // for a direct exe it makes the package's own folder the current one.
                startInfo.WorkingDirectory = Path.GetDirectoryName(strPathProcess);
                process.StartInfo = startInfo;
                process.Start();
                // Blocks the calling thread; during a commit that is the background worker, so the
                // GUI stays responsive meanwhile.
                process.WaitForExit();
                Log(string.Format("Process: {0} Exit Code: {1}", strPathProcess, process.ExitCode));
                process.Close();
            }
            catch (Exception ex)
            {
                string strLog = string.Format("###ERROR: Launching process {0} - Error Details: {1}", strPathProcess, ex.Message);  
                Log(strLog);
            }
        }

        /// <summary>
        /// Reports whether a setup's folder exists and resolves the package path to use. For the
        /// third-party group, the folder of the first child whose folder exists is used instead.
        /// Registry-tracked setups without a fixed exe get the highest version, while others get
        /// the fixed exe path without an existence check.
        /// </summary>
        public bool FileSetupExistAndLastVersion(InstallerSetup setup, ref string strPathFileSetupPackage)
        {
            bool bret = true;
            
            try
            {
                string strLocation = Assembly.GetAssembly(GetType()).Location;
                string startupPath = Path.GetDirectoryName(strLocation);
                
                string strRelDirectory = setup.RelativeDirectory;

                //Detect the SQL Compact version
                if (setup.RelativeDirectory == "ThirdPartsComponents")
                {
                    if(setup.ListSetup.Count > 0)
                    {
                        foreach(InstallerSetup innerSetup in setup.ListSetup)
                        {
                            if(innerSetup == null)
                            {
                                continue;
                            }

                            string strdirSQLc = Path.Combine(startupPath, innerSetup.RelativeDirectory);
                            if(Directory.Exists(strdirSQLc))
                            {
                                strRelDirectory = innerSetup.RelativeDirectory;
                                break;
                            }
                        }
                    }
                }

                string dirSetup = startupPath + "\\" + strRelDirectory;
                if (Directory.Exists(dirSetup))
                {
                    strPathFileSetupPackage = string.Empty;
                    // Same rule as in LaunchCommitStep: only setups with registry info and no
                    // fixed exe name go through version discovery.
                    if (setup.RegistrySubkeyProductInfo != string.Empty && setup.ExeToLaunch == string.Empty)
                    {
                        strPathFileSetupPackage = GetLastVersion(dirSetup, setup.SetupPrefix, setup.SetupExt);
                    }
                    else
                    {
                        strPathFileSetupPackage = dirSetup + "\\" + setup.ExeToLaunch;
                    }

                    if (strPathFileSetupPackage == string.Empty)
                    {
                        bret = false;
                    }
                }
                else
                {
                    bret = false;
                }
            }
            catch (Exception ex)
            {
                bret = false;
                Log(string.Format("###ERROR: Check File Setup Exist And Last Version - Error Details: {0}", ex.ToString()));
            }

            return bret;
        }

        /// <summary>
        /// Builds a log block listing each package's name and version. An empty list gives an empty
        /// string, and a null list throws to the caller. The header calls CheckProductLaunched
        /// again to name the product.
        /// </summary>
        public string GetPackagesLog(List<Package> pkgList)
        {
            string strRet = string.Empty;
            if(pkgList.Count > 0)
            {
                System.Text.StringBuilder sbuilder = new System.Text.StringBuilder();
                sbuilder.AppendLine(Environment.NewLine + "----------------------------------------");
                sbuilder.AppendLine(string.Format("{0} Platform Installed Packages:", CheckProductLaunched()));
                foreach (Package item in pkgList)
                {
                    sbuilder.AppendLine(string.Format("Packge: {0} Ver: {1}", item.PackageName, item.PackageVersion));
                }
                sbuilder.AppendLine("----------------------------------------");

                strRet = sbuilder.ToString();
            }

            return strRet;
        }

        /// <summary>
        /// True when an installed program has the same version as the package file and was
        /// installed from the same folder. The installed-program filter string depends on the
        /// running product, with one product retrying an older filter when the first finds nothing.
        /// Any error in either phase is logged and leaves the result false.
        /// </summary>
        private bool SetupPackageIsAlreadyInstalled(InstallerSetup setup, string strPathFileSetupPackage, ref string strSetupPackageVersionInstalled)
        {
            bool bret = false;
            List<Package> pkgList = null;
            try
            {
                //get list of installed programs which might be setup Flash/Omnia/Mistic
                string strProd = CheckProductLaunched();
                if(strProd.Equals("Flash"))
                {
                    pkgList = SuiteProgramsInstalled.GetInstalledPrograms("Flash AVM Platform");
                }
                else if(strProd.Equals("Omnia"))
                {
                    pkgList = SuiteProgramsInstalled.GetInstalledPrograms("Omnia Platform");
                }
                else if (strProd.Equals("Mistic"))
                {
                    pkgList = SuiteProgramsInstalled.GetInstalledPrograms("Mistic Supervisor Platform");
                    if(pkgList.Count <= 0)
                    {
                        //Backward compatibility
                        pkgList = SuiteProgramsInstalled.GetInstalledPrograms("Mistic Platform");
                    }
                }
                else if (strProd.Equals("Next"))
                {
                    pkgList = SuiteProgramsInstalled.GetInstalledPrograms("NEXT -");
                }
  
                string strPkgList = GetPackagesLog(pkgList);
                //log list
                if(strPkgList != string.Empty)
                {
                    Log(strPkgList);
                }
            }
            catch(Exception e)
            {
                Log(string.Format("###ERROR: Error Loading Setup Packages - Error Details: {0}", e.Message));
            }
     
            //compare with "setup" parameter with return value of GetInstalledPrograms
            try
            {
                if (File.Exists(strPathFileSetupPackage))
                {
                    // The comparison below is exact apart from case, so InstallSource must carry
                    // the same trailing backslash as this path.
                    string strExePath = Path.GetDirectoryName(strPathFileSetupPackage) + "\\";
                    string strPackageNameTemp = Path.GetFileNameWithoutExtension(strPathFileSetupPackage);
                    //"Setup_v3.1.5" --> after "_v", else as GetMaxVersionPart after the last "_"
                    int iStartIndexVersion = strPackageNameTemp.IndexOf("_v") >= 0 ? strPackageNameTemp.IndexOf("_v") + "_v".Length : strPackageNameTemp.LastIndexOf("_") + "_".Length;
                    // Example: "Setup_v3.1.5" gives "3.1.5", and "Pkg_2.0.1" gives "2.0.1". A name
                    // with no underscore at all starts at index 0 and uses the whole name.
                    string strVersion = strPackageNameTemp.Substring(iStartIndexVersion, strPackageNameTemp.Length-iStartIndexVersion);
            
                    Package pkg = pkgList.FirstOrDefault(ii => (ii.PackageVersion == strVersion 
                                                                && ii.InstallSource.ToUpper() == strExePath.ToUpper()));
                    if(pkg != null)
                    {
                        strSetupPackageVersionInstalled = strVersion;
                        bret = true;
                    }
                }
            }
            catch(Exception e)
            {
                Log(string.Format("###ERROR: Error checking Setup Packages - Error Details: {0}", e.Message));
            }
            return bret;
        }

        private void LaunchCommitStep(int iCountStep, int iTotStep, InstallerSetup setup)
        {
            bool bSetupAlreadyInstalled = false;
            string strSetupPackageVersionInstalled = string.Empty;
            string strLocation = Assembly.GetAssembly(GetType()).Location;
            string dirSetup = Path.GetDirectoryName(strLocation) + @"\" + setup.RelativeDirectory;  

            //check if "this" installer run in an already installed environment
            string strPathFileSetupPackage = GetLastVersion(dirSetup, string.Empty, ".msi");
            bSetupAlreadyInstalled = SetupPackageIsAlreadyInstalled(setup, strPathFileSetupPackage, ref strSetupPackageVersionInstalled);
            
            bool bSafeToLaunchTask = true;
            InstallationType iInstallationType = InstallationType.Unknown;
            // Backup runs only for registered products that are not already at this version. A
            // failed backup (not enough disk space, or a file that could not be copied) stops the
            // package from launching.
            if(setup.RegistrySubkeyProductInfo != string.Empty && !bSetupAlreadyInstalled)
            {
                // A failed backup stops this package only. The caller still goes on to the next
                // selected setup.
                bSafeToLaunchTask = BackupBeforeNewInstall(setup.RegistrySubkeyProductInfo, setup.PrefixBackupDirName,
                                        setup.ListBackupDir, setup.ListDeleteDir,
                                        ref iInstallationType);
            }

            if (bSafeToLaunchTask)
            {
                string strStepFireEvent = string.Format("Step: {0}/{1} - {2}",iCountStep, iTotStep, setup.Decription + " setup");
                string strStopFireEvent = setup.Decription + " Setup has finished";

                FireNotifyGuiEventPackageStep(strStepFireEvent);
                //Check if COREMIZAR setup exist
                string startupPath = Path.GetDirectoryName(strLocation);
                string dirSetupLoc = startupPath  + "\\" + setup.RelativeDirectory;  
                if (Directory.Exists(dirSetupLoc))
                {
                    string strSetupPackage = string.Empty;

                    string strParametersInstaller = string.Empty; //for msi

                    if (setup.RegistrySubkeyProductInfo != string.Empty && setup.ExeToLaunch == string.Empty)
                    {
                        //Update case - find last version context
                        string prefixParam = string.Empty;
                        string targetDir = string.Empty;
                        GetTargetDirFromRegistry(ref targetDir, setup.RegistrySubkeyProductInfo);

                        string setupPrefix = setup.SetupPrefix;
                        string setupExt = setup.SetupExt;
                        
                        //en' un update!
                        if(iInstallationType == InstallationType.ProductUpdate && Directory.Exists(targetDir))
                        {
                            setupPrefix = "";
                            setupExt = ".msi";
                            //use msi as update install method over old package install dir - use no prefix
                            //Path two double quoted to support install dir with space character!
                            strParametersInstaller = string.Format("/qb+ ALLUSERS=1 TARGETDIR={0}", "\"" + targetDir + "\"");
                        }

                        // An empty result, meaning no matching package, is reported below as
                        // "Setup Package not found" instead of launching anything.
                        strSetupPackage = GetLastVersion(dirSetupLoc, setupPrefix, setupExt);


                    }
                    else
                    {
                        // Fixed exe entries, such as third-party components, are launched as named
                        // with no version search and no installer arguments.
                        strSetupPackage = dirSetupLoc + "\\" + setup.ExeToLaunch;
                    }

                    if (!bSetupAlreadyInstalled)
                    {
                        if (strSetupPackage != string.Empty)
                        {
                            //install
                            LaunchProcessAndWait(strSetupPackage, strParametersInstaller);

                            //finish
                            Log(strStopFireEvent);
                            FireNotifyGuiEventPackageStep(strStopFireEvent);
                        }
                        else
                        {
                            string strDetailError = string.Format("{0} - Setup Package not found", setup.Decription);
                            Log("###ERROR: " + strDetailError);
                            FireNotifyGuiEventPackageStep(strDetailError);
                        }
                    }
                    else
                    {
                        string strDetailInfo = string.Format("{0} is already updated.\n\rVersion installed is {1}", setup.Decription, strSetupPackageVersionInstalled);
                        Log(strDetailInfo);
                        // Modal box shown from the worker thread; the rest of the commit waits
                        // until the user closes it.
                        MessageBox.Show(strDetailInfo,"Information",MessageBoxButtons.OK, MessageBoxIcon.Information,MessageBoxDefaultButton.Button1);
                        Log(strStopFireEvent);
                        FireNotifyGuiEventPackageStep(strStopFireEvent);
                    }
                }
                else
                {
                    string strDetailError = string.Format("###ERROR: Path {0} not found", dirSetupLoc);
                    Log(strDetailError);
                    string strDetailError2 = string.Format("Error: Path .\\{0} not found", setup.RelativeDirectory);
                    FireNotifyGuiEventPackageStep(strDetailError2);
                }
            }
            else
            {
                // bSafeToLaunchTask is false only when BackupBeforeNewInstall returned false: in the
                // insufficient-space case, which the message talks about, or when a file could not
                // be copied into the backup, which the log tells.
                string strMessageInsufficientSpace = string.Format("{0} - Setup Package not launched", setup.Decription);
                Log("###ERROR: " + strMessageInsufficientSpace);

                string strBoxMessaggeBox = string.Empty;
                string uistrBoxMessaggeBox = string.Empty;
                // The step counter appears in the messages only when more than one setup is being
                // installed.
                if (iTotStep > 1)
                {
                    strBoxMessaggeBox = string.Format("Step: {0}/{1} \nInstallation of '{2}' FAILED\n\nInsufficient disk space.\nDelete temporary files and retry.", iCountStep, iTotStep, setup.Decription);
                    uistrBoxMessaggeBox = string.Format("Step: {0}/{1} \nInstallation of '{2}' FAILED\nInsufficient disk space. Delete temporary files and retry.", iCountStep, iTotStep, setup.Decription);
                }
                else
                {
                    strBoxMessaggeBox = string.Format("Installation of '{0}' FAILED\n\nInsufficient disk space.\nDelete temporary files and retry.", setup.Decription);
                    uistrBoxMessaggeBox = string.Format("Installation of '{0}' FAILED\nInsufficient disk space. Delete temporary files and retry.", setup.Decription);
                }

                MessageBox.Show(strBoxMessaggeBox,"Error",MessageBoxButtons.OK,MessageBoxIcon.Error,MessageBoxDefaultButton.Button1);

                FireNotifyGuiEventPackageStep(uistrBoxMessaggeBox);
            }
        } 

        /// <summary>
        /// Cancellation is checked once, before the first step; after that every selected setup
        /// runs to the end. An exception escaping the steps reaches bw_RunWorkerCompleted as
        /// e.Error.
        /// </summary>
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            
            if ( worker.CancellationPending == true )
            {
                e.Cancel = true;
                return;
            }

            InstallerCommitActions_Operations();
        }

        private void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }
 
        /// <summary>
        /// Every outcome, including errors and cancellation, ends with the PACKAGE STEP END event.
        /// The reference is dropped afterwards, and the next InstallerCommitActions call builds a
        /// fresh worker.
        /// </summary>
        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {  
            if (e.Cancelled == true)
            {
                Log("Installation Cancelled");
            }
            else if (e.Error != null)
            {
                Log("Installation Error");
            }
            else
            {   
                Log("Installation Completed");
            }

            FireNotifyGuiEventPackageInstallEnd();
            //release reference
            _wtCommitTask = null;
        }

        //global access
        public InstallerParameters FIP
        {
            get { return _fip; } 
        }

        /// <summary>
        /// The order matters: the start time and product must exist before the log file name is
        /// built, and the log must exist before the first Log call or the config read. Example file
        /// name: "&lt;yyyyMMdd_HHmm&gt;_&lt;product&gt;Installer.log".
        /// </summary>
        public InstallerCustomActions()
        {
            _dtStartOperation = DateTime.Now;
            _strElvoviaProduct = CheckProductLaunched();
            string strFileName = string.Format("{0}_{1}Installer.log",_dtStartOperation.ToString("yyyyMMdd_HHmm"),_strElvoviaProduct);
            _oLog = new CLog(strFileName, 10000000, 0, true);
            
            Log("---------------------------------------------------------------------------------------");
            Log(string.Format("{0} Platform Installer",_strElvoviaProduct));
            Log(string.Format("{0} Installer Ver. {1}",_strElvoviaProduct, GetVersion()));
            Log("---------------------------------------------------------------------------------------");
            
            //get from config file
            ReadInstallerConfigFile();
        }

        /// <summary>
        /// Throws if called before the constructor has created _oLog.
        /// </summary>
        public void Log(string strLog)
        {
            _oLog.Trace(strLog);
        }

        /// <summary>
        /// Returns the executing assembly's version text, or an empty string after logging if it
        /// cannot be read.
        /// </summary>
        private string GetVersion()
        {
            string strVer = string.Empty;
            try
            {
                strVer = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            }
            catch (Exception ex)
            {
                Log(string.Format("###ERROR: get version info - Error Details: {0}", ex.ToString()));
            }

            return strVer;
        }

        /// <summary>
        /// Rebuilds the parameter list from the XML config. Third-party components become children
        /// of one group entry whose RelativeDirectory matches the special case in
        /// FileSetupExistAndLastVersion. Platform setups become top-level entries with their backup
        /// and delete folder lists. Any error is logged as a warning and keeps whatever entries
        /// were added before it.
        /// </summary>
        public void ReadInstallerConfigFile()
        {
            //configuration list
            //form list
            _fip = new InstallerParameters();
            try
            {
                //load data installer config file
                const string strRelativePathConfigFile = "InstallerComponents.xml";

                InstallerConfig configCurrent;
                configCurrent = EntityBase<InstallerConfig>.LoadFromFile(strRelativePathConfigFile);

                _fip.InstallerName = configCurrent.InstallerName;

                //skip checkbox SO platform
                if (configCurrent.ThirdPartsComponents.Count() > 0)
                {
                    // The group and its children get empty registry info, so LaunchCommitStep
                    // skips the backup for them and launches each ExeName directly.
                    InstallerSetup setupGroup = new InstallerSetup(string.Empty, string.Empty, "Third Parts Components", "ThirdPartsComponents", string.Empty);
                    foreach (Component component in configCurrent.ThirdPartsComponents)
                    {
                        InstallerSetup setup = new InstallerSetup(string.Empty, string.Empty,
                                                                    component.Description,
                                                                    component.RelPath, 
                                                                    component.ExeName);
                        setupGroup.AddInListCheckSO(setup);
                    }

                    _fip.ListSetup.Add(setupGroup);
                }

                if (configCurrent.PlatformSetups.Count() > 0)
                {
                    // Defaults used only when an XML entry gives no prefix or extension. One
                    // product searches with the "*" wildcard for ".msi" files, which sends
                    // GetLastVersion through its unprefixed branch.
                    string strSetupPrefix = "Setup_v";
                    string strSetupExt = ".exe";
                    if(_strElvoviaProduct == "Next")
                    {
                        //for next we search for any version because "xy_v1.2.1" might o might not have the "v" prefix
                        strSetupPrefix = "*";
                        strSetupExt = ".msi";
                    }
                    foreach (Setup setup in configCurrent.PlatformSetups)
                    {
                        //Backward compatiblity management (no version param on xml file)
                        if(setup.SetupPrefix == null)
                        {
                            // Writes the default back into the loaded config object, so later
                            // readers of that object see it too.
                            setup.SetupPrefix = strSetupPrefix;
                        }

                        if(setup.SetupExt == null)
                        {
                            setup.SetupExt = strSetupExt;
                        }

                        InstallerSetup setupCurrent = new InstallerSetup(setup.RegistryInfo, 
                                                                    setup.PrefixBackupDirName, 
                                                                    setup.Description,
                                                                    setup.RelPath, 
                                                                    setup.SetupPrefix,
                                                                    setup.SetupExt);

                        foreach(string strRelFolder in setup.BackupDirs)
                        {
                            setupCurrent.ListBackupDir.Add(strRelFolder);
                        }

                        foreach (string strRelFolder in setup.DeleteDirs)
                        {
                            setupCurrent.ListDeleteDir.Add(strRelFolder);
                        }

                        _fip.ListSetup.Add(setupCurrent);
                    }
                }
                else
                {
                    Log(string.Format("###ERROR: No setup packages found on configuration file: {0}", strRelativePathConfigFile));
                }
            }
            catch (Exception ex)
            {
                Log(string.Format("#WARNING: Loading Installer Components - Error Details: {0}", ex.Message));
            }
        }

        //+++++++++++++++++++++++++++++++++++++++++++++++++++++
        // AUXILLIARY COMMUNICATION CODE
        //+++++++++++++++++++++++++++++++++++++++++++++++++++++
        public event DownloadManager.NotifyGuiEventHandler NotifyGuiEvent;
        
        public void FireNotifyGuiEventBackupDelete(string actionInfo)
        {
            // Handlers run synchronously on the calling thread, which during a commit is the
            // worker thread, so GUI handlers must marshal to the UI thread themselves.
            if (NotifyGuiEvent != null)
            {
                GenericTaskActionElement eventInfo = new GenericTaskActionElement();
                eventInfo.ActionInfo = actionInfo;
                eventInfo.ActionName = "BACKUP DELETE";

                NotifyGuiEventArgs args = new NotifyGuiEventArgs(eventInfo);
                NotifyGuiEvent(this, args);
            }
        }

        public void FireNotifyGuiEventPackageStep(string actionInfo)
        {
            if (NotifyGuiEvent != null)
            {
                GenericTaskActionElement eventInfo = new GenericTaskActionElement();
                eventInfo.ActionInfo = actionInfo;
                eventInfo.ActionName = "PACKAGE STEP"; //can be both files or directories

                NotifyGuiEventArgs args = new NotifyGuiEventArgs(eventInfo);
                NotifyGuiEvent(this, args);
            }
        }

        public void FireNotifyGuiEventPackageInstallEnd()
        {
            if (NotifyGuiEvent != null)
            {
                GenericTaskActionElement eventInfo = new GenericTaskActionElement();
                eventInfo.ActionInfo = string.Empty;
                eventInfo.ActionName = "PACKAGE STEP END"; //can be both files or directories

                NotifyGuiEventArgs args = new NotifyGuiEventArgs(eventInfo);
                NotifyGuiEvent(this, args);
            }
        }

        /// <summary>
        /// Conventions used in this class: (n, 0) starts a phase with maximum n, (-1, -1) is one
        /// tick of progress, and (-2, -2) ends the phase. The value and maximum travel in
        /// StatusCounter and StatusCounterMax.
        /// </summary>
        public void FireNotifyGuiEventProgressBar(string actionInfo, int iMax, int iValue)
        {
            if (NotifyGuiEvent != null)
            {
                GenericTaskActionElement eventInfo = new GenericTaskActionElement();
                eventInfo.ActionInfo = actionInfo;
                eventInfo.ActionName = "PROGRESS_LIST"; //can be both files or directories
                eventInfo.StatusCounter = iValue;
                eventInfo.StatusCounterMax = iMax;

                NotifyGuiEventArgs args = new NotifyGuiEventArgs(eventInfo);
                NotifyGuiEvent(this, args);
            }
        }

        /// <summary>
        /// Sends a value with the maximum fixed at -1, the same marker the per-file tick uses.
        /// </summary>
        public void FireNotifyGuiEventProgressBar(string actionInfo, int iValue)
        {
            if (NotifyGuiEvent != null)
            {
                GenericTaskActionElement eventInfo = new GenericTaskActionElement();
                eventInfo.ActionInfo = actionInfo;
                eventInfo.ActionName = "PROGRESS_LIST"; //can be both files or directories
                eventInfo.StatusCounter = iValue;
                eventInfo.StatusCounterMax = -1;

                NotifyGuiEventArgs args = new NotifyGuiEventArgs(eventInfo);
                NotifyGuiEvent(this, args);
            }
        }

        public void InstallerCommitActions_Operations()
        {
            // First pass counts the selected setups so step labels can show "k/total". A group
            // with children counts its selected children and ignores its own flag. Example: a
            // group with two of three children selected plus one selected platform setup gives 3.
            // Errors in this pass are swallowed and leave a partial total.
            int iTotStep = 0;
            try
            {
                foreach (InstallerSetup fatherSetup in FIP.ListSetup)
                {
                    if(fatherSetup.ListSetup.Count() > 0)
                    {
                        //evaluate step for requested setup--> avoid file copy and delete for backup when setup alreay present into system
                        foreach (InstallerSetup setup in fatherSetup.ListSetup)
                        {
                            if (setup.bInstall)
                            {
                                iTotStep++;
                            }
                        }
                    }
                    else
                    {
                        if (fatherSetup.bInstall)
                        {
                            iTotStep++;
                        }
                    }                   
                }
            }
            catch(Exception)
            {
            }

            {
                // Second pass walks the same order and runs each selected setup, numbering them
                // from 1 to match the count above.
                int iCountStep = 0;
                foreach (InstallerSetup fatherSetup in FIP.ListSetup)
                {
                    if (fatherSetup.ListSetup.Count() > 0)
                    {
                        foreach (InstallerSetup setup in fatherSetup.ListSetup)
                        {
                            if (setup.bInstall)
                            {
                                iCountStep++;
                                LaunchCommitStep(iCountStep, iTotStep, setup);
                            }                        
                        }
                    }
                    else
                    {
                        if (fatherSetup.bInstall)
                        {
                            iCountStep++;
                            LaunchCommitStep(iCountStep, iTotStep, fatherSetup);
                        }   
                    }

                }
            }       
        }

        /// <summary>
        /// Returns as soon as the worker is started. The end of the install is signalled by the
        /// PACKAGE STEP END event from bw_RunWorkerCompleted, not by this return value.
        /// </summary>
        public bool InstallerCommitActions()
        {
            bool bRet = true;
            Log("Run Installer Actions");
            _wtCommitTask = new System.ComponentModel.BackgroundWorker();
            _wtCommitTask.DoWork += new DoWorkEventHandler(bw_DoWork);
            _wtCommitTask.ProgressChanged += new ProgressChangedEventHandler(bw_ProgressChanged);
            _wtCommitTask.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
            if(_wtCommitTask != null)
            {
                if (!_wtCommitTask.IsBusy)
                {
                    _wtCommitTask.RunWorkerAsync();
                }
            }
            else
            {
                bRet = false;
                Log("###ERROR: Background worker reference not defined");
            }

            return bRet;
        }
    }
}
