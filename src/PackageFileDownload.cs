/*
 * Holds one listed download link and its selection flag, with a download manager and a thread that
 * start out null.
 */
using System.Threading;

namespace Installer
{
    public class PackageFileDownload
    {
        public string strHREF;
        public bool bDownloadSelected;
        public FileDownloadManager fileDownloadMan;
        public Thread myThread;

        public PackageFileDownload()
        {
            strHREF = string.Empty;
            bDownloadSelected = false;

            fileDownloadMan = null;
            myThread = null;
        }
    }
}
