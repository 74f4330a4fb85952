using System.IO;
using System.Linq;

namespace Installer
{
    /// <summary>
    /// One backup folder as the Backup Manager lists it.
    /// </summary>
    public class BackupDir
    {
        public string Path;
        public long Size;

        public BackupDir(string strPath)
        {
            Path = strPath;
            Size = Directory.EnumerateFiles(strPath, "*", SearchOption.AllDirectories).Sum(file => new FileInfo(file).Length);
        }

        /// <summary>
        /// Writes a byte count in B, KB, MB or GB, for example "1.5 MB"; bWithBytes adds the exact
        /// count, as in "1.5 MB (1572864 bytes)".
        /// </summary>
        public static string GetSpaceString(long lBytes, bool bWithBytes)
        {
            string[] units = { "B", "KB", "MB", "GB" };
            double dValue = lBytes;
            int iUnit = 0;
            while (dValue >= 1024 && iUnit < units.Length - 1)
            {
                dValue /= 1024;
                iUnit++;
            }

            string strSpace = string.Format("{0:0.#} {1}", dValue, units[iUnit]);
            if (bWithBytes && iUnit > 0)
            {
                strSpace += string.Format(" ({0} bytes)", lBytes);
            }
            return strSpace;
        }
    }
}
