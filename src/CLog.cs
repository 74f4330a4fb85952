using System;
using System.IO;

namespace Installer
{
    /// <summary>
    /// Log file: each Trace appends one time-stamped line. Past the maximum size the file is
    /// started anew, keeping the given number of old files as name.1 (newest) to name.N.
    /// Safe to call from several threads.
    /// </summary>
    public class CLog
    {
        private static object _lockObject = new object();

        private string _strFileName;
        private long _lMaxFileSize;
        private int _iOldFilesKept;
        private bool _bEnabled;

        public CLog(string strFileName, long lMaxFileSize, int iOldFilesKept, bool bEnabled)
        {
            _strFileName = strFileName;
            _lMaxFileSize = lMaxFileSize;
            _iOldFilesKept = iOldFilesKept;
            _bEnabled = bEnabled;
        }

        public void Trace(string strText)
        {
            if (!_bEnabled)
            {
                return;
            }

            lock (_lockObject)
            {
                try
                {
                    FileInfo fi = new FileInfo(_strFileName);
                    if (fi.Exists && fi.Length >= _lMaxFileSize)
                    {
                        StartNewFile();
                    }
                    File.AppendAllText(_strFileName, string.Format("{0:yyyy/MM/dd HH:mm:ss.fff} {1}{2}", DateTime.Now, strText, Environment.NewLine));
                }
                catch (Exception)
                {
                    // a log that can't be written must not stop the installer
                }
            }
        }

        private void StartNewFile()
        {
            for (int i = _iOldFilesKept; i >= 1; i--)
            {
                string strFrom = (i == 1) ? _strFileName : string.Format("{0}.{1}", _strFileName, i - 1);
                string strTo = string.Format("{0}.{1}", _strFileName, i);
                if (File.Exists(strFrom))
                {
                    File.Delete(strTo);
                    File.Move(strFrom, strTo);
                }
            }
            File.Delete(_strFileName);
        }
    }
}
