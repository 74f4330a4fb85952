/*
 * Builds three backup folders under a new temporary target directory, two with prefix APPS and one
 * with another prefix, each holding one 1536-byte file. The test then drives Form_BackupManager
 * through listing, size text, the tick rule for the last backup, and Delete.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Installer.Tests
{
    public class BackupManagerTests
    {
        [Fact]
        public void ListsTheBackupsOfThePrefixAndDeletesTheTickedOnesButNotTheLast()
        {
            // The trailing separator is needed because the form appends "Installer\" directly to
            // this string.
            string strTargetDir = TestEnv.NewTempDir() + "/";
            string strOld = strTargetDir + "Installer/20240101_1000_APPS_BKP_PRODUCT_UPDATE";
            string strLast = strTargetDir + "Installer/20240301_0900_APPS_BKP_PRODUCT_UPDATE";
            string strOtherProduct = strTargetDir + "Installer/20240201_1000_WRK_BKP_PRODUCT_UPDATE";
            foreach (string strDir in new[] { strOld, strLast, strOtherProduct })
            {
                Directory.CreateDirectory(strDir + "/Bin");
                File.WriteAllBytes(strDir + "/Bin/a.dll", new byte[1536]);
            }

            // the last backup as the registry holds it
            using (Form_BackupManager form = new Form_BackupManager(strTargetDir, "APPS", strLast.Replace('/', '\\')))
            {
                form.Show();
                // The WRK folder does not match the "*_APPS_BKP_*" pattern, and the name sort puts
                // the January backup before the March one.
                Assert.Equal(new[] { "20240101_1000_APPS_BKP_PRODUCT_UPDATE", "20240301_0900_APPS_BKP_PRODUCT_UPDATE" }, form.BkpDirs.Select(bd => Path.GetFileName(bd.Path)));
                Assert.Equal(1536, form.BkpDirs[0].Size);

                ListView list = (ListView)form.Controls["listViewBackups"];
                // 1536 / 1024 = 1.5 with format "0.#", and because the unit is above B, the exact
                // byte count is added.
                Assert.Equal("1.5 KB (1536 bytes)", list.Items[0].SubItems[1].Text);
                list.Items[0].Checked = true;
                list.Items[1].Checked = true;
                // Row 1 is the last backup, so the ItemChecked handler cleared the tick that was
                // just set.
                Assert.False(list.Items[1].Checked);

                ((Button)form.Controls["btnDelete"]).PerformClick();
                Assert.False(Directory.Exists(strOld));
                Assert.True(Directory.Exists(strLast));
                // The other product's folder is never listed, so Delete cannot touch it.
                Assert.True(Directory.Exists(strOtherProduct));
                // Only the last backup remains, in both BkpDirs and the list rows.
                Assert.Single(form.BkpDirs);
                Assert.Single(list.Items.Cast<ListViewItem>());
            }
        }
    }
}
