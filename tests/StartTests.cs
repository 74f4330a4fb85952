/*
 * Checks the start-up windows. Opened in a folder without InstallerComponents.xml, the main form
 * shows both tabs, an empty launcher tree and a log line saying why. The About box shows its
 * product text.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Installer.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowOpensWithBothTabsAndWithoutComponentsTheLogSaysWhy()
        {
            // The folder is made current, so the program writes its log there.
            string strDir = TestEnv.NewWorkingDir(false);
            using (Form_Main form = new Form_Main())
            {
                form.Show();
                TabControl tabs = (TabControl)form.Controls.Find("tabControl1", true)[0];
                Assert.Equal(new[] { "Packages Launcher", "Packages Downloader" }, tabs.TabPages.Cast<TabPage>().Select(page => page.Text));
                Assert.Empty(((TreeView)form.Controls.Find("tsvFlashComponents", true)[0]).Nodes);
            }
            // Exactly one log file ending in _FlashInstaller.log is expected in the working
            // folder.
            string strLog = File.ReadAllText(Directory.GetFiles(strDir, "*_FlashInstaller.log").Single());
            Assert.Contains("InstallerComponents.xml", strLog);
            Assert.Contains("setup packages list not defined", strLog);
        }

        [Fact]
        public void AboutShowsProductDescriptionVersionAndCopyright()
        {
            using (Form_About form = new Form_About())
            {
                form.Show();
                Assert.Equal("Elvovia Packages Manager", form.Controls["lblProductName"].Text);
                // A doubled ampersand shows as one in a WinForms label, where a single ampersand
                // otherwise marks a mnemonic.
                Assert.Equal("Installer && Downloader - Ver. 1.0.0.0", form.Controls["lblAppDescriptionVer"].Text);
                Assert.Equal("Copyright © 2013", form.Controls["lblCopyright"].Text);
            }
        }
    }
}
