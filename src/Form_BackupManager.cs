/*
 * The constructor finds this product's backup folders, sorts them by name and wraps each one in a
 * BackupDir, which sums its file sizes once, when it is created. It then adds one list row per
 * folder, holding the name and the size text, and stores the BackupDir in the row's Tag. The check
 * handler and Delete read the BackupDir back from that Tag. BkpDirs and the list rows stay matched
 * because Delete removes an entry from both only after the folder is gone.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Installer
{
    /// <summary>
    /// Lists the backups of one product (the folders GetBackupDir makes under TargetDir +
    /// "Installer\") and deletes those the user ticks. The last backup is shown but can't be
    /// ticked: an update copies deleted folders from it.
    /// </summary>
    public partial class Form_BackupManager : Form
    {
        public List<BackupDir> BkpDirs;
        private string _strLastBackupDir;

        public Form_BackupManager(string strTargetDir, string strPrefixBackupDir, string strLastBackupDir)
        {
            InitializeComponent();
            _strLastBackupDir = strLastBackupDir;
            BkpDirs = new List<BackupDir>();

            // This is plain concatenation, so strTargetDir must already end with a separator:
            // "C:\App\" gives "C:\App\Installer\". If the folder is missing, BkpDirs and the list
            // stay empty.
            string strInstallerDir = strTargetDir + @"Installer\";
            if (Directory.Exists(strInstallerDir))
            {
                // yyyyMMdd_HHmm_PREFIX_BKP_..., so the name order is the date order
                string[] arrDirs = Directory.GetDirectories(strInstallerDir, string.Format("*_{0}_BKP_*", strPrefixBackupDir));
                // Directory.GetDirectories returns the folders in no guaranteed order, so this
                // sort is what puts the oldest backup in the first row.
                Array.Sort(arrDirs, StringComparer.OrdinalIgnoreCase);
                foreach (string strDir in arrDirs)
                {
                    BkpDirs.Add(new BackupDir(strDir));
                }
            }

            foreach (BackupDir bd in BkpDirs)
            {
                ListViewItem itm = new ListViewItem(Path.GetFileName(bd.Path));
                itm.Tag = bd;
                itm.SubItems.Add(BackupDir.GetSpaceString(bd.Size, true));
                if (IsLastBackup(bd))
                {
                    itm.Text += " (last backup)";
                    itm.ForeColor = Color.Gray;
                }
                listViewBackups.Items.Add(itm);
            }
        }

        private bool IsLastBackup(BackupDir bd)
        {
            return string.Equals(GetFullPath(bd.Path), GetFullPath(_strLastBackupDir), StringComparison.OrdinalIgnoreCase);
        }

        private static string GetFullPath(string strPath)
        {
            // Backslashes are turned into the platform separator, so a registry-style path like
            // "T\Installer\B" matches the enumerated path on a system that uses '/'. Trimming the
            // trailing separator makes "...\B\" and "...\B" compare equal.
            return Path.GetFullPath(strPath.Replace('\\', Path.DirectorySeparatorChar)).TrimEnd(Path.DirectorySeparatorChar);
        }

        private void listViewBackups_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Setting Checked back to false raises ItemChecked again, but with Checked false, so
            // the handler does not loop.
            if (e.Item.Checked && IsLastBackup((BackupDir)e.Item.Tag))
            {
                e.Item.Checked = false;
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            // The checked items are copied first because removing rows changes CheckedItems while
            // the loop runs.
            foreach (ListViewItem itm in listViewBackups.CheckedItems.Cast<ListViewItem>().ToList())
            {
                BackupDir bd = (BackupDir)itm.Tag;
                try
                {
                    // If this fails, the row stays ticked and stays in BkpDirs, and the loop goes
                    // on to the next ticked backup.
                    Directory.Delete(bd.Path, true);
                    BkpDirs.Remove(bd);
                    listViewBackups.Items.Remove(itm);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(string.Format("Backup {0} not deleted: {1}", itm.Text, ex.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
    }
}
