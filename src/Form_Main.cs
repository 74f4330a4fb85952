/*
 * Drives two tabs, one that launches setup packages picked in a tri-state tree and one that
 * downloads package files picked in a checkable list. On load it creates an InstallerCustomActions
 * and a DownloadManager, subscribes both to HandleNotifyGuiEvent, and builds the tree from the
 * setup list that InstallerCustomActions holds. Progress and results come back as NotifyGuiEvent
 * notifications, which are marshalled to the UI thread and routed by UpdateGuiInfo to labels,
 * progress bars, list status cells and button states. Tree checks write InstallerSetup.bInstall
 * and list checks write PackageFileDownload.bDownloadSelected on the objects kept in each node's
 * or row's Tag. When the download run reports ALL_STOP, the installer configuration is read again
 * and the tree is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Security.Principal;
using System.Security.Permissions;
using Microsoft.Win32;
using System.Reflection;
using System.Net.Security;

namespace Installer
{
    public partial class Form_Main : Form
    {
        /// <summary>
        /// Matches UpdateGuiInfo's signature so BeginInvoke can queue it onto the UI thread.
        /// </summary>
        public delegate void UpdateGuiInfoInvoker(GenericTaskActionElement actionInfo);

        /// <summary>
        /// Created in Form_Main_Load and used by every handler without a null check, so all
        /// handlers assume the load handler has run.
        /// </summary>
        private InstallerCustomActions _ca;
        /// <summary>
        /// Created in Form_Main_Load; its _ListAvailablePackages supplies the download list rows
        /// and is updated by the list checkboxes.
        /// </summary>
        private DownloadManager _dm;
        /// <summary>
        /// True only while the header checkbox handler sets every row's Checked, so
        /// listViewFiles_ItemChecked returns at once instead of recomputing on each row.
        /// </summary>
        private bool _bManageColumnHeaderClick;
        /// <summary>
        /// Holds the header checkbox state between paints, because the header is redrawn often and
        /// each paint reapplies this value.
        /// </summary>
        private bool _bColumnHeaderChecked;

        public Form_Main()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the folder of the executing assembly with a trailing backslash, e.g.
        /// "C:\Apps\Installer\". Any exception yields an empty string, which Form_Main_Load takes
        /// as the signal to use DownloadManager.DEFAULT_DOWNLOAD_TARGET_DIR instead.
        /// </summary>
        private string GetMyDirectory()
        {
            string sMyDir = string.Empty;
            
            try
            {
                string sAssemblyLocation = Assembly.GetExecutingAssembly().Location;
                sMyDir = Path.GetDirectoryName(sAssemblyLocation) + "\\";
            }
            catch (Exception) { }
            return sMyDir;
        }

        /// <summary>
        /// The order matters: _ca must exist before its packages folder is read, and that folder
        /// must be in the URL text box before DownloadManager is built from the box's text. The
        /// Download button stays hidden until a PACKAGES_LIST notification shows it.
        /// </summary>
        private void Form_Main_Load(object sender, EventArgs e)
        {
            btnDownload.Visible = false;
            _bManageColumnHeaderClick = false;
            _ca = new InstallerCustomActions();
            _ca.NotifyGuiEvent += HandleNotifyGuiEvent;
            string sPackagesPath = _ca.CheckProductGetPackagesDir();
            // Plain concatenation, so any separators must already be part of the constants or the
            // returned folder.
            tbPackagesSourceUrl.Text = DownloadManager.DEFAULT_DOWNLOAD_CENTER + sPackagesPath + DownloadManager.DEFAULT_INDEX;
            string sDownloadPath = GetMyDirectory();
            if (sDownloadPath == string.Empty)
            {
                sDownloadPath = DownloadManager.DEFAULT_DOWNLOAD_TARGET_DIR;
            }
            _dm = new DownloadManager(tbPackagesSourceUrl.Text, sDownloadPath);
            _dm.NotifyGuiEvent += HandleNotifyGuiEvent;
            // Sets up the columns and images once; PopulateFilesList later only adds rows to them.
            InitFilesList();
            labelProgress.Text = string.Empty;
            labelProgressDownload.Text = "Press load button to check packages updates...";
            labelProgressDownload.Visible = true;
            tsvFlashComponents.CheckBoxes = true;
            // Overrides the Standard style set in the designer.
            tsvFlashComponents.TriStateStyleProperty = TriStateTreeViewNew.TriStateStyles.Installer;
            PopulateComponentsList();
        }

        /// <summary>
        /// Adds one top-level node for each setup that FileSetupExistAndLastVersion accepts, with a
        /// child node for each accepted internal setup, and keeps the InstallerSetup in the node's
        /// Tag for tsvFlashComponents_AfterCheck. Any exception is logged, not rethrown.
        /// </summary>
        private void PopulateComponentsList()
        {
            try
            {
                // This return comes before Nodes.Clear, so an empty setup list leaves any tree
                // already shown in place.
                if (_ca == null || _ca.FIP == null || _ca.FIP.ListSetup == null || _ca.FIP.ListSetup.Count<=0)
                {
                    _ca.Log("#WARNING: setup packages list not defined --> use Tab Packages Downloader to obtain the packages list!");
                    return;
                }
                _ca.Log(string.Format("Populate setup packages list - setup list counter: {0}", _ca.FIP.ListSetup.Count));
                if (_ca.FIP.InstallerName != string.Empty)
                {
                    this.Text = _ca.FIP.InstallerName;
                }
                else
                {
                    this.Text = "Packages Installer";
                }

                // The tree is rebuilt from scratch, so a call after ALL_STOP replaces every node
                // and all nodes start out unchecked.
                tsvFlashComponents.Nodes.Clear();
                string sVersion = string.Empty;

                foreach( InstallerSetup ins in _ca.FIP.ListSetup )
                {
                    if( ins != null )
                    {
                        if (ins.Decription != null && ins.Decription != string.Empty)
                        {
                            _ca.Log(string.Format("Populate setup packages list - check package: {0}", ins.Decription));
                        }
                        else
                        {
                            _ca.Log(string.Format("Populate setup packages list - check package without description"));
                        }

                        sVersion = string.Empty;
                        // sVersion is passed by reference and reset before each call, so a value
                        // left from the previous setup never leaks into the log.
                        if (_ca.FileSetupExistAndLastVersion(ins, ref sVersion) == true)
                        {
                            _ca.Log(string.Format("Populate setup packages list - package: {0} - Last version: {1}",ins.Decription,  sVersion));
                            TreeNode tn = new TreeNode(ins.Decription);
                            tn.Checked = false;
                            tn.Tag = ins;
                            tsvFlashComponents.Nodes.Add(tn);
                            //check if internal setup
                            if (ins.ListSetup != null && ins.ListSetup.Count()>0)
                            {
                                _ca.Log(string.Format("Package: {0} - check internal {1} setup", ins.Decription, ins.ListSetup.Count()));
                                foreach (InstallerSetup insInt in ins.ListSetup)
                                {
                                    sVersion = string.Empty;
                                    if (_ca.FileSetupExistAndLastVersion(insInt, ref sVersion) == true)
                                    {
                                        TreeNode tnInt = new TreeNode(insInt.Decription);
                                        tnInt.Checked = false;
                                        tnInt.Tag = insInt;
                                        tn.Nodes.Add(tnInt);
                                    }
                                }
                                tn.Expand();
                            }
                        }
                        else
                        {
                            // If the check filled sVersion even though it failed, that text is
                            // logged in place of the description.
                            string sPackageName = sVersion == string.Empty ? ins.Decription : sVersion;
                            _ca.Log(string.Format("#WARNING: setup not found: {0}", sPackageName));
                        }
                    }
                }
                _ca.Log("End Setup scan");
                // Expands every level, so all child nodes are visible without clicking.
                tsvFlashComponents.ExpandAll();
                _ca.Log("Populate setup packages list completed");
            }
            catch( Exception e )
            {
                _ca.Log(string.Format("###ERROR: Populate setup packages list - Error Details: {0}",e.ToString()));
            }
        }

        /// <summary>
        /// Must run only once, because it adds columns and would add them again on a second call.
        /// OwnerDraw is on so header column 0 can hold a checkbox; items and subitems still use
        /// default drawing.
        /// </summary>
        private void InitFilesList()
        {
            listViewFiles.View = View.Details;
            listViewFiles.GridLines = true;
            listViewFiles.FullRowSelect = true;
            listViewFiles.MultiSelect = false;
            listViewFiles.CheckBoxes = true;
            listViewFiles.OwnerDraw = true;
            listViewFiles.DrawItem += new DrawListViewItemEventHandler(listViewFiles_DrawItem);
            listViewFiles.DrawSubItem += new DrawListViewSubItemEventHandler(listViewFiles_DrawSubItem);
            listViewFiles.DrawColumnHeader += new DrawListViewColumnHeaderEventHandler(listViewFiles_DrawColumnHeader);

            int colCheckWidth = 20;
            int colStatusWith = 120;
            int arrowSizeMargin = 25;
            // With the designer width of 539 this gives 539 - 20 - 25 - 120 = 374 pixels for the
            // File column, and the 25-pixel margin is left unassigned.
            int colFileWith = listViewFiles.Size.Width - colCheckWidth - arrowSizeMargin - colStatusWith;
            
            listViewFiles.Columns.Add("", colCheckWidth);
            listViewFiles.Columns.Add("File", colFileWith);
            listViewFiles.Columns.Add("Status", colStatusWith);
            
            // The order of adding sets image indexes 0, 1 and 2; PopulateFilesList uses index 0
            // for every row.
            var imageNoCheck = Properties.Resources.NoCheck.ToBitmap();
            var imageEqual = Properties.Resources.Equal.ToBitmap();
            var imageArrow = Properties.Resources.RedArrowRight.ToBitmap();
            ImageList imageList = new ImageList();
            imageList.Images.Add(imageNoCheck);
            imageList.Images.Add(imageEqual);
            imageList.Images.Add(imageArrow);

            listViewFiles.SmallImageList = imageList;
        }

        /// <summary>
        /// Builds one row per available package: column 0 holds the image, column 1 a shortened
        /// path and column 2 the status "---". The row Tag keeps the package so ItemChecked and
        /// SetStatus can map a row back to it. Rows are added unchecked, and bDownloadSelected is
        /// not read here.
        /// </summary>
        private void PopulateFilesList()
        {
            listViewFiles.Items.Clear();
            foreach( PackageFileDownload pfd in _dm._ListAvailablePackages)
            {
                //title col
                ListViewItem itm = new ListViewItem();
                itm.Tag = pfd;
                itm.ImageIndex = 0;
                //name col
                ListViewItem.ListViewSubItem colName = new ListViewItem.ListViewSubItem();
                string sName = string.Empty;
                string[] sNameArray = pfd.strHREF.Split('/');
                if (sNameArray.Count() >= 3)
                {
                    if (pfd.strHREF.Contains("/x86/") || pfd.strHREF.Contains("/x64/"))
                    {
                        sName = sNameArray[sNameArray.Count() - 3] + "/" + sNameArray[sNameArray.Count() - 2] + "/" + sNameArray[sNameArray.Count() - 1];
                    }
                    else if (sNameArray.Count() >= 2)
                    {
                        sName = sNameArray[sNameArray.Count() - 2] + "/" + sNameArray[sNameArray.Count() - 1];
                    }
                    else
                    {
                        sName = Path.GetFileName(pfd.strHREF);
                    }
                }
                else if( sNameArray.Count() >= 2)
                {
                    sName = sNameArray[sNameArray.Count() - 2] + "/" + sNameArray[sNameArray.Count() - 1];
                }
                else
                {
                    // An href without '/' gives a single segment, so the whole string is reduced
                    // to its file name.
                    sName = Path.GetFileName(pfd.strHREF);    
                }
                colName.Text = sName;
                colName.Tag = pfd;
                //status col
                ListViewItem.ListViewSubItem colStatus = new ListViewItem.ListViewSubItem();
                colStatus.Text = "---";
                //add
                itm.SubItems.Add(colName);
                itm.SubItems.Add(colStatus);
                listViewFiles.Items.Add(itm);
            }
            listViewFiles.Refresh();
        }

        private void listViewFiles_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            if (e.ColumnIndex == 0)
            {
                // The CheckBox is created, with its Click handler, and placed on the list view the
                // first time column 0 is drawn, and kept in the header Tag, which
                // listViewFiles_ItemChecked updates; later paints reuse it.
                CheckBox cb = e.Header.Tag as CheckBox;
                bool bNewCheckBox = cb == null;
                if (bNewCheckBox)
                {
                    cb = new CheckBox();
                    cb.Click += new EventHandler(listViewFiles_ColumnHeaderCheckboxClick);
                }
                // The header checkbox state lives in _bColumnHeaderChecked, which the header click
                // and listViewFiles_ItemChecked keep up to date, and is applied on each paint.
                cb.Checked = _bColumnHeaderChecked;
                cb.Text = "";
                cb.Visible = true;

                listViewFiles.SuspendLayout();
                e.DrawBackground();

                if (bNewCheckBox)
                {
                    cb.BackColor = Color.Transparent;
                    cb.UseVisualStyleBackColor = true;
                    // The Size and Location set next override these bounds, so the box ends up 3
                    // pixels smaller than the header cell and placed at (3,0).
                    cb.SetBounds(e.Bounds.X - 3, e.Bounds.Y - 3, cb.GetPreferredSize(new Size(e.Bounds.Width, e.Bounds.Height)).Width - 3, cb.GetPreferredSize(new Size(e.Bounds.Width, e.Bounds.Height)).Height - 3);
                    cb.Size = new Size(e.Bounds.Width - 3, e.Bounds.Height - 3);
                    cb.Location = new Point(3, 0);
                    listViewFiles.Controls.Add(cb);
                    cb.Show();
                    cb.BringToFront();
                }
                // Column 0 has empty header text, so this mostly keeps the header's default text
                // layout in place.
                e.DrawText(TextFormatFlags.VerticalCenter);
                // Storing the checkbox in the header Tag is how later paints and
                // listViewFiles_ItemChecked find it.
                e.Header.Tag = cb;
                listViewFiles.ResumeLayout(true);
            }
            else
            {
                e.DrawDefault = true;
            }
        }

        /// <summary>
        /// Sets the suppression flag, copies the header state to every row and every package, then
        /// stores it for later paints. Packages are updated directly because the per-row
        /// ItemChecked handler returns early while the flag is set.
        /// </summary>
        void listViewFiles_ColumnHeaderCheckboxClick(object sender, EventArgs e)
        {
            _bManageColumnHeaderClick = true;
            CheckBox cb = sender as CheckBox;
            for (int iList = 0; iList < listViewFiles.Items.Count; iList++)
            {
                listViewFiles.Items[iList].Checked = cb.Checked;
            }
            foreach(PackageFileDownload pfd in _dm._ListAvailablePackages)
            {
                pfd.bDownloadSelected = cb.Checked;
            }
            _bColumnHeaderChecked = cb.Checked;
            _bManageColumnHeaderClick = false;
        }

        /// <summary>
        /// OwnerDraw was enabled only for the header checkbox, so rows use default drawing.
        /// </summary>
        private void listViewFiles_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            e.DrawDefault = true;
        }

        /// <summary>
        /// Subitems also use default drawing for the same reason.
        /// </summary>
        private void listViewFiles_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            e.DrawDefault = true;
        }

        //column header checkbox managed
        private void listViewFiles_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (_bManageColumnHeaderClick)
            {
                return;
            }
            PackageFileDownload pfd = _dm._ListAvailablePackages.FirstOrDefault(ii => ii == e.Item.Tag);
            if (pfd != null)
            {
                pfd.bDownloadSelected = e.Item.Checked;
            }

            bool bAll = true;

            for (int iList = 0; iList < listViewFiles.Items.Count; iList++)
            {
                if (!listViewFiles.Items[iList].Checked)
                {
                    bAll = false;
                    break;
                }
            }
            _bColumnHeaderChecked = bAll;
            if (bAll)
            {
                // Setting Checked in code does not raise the checkbox's Click event, so the header
                // handler is not re-entered from here.
                CheckBox cb = (CheckBox)listViewFiles.Columns[0].Tag;
                if (cb != null)
                {
                    cb.Checked = true;
                }
            }
            else
            {
                CheckBox cb = (CheckBox)listViewFiles.Columns[0].Tag;
                if (cb != null)
                {
                    cb.Checked = false;
                }
            }
        }

        /// <summary>
        /// iMax of -2 hides the bar; iMax above zero sets the maximum, and 0 or other negative
        /// values keep the current one. iValue of -1 advances by one, e.g. value 3 becomes 4. A
        /// value outside the range throws inside the try, and the exception is swallowed, leaving
        /// the bar unchanged.
        /// </summary>
        public void SetProgressBar(int iMax, int iValue)
        {
            try
            {
                if (iMax != -2)
                {
                    progressBarBackup.Visible = true;
                    progressBarBackup.Minimum = 0;
                    if (iMax > 0)
                    {
                        progressBarBackup.Maximum = iMax;
                    }
                    int iNewValue = iValue;
                    if (iValue == -1)
                    {
                        iNewValue = progressBarBackup.Value + 1;
                    }
                    progressBarBackup.Value = iNewValue;
                    progressBarBackup.Step = 1;
                }
                else
                {
                    progressBarBackup.Visible = false;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Acts only when SomethingToLaunch reports a selected setup. Install and Exit stay
        /// disabled until a PACKAGE STEP END notification enables them again.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            if (_ca.FIP.SomethingToLaunch() == true)
            {
                btnNext.Enabled = false;
                btnExit.Enabled = false;
                labelProgress.Text = "Launch Setup Packages...";
                Thread.Sleep(200);
                _ca.InstallerCommitActions();
            }
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        /// <summary>
        /// The designer subscribes this after tsvFlashComponents_AfterCheck, and handlers run in
        /// subscription order, so bInstall is already updated when CheckControls reads it.
        /// </summary>
        private void Controls_Changed(object sender, EventArgs e)
        {
            CheckControls();
        }

        //generic actions
        private void HandleNotifyGuiEvent(object sender, NotifyGuiEventArgs a)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new UpdateGuiInfoInvoker(UpdateGuiInfo), a.actionInfo);
            }
            else
            {
                UpdateGuiInfo(a.actionInfo);
            }
        }

        //generic action and Backup Details List action
        private void UpdateGuiInfo(GenericTaskActionElement actionInfo)
        {
            if (actionInfo == null)
            {
                return;
            }

            switch (actionInfo.ActionName)
            {
                case "BACKUP DELETE":
                    labelProgress.Text = actionInfo.ActionInfo;
                    break;
                case "PACKAGE STEP":
                    labelProgress.Text = actionInfo.ActionInfo;
                    break;
                case "PACKAGE STEP END":
                    btnNext.Enabled = true;
                    btnExit.Enabled = true;
                    break;
                case "PROGRESS_LIST":
                    labelProgress.Text = actionInfo.ActionInfo;
                    SetProgressBar(actionInfo.StatusCounterMax, actionInfo.StatusCounter);
                    break;
                // Ends the state btnReload_Click set up: the buttons are enabled again and the
                // list is rebuilt even when empty, and the Download button is shown in both cases.
                case "PACKAGES_LIST":
                    if (_dm._ListAvailablePackages.Count == 0)
                    {
                        labelProgressDownload.Text = "Error loading list of packages. Check your internet connection and retry.";
                        _ca.Log("###ERROR: Error loading list of packages");
                    }
                    else
                    {
                        _ca.Log("List of packages loaded");
                        labelProgressDownload.Text = "Progress:";
                        labelProgressDownload.Visible = false;
                    }
                    btnReload.Enabled = true;
                    btnNext.Enabled = true;
                    btnExit.Enabled = true;
                    PopulateFilesList();
                    btnDownload.Visible = true;
                    break;
                // The subcase is chosen by the type of MyObject first: a FileDownloadManager means
                // a per-file event, an Exception means a run-level error, and anything else falls
                // through to the ActionInfo checks.
                case "DOWNLOAD":
                    if (actionInfo.MyObject != null && actionInfo.MyObject is FileDownloadManager)
                    {
                        FileDownloadManager fdm = (FileDownloadManager)actionInfo.MyObject;
                        switch (actionInfo.ActionInfo)
                        {
                            case "START":
                                SetStatus("Downloading", fdm);
                                _ca.Log(string.Format("Start to download file: {0}", fdm.FileName));
                                break;
                            case "PROGRESS":
                                // Shows the downloaded bytes over the total for that file's row.
                                SetStatus(string.Format("{0}/{1}", BackupDir.GetSpaceString(fdm._lByteDownloaded, false), BackupDir.GetSpaceString(fdm._lTotalByteLenght, false)), fdm);
                                break;
                            case "ATTEMPT":
                                _ca.Log(string.Format("#WARNING: New attempt - download re-started: {0}", fdm.FileName));
                                break;
                            case "SUCCESS":
                                SetStatus("Completed", fdm);
                                // SUCCESS and ERROR both advance the overall bar, so the bar
                                // counts finished files whether they succeeded or failed.
                                SetProgressBar();
                                _ca.Log(string.Format("Download completed: {0}", fdm.FileName));
                                break;
                            case "ERROR":
                                SetStatus("Error", fdm);
                                SetProgressBar();
                                if (fdm._myDownloadException != null)
                                {
                                    _ca.Log(string.Format("###ERROR: Downloading file: {0} - Error Details: {1}", fdm.FileName, fdm._myDownloadException.Message));
                                }
                                else
                                {
                                    _ca.Log(string.Format("###ERROR: Downloading file: {0}", fdm.FileName));
                                }
                                break;
                        }
                    }
                    else if (actionInfo.MyObject != null && actionInfo.MyObject is Exception)
                    {
                        if (actionInfo.ActionInfo == "ERROR")
                        {
                            Exception ex = (Exception)actionInfo.MyObject;
                            SetProgressBar();
                            _ca.Log(string.Format("###ERROR: download process error - Error Details: {0}", ex.ToString()));
                        }
                    }
                    else if (actionInfo.ActionInfo == "PROGRESS_LIST")
                    {
                        labelProgressDownload.Visible = true;
                        pbarDownload.Visible = true;
                        pbarDownload.Minimum = 0;
                        pbarDownload.Maximum = actionInfo.StatusCounterMax;
                        pbarDownload.Value = actionInfo.StatusCounter;
                        if (actionInfo.StatusCounter == 0)
                        {
                            btnDownload.Enabled = false;
                        }
                    }
                    else if (actionInfo.ActionInfo == "ALL_STOP")
                    {
                        _ca.Log("End of downloading procedures");
                        btnDownload.Enabled = true;
                        pbarDownload.Visible = false;
                        labelProgressDownload.Visible = false;
                        _ca.ReadInstallerConfigFile();
                        PopulateComponentsList();
                    }
                    break;
            }
        }

        /// <summary>
        /// Enables Install exactly when SomethingToLaunch returns true.
        /// </summary>
        private void CheckControls()
        {
            if (_ca.FIP.SomethingToLaunch() == true)
            {
                btnNext.Enabled = true;
            }
            else
            {
                btnNext.Enabled = false;
            }
        }

        /// <summary>
        /// Every node built by PopulateComponentsList carries its InstallerSetup in Tag; this
        /// mirrors the node's check state into bInstall.
        /// </summary>
        private void tsvFlashComponents_AfterCheck(object sender, TreeViewEventArgs e)
        {
            InstallerSetup ins = (InstallerSetup)e.Node.Tag;
            if (ins != null)
            {
                if (e.Node.Checked == true)
                {
                    ins.bInstall = true;
                }
                else
                {
                    ins.bInstall = false;
                }
            }
        }

        /// <summary>
        /// Disables the buttons until the PACKAGES_LIST notification enables them again. An empty
        /// URL box skips SetReferences and CheckProxy, so the previous source is loaded again.
        /// </summary>
        private void btnReload_Click(object sender, EventArgs e)
        {
            btnReload.Enabled = false;
            btnNext.Enabled = false;
            btnExit.Enabled = false;
            listViewFiles.Items.Clear();
            if (tbPackagesSourceUrl.Text != string.Empty)
            {
                _dm.SetReferences(tbPackagesSourceUrl.Text);
                _dm.CheckProxy();
            }
            _ca.Log("Loading packages file info...");
            labelProgressDownload.Text = "Loading packages file info... please wait...";
            labelProgressDownload.Visible = true;
            _dm.Start_ThreadLoadPackagesList();
        }

        /// <summary>
        /// Clears the old statuses first, so results from an earlier run do not stay in the list.
        /// </summary>
        private void btnDownload_Click(object sender, EventArgs e)
        {
            _ca.Log("---------------------------------------------------------------------------------------");
            _ca.Log("Start download procedures");
            ResetStatus();
            _dm.Download();
        }

        /// <summary>
        /// Subitem 2 is the Status column, since subitem 0 is the item itself and 1 is the name.
        /// </summary>
        private void ResetStatus()
        {
            foreach (ListViewItem lvi in listViewFiles.Items)
            {
                lvi.SubItems[2].Text = "---";
            }
        }

        /// <summary>
        /// Finds the row whose package holds this exact FileDownloadManager instance and stops at
        /// the first match; with no match, or a null fdm, nothing changes.
        /// </summary>
        private void SetStatus(string Status, FileDownloadManager fdm)
        {
            foreach (ListViewItem lvi in listViewFiles.Items)
            {
                PackageFileDownload pfd = (PackageFileDownload)lvi.Tag;
                if (pfd != null)
                {
                    if (pfd.fileDownloadMan != null)
                    {
                        if (fdm != null)
                        {
                            if (pfd.fileDownloadMan == fdm)
                            {
                                lvi.SubItems[2].Text = Status;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Advances the download bar by one but never past Maximum; e.g. with Maximum 5 and value 5
        /// it stays at 5. The two-argument SetProgressBar drives the other bar.
        /// </summary>
        private void SetProgressBar()
        {
            int iValue = pbarDownload.Value + 1;
            if (iValue <= pbarDownload.Maximum)
            {
                pbarDownload.Value = iValue;
            }
        }

        /// <summary>
        /// Opens a new non-modal About form on every double-click.
        /// </summary>
        private void pictureBox1_DoubleClick(object sender, EventArgs e)
        {
            Form_About fa = new Form_About();
            fa.Show();
        }

    }
}
