/*
 * Downloads one file from a URL into a directory, is meant to run on its own thread through
 * StartDownload, and reports through four events and public flags that handlers read.
 * StartDownload checks its inputs and builds the target path. It then skips an existing file or
 * downloads a new one. For two special names, it backs up the old copy, downloads a replacement,
 * and then restores or discards the backup. DownloadAndWrite makes up to three HTTP attempts, each
 * reading the whole body into memory with ReadFully before writing it. ReadFully updates the byte
 * counters that Progress handlers read.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace Installer
{
    /// <summary>
    /// Manager for document downloaded from download center.
    /// </summary>
    public class FileDownloadManager
    {
        //Evento per inviare comandi nella gui (inizio,progressivo e fine) 
        public delegate void _delDownloadProgress(FileDownloadManager fdm);
        public delegate void _delDownloadCompleted(FileDownloadManager fdm);
        public delegate void _delDownloadStarting(FileDownloadManager fdm);
        public delegate void _delDownloadAttempt(FileDownloadManager fdm);

        /// <summary>
        /// _IsDownloading is true only while an attempt runs. _IsStarted is set once StartDownload
        /// passes its input checks and is never cleared, which DownloadManager checks before
        /// starting a thread.
        /// </summary>
        public bool _IsDownloading = false;
        public bool _IsStarted = false;

        /// <summary>
        /// Result flags read by Completed handlers. The exception holds the latest failure and is
        /// cleared when StartDownload begins.
        /// </summary>
        public bool _IsDownloadSuccessful = false;
        public Exception _myDownloadException = null;

        private ProxySettings _proxy;

        /// <summary>
        /// Handlers must be attached before StartDownload runs because the events are invoked
        /// without a null check.
        /// </summary>
        public event _delDownloadStarting FireGuiEventDownloadStarting;
        public event _delDownloadProgress FireGuiEventDownloadProgress;
        public event _delDownloadAttempt FireGuiEventDownloadAttempt;
        public event _delDownloadCompleted FireGuiEventDownloadCompleted;

        //the buffer size to read at a time         
        static int DEF_BUFFER = 32768;

        /// <summary>
        /// Nome del documento da scaricare
        /// </summary>
        public string FileName 
        {
            // Returns everything after the last slash of the URL, still URL-encoded:
            // ...Flash/a%20b.exe gives a%20b.exe. A URL with no slash is returned whole, because
            // LastIndexOf gives -1 and x becomes 0.
            get
            {
                if (_DocumentUrl.Equals(string.Empty))
                {
                    throw new ArgumentException("Please supply a document url.");
                }

                int x = _DocumentUrl.LastIndexOf("/") + 1;
                int y = _DocumentUrl.Length - x;
                string filename = _DocumentUrl.Substring(x, y);
                return filename;
            }
        }
        
        /// <summary>
        /// the total length of the file to download
        /// </summary>
        public long _lTotalByteLenght = 0;

        /// <summary>
        /// the total of bytes read until now
        /// </summary>
        public long _lByteDownloaded = 0; 


        /// <summary>
        /// Both must be non-empty before StartDownload does any work. The directory receives the
        /// file and is also the parent of the backup folder.
        /// </summary>
        private string _DocumentUrl = string.Empty;
        private string _DirectoryPath = string.Empty;

        /// <summary>
        /// Inizializza l'oggetto
        /// </summary>
        /// <param name="documentUrl"></param>
        /// <param name="directory"></param>
        /// <param name="ps"></param>
        public FileDownloadManager(string documentUrl, string directory, ProxySettings ps)
        {            
            _DocumentUrl = documentUrl;
            _DirectoryPath =  directory ;
            _proxy = ps;

            _IsDownloading = false;
            _IsDownloadSuccessful = false;
            _myDownloadException = null;

            _lTotalByteLenght = 0;
            _lByteDownloaded = 0;
        }

        /// <summary>
        /// Scarica il documento
        /// </summary>
        public void DownloadAndWrite(string destFileName)
        {
            // The post-decrement test admits 3, 2 and 1, so there are at most three tries. Inside
            // the second and third tries iAttempts is 1 and then 0, and only those tries are
            // announced as an Attempt. A successful try ends the loop through
            // _IsDownloadSuccessful.
            int iAttempts = 3;
            while (_IsDownloadSuccessful == false && iAttempts-->0)
            {
                if (iAttempts<2)
                {
                    /*Fire attempt since retry*/
                    FireGuiEventDownloadAttempt(this);
                }

                Stream str = null;
                FileStream writeStream = null;
                try
                {
                    _IsDownloading = true;
                    _IsDownloadSuccessful = false;
                    IWebProxy proxy = null;
                    // A proxy is set only when a host is configured; otherwise the request keeps
                    // its default proxy.
                    if (_proxy.Host != null && _proxy.Host != string.Empty)
                    {
                        proxy = new WebProxy(_proxy.Host, _proxy.Port);
                        proxy.Credentials = new NetworkCredential(_proxy.UserName,_proxy.Password,_proxy.Domain);
                    }

                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_DocumentUrl);
                    if(proxy != null)
                        request.Proxy = proxy;

                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                    // GetResponse throws on error statuses, which lands in the catch. This branch
                    // handles any other non-OK status by announcing an Attempt and trying again.
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        str = response.GetResponseStream();

                        // chiedi la risorsa 
                        _lTotalByteLenght = response.ContentLength;

                        // scarico la risorsa 
                        byte[] bytBuffer = ReadFully(str, _lTotalByteLenght);

                        // A null buffer means the body length did not match the declared one, so
                        // nothing is written and the loop tries again.
                        if (bytBuffer != null)
                        {
                            // Created here because the mapped subfolder may not exist yet;
                            // CreateDirectory also makes any missing parent folders.
                            if (!Directory.Exists(this._DirectoryPath))
                            {
                                Directory.CreateDirectory(this._DirectoryPath);
                            }

                            writeStream = new FileStream(destFileName, FileMode.OpenOrCreate, FileAccess.Write);
                            writeStream.Write(bytBuffer, 0, bytBuffer.Length);

                            SHA1Managed checkSum = new SHA1Managed();
                            checkSum.ComputeHash(bytBuffer);

                            writeStream.Close();
                            str.Close();

                            _IsDownloadSuccessful = true;
                        }
                        else
                        {
                            _IsDownloadSuccessful = false;
                        }
                    }
                    else
                    {
                        //Fire attempt since not found
                        FireGuiEventDownloadAttempt(this);
                    }

                    _IsDownloading = false;
                }
                catch (Exception ex)
                {
                    // A failed try keeps its exception for the Completed handler, and the loop
                    // goes on to the next try.
                    _IsDownloadSuccessful = false;
                    _IsDownloading = false;
                    _myDownloadException = ex;
                }
                finally
                {
                    if (writeStream != null)
                    {
                        writeStream.Close();
                    }
                    if (str != null)
                    {
                        str.Close();
                    }
                }
                //waiting between tries
                Thread.Sleep(200);
            }
        }

        /// <summary>
        /// Manage the specific situation when doing the update of Setup_Tools.exe
        /// It has to ensure itself that this new file is the SAME OF THE PREVIOUS one
        /// </summary>
        /// <param name="destFileName"></param>
        /// <param name="destDirBkp"></param>
        /// <param name="destFileNameBkp"></param>
        private void StartDownload_ManageToolsFileDuplicate(string destFileName, string destDirBkp, string destFileNameBkp)
        {
            // Deletes the whole backup folder only when the new file has the same file version,
            // product version and MD5 as the backup. Any exception, such as a backup file that is
            // missing after a restore, is swallowed, and the folder stays.
            try
            {
                System.Diagnostics.FileVersionInfo fvBkp = System.Diagnostics.FileVersionInfo.GetVersionInfo(destFileNameBkp);
                System.Diagnostics.FileVersionInfo fv = System.Diagnostics.FileVersionInfo.GetVersionInfo(destFileName);
                if(fvBkp.FileVersion == fv.FileVersion && fvBkp.ProductVersion == fv.ProductVersion)
                {
                    //Stessa versione
                    string md5Bkp = string.Empty;
                    using (FileStream stream = File.Open(destFileNameBkp, FileMode.Open, FileAccess.Read))
                    {
                        md5Bkp = GetMd5(stream);
                        stream.Close();
                    }

                    string md5Cur = string.Empty;
                    using (FileStream stream = File.Open(destFileName, FileMode.Open, FileAccess.Read))
                    {
                        md5Cur = GetMd5(stream);
                        stream.Close();
                    }

                    //Verifico che sia lo stesso file
                    if(md5Bkp == md5Cur)
                    {
                        //Rimuovo directory di backup
                        Directory.Delete(destDirBkp,true);
                    }
                }
            }
            catch (Exception) {}
        }


        /// <summary>
        /// Start downlaod in thread
        /// </summary>
        public void StartDownload()
        {
            // With no URL or directory, Completed is raised with an ArgumentException and without
            // Starting, and _IsStarted stays false. DownloadManager still frees the slot, because
            // it counts down on Completed.
            if(this._DocumentUrl.Equals(string.Empty) || this._DirectoryPath.Equals(string.Empty))
            {
                this._IsDownloadSuccessful = false;

                if(this._DocumentUrl.Equals(string.Empty))
                    this._myDownloadException = new ArgumentException("Please supply a document url.");
                else if(this._DirectoryPath.Equals(string.Empty))
                    this._myDownloadException = new ArgumentException("Please supply a directory.");

                this.FireGuiEventDownloadCompleted(this);
                return;
            }

            //Imposto inizio
            this._IsStarted = true;
            this._IsDownloadSuccessful = false;
            this._myDownloadException = null;
            this.FireGuiEventDownloadStarting(this);
            
            try
            {
                //Directory di destinazione del download
                string destFileName = _DirectoryPath + "\\" + FileName;

                //Corretiamo il nome del file con spazi
                destFileName = destFileName.Replace("%20", " ");

                // Only %20 was turned back into a space; other escapes stay in the name. The check
                // rejects names that resolve outside the folder: with folder C:\Dl and FileName
                // "..", the path C:\Dl\.. resolves to C:\, so the throw is reported through the
                // catch below.
                if (!IsPathInsideFolder(destFileName, _DirectoryPath))
                {
                    throw new ArgumentException("The file name points outside the download directory: " + FileName);
                }

                //Non esiste nella cartella di destinazione
                if(!File.Exists(destFileName))
                {
                    //Download e salvataggio
                    DownloadAndWrite(destFileName);
                }
                else
                {
                    //SPECIAL SITUATION ONLY FOR TOOLS UPDATE -- Setup_Tools.exe AND InstallerComponents.xml are Special WebFile
                    string PrefixBackupDirName = DownloadManager.dtStartOperationDownload.ToString("yyyyMMdd_HHmmss");
                    // The backup folder is <directory>\<stamp>_Bkp, where the stamp is
                    // DownloadManager.dtStartOperationDownload formatted as yyyyMMdd_HHmmss.
                    string bkpDirName = string.Format("{0}\\{1}_Bkp", _DirectoryPath, PrefixBackupDirName);
                    string destFileNameBkp = bkpDirName + "\\" + FileName;
                    destFileNameBkp = destFileNameBkp.Replace("%20", " ");
                    // The test looks at the whole target path, so a ThirdPartsComponents folder
                    // anywhere in it excludes the file even when the name matches.
                    if ((destFileName.Contains("Setup_Tools") || destFileName.Contains("InstallerComponents.xml")) &&
                        !destFileName.Contains("ThirdPartsComponents"))
                    {
                        if (!Directory.Exists(bkpDirName))
                        {
                            Directory.CreateDirectory(bkpDirName);
                        }

                        // File.Move throws if a backup with this name already exists; control then
                        // goes to the catch with the old file still in place.
                        File.Move(destFileName, destFileNameBkp);
                        DownloadAndWrite(destFileName);
                        // On failure, the new file is removed and the old one is moved back;
                        // File.Delete does nothing when the file is absent.
                        if (!_IsDownloadSuccessful)
                        {
                            //Download fallito: ripristino il file precedente
                            File.Delete(destFileName);
                            File.Move(destFileNameBkp, destFileName);
                        }

                        StartDownload_ManageToolsFileDuplicate(destFileName, bkpDirName, destFileNameBkp);
                    }
                    else
                    {
                        // An existing ordinary file is not downloaded again and counts as a
                        // success.
                        _IsDownloadSuccessful = true;
                    }
                }
            }
            catch (Exception ex1)
            {
                this._IsDownloadSuccessful = false;
                this._myDownloadException = ex1;
            }
            // Completed is raised on every path past the input checks, including after an
            // exception, and that is what lets DownloadManager start the next download.
            this.FireGuiEventDownloadCompleted(this);
        }
        
        /// <summary>
        /// Same check as in DownloadManager: the base gets one trailing separator so that only
        /// paths below it match, ignoring case.
        /// </summary>
        private static bool IsPathInsideFolder(string path, string baseDir)
        {
            string fullBase = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Restituisce il valore Hash di un file.
        /// </summary>
        /// <param name="stream">File in format binary stream.</param>
        private string GetMd5(FileStream stream)
        {
            // Builds lowercase hex at two characters per byte, so an MD5 string has 32 characters;
            // StartDownload_ManageToolsFileDuplicate compares two such strings.
            string _md5 = string.Empty;
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            md5.ComputeHash(stream);
            for (int i = 0; i < md5.Hash.Length; i++)
            {
                _md5 += md5.Hash[i].ToString("x2");
            }

            return _md5;
        }

        /// <summary>
        /// Downloads a stream
        /// </summary>
        /// <param name="stream">the stream to download</param>
        /// <param name="lTotalLenght">the length of the stream, -1 when the server does not declare it</param>
        /// <returns></returns>
        public byte[] ReadFully(Stream stream, long lTotalLenght)
        {
            // Sized to the declared length, or to DEF_BUFFER (32768) when the length is -1.
            byte[] buffer = new byte[lTotalLenght < 0 ? DEF_BUFFER : lTotalLenght];

            int offset = 0; //Offset
            int iMaxTryRetry = 3;

            int read = stream.Read(buffer, offset, buffer.Length - offset);
            // Zero reads consume the retries, and data does not reset the counter, so the loop
            // ends at the third zero read in total, once no more data arrives.
            while (read > 0 || iMaxTryRetry > 0 )
            {
                if (read == 0)
                {
                    iMaxTryRetry--;
                }
                else
                {
                    offset += read;
                    _lByteDownloaded = offset;
                    //for update of the gui, interrupt update
                    FireGuiEventDownloadProgress(this);

                    //if they are the same, just grab one more byte to see if we are really at the end
                    if (offset == buffer.Length)
                    {
                        // A full buffer is probed with one ReadByte. If it returns -1, the buffer
                        // is returned as it is, which is exact when, say, 100 bytes were declared
                        // and received. Any other byte grows the buffer by 2 × DEF_BUFFER. Example
                        // with no declared length and a 40000-byte body: 32768 bytes fill the
                        // first buffer, the probed byte goes into a 98304-byte buffer at offset
                        // 32768, and reading continues to 40000.
                        int nextByte = stream.ReadByte();
                        // if -1, we are done
                        if (nextByte == -1)
                        {
                            return buffer;
                        }

                        // increase the buffer by DEF_BUFFER * 2 and copy to the new bigger array
                        byte[] newBuffer = new byte[buffer.Length + DEF_BUFFER * 2];

                        Array.Copy(buffer, newBuffer, buffer.Length);
                        newBuffer[offset] = (byte)nextByte;
                        buffer = newBuffer;
                        offset++;
                    }
                }

                read = stream.Read(buffer, offset, buffer.Length - offset);
            }

            // The data is accepted only when it matches the declared length or no length was
            // declared, and it is then copied into an array of exactly offset bytes. A body that
            // stops at 80 of a declared 100 bytes, or runs past 100, returns null.
            if (offset == lTotalLenght || lTotalLenght < 0)
            {
                byte[] buffer_exe = new byte[offset];

                //Copy buffer to buffer_exe  
                Array.Copy(buffer, buffer_exe, offset);
                return buffer_exe;
            }
            
             return null;
        }
    } //class

}
