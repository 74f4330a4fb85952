namespace Installer
{
    partial class Form_Main
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_Main));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.labelSelectComponents = new System.Windows.Forms.Label();
            this.labelProgress = new System.Windows.Forms.Label();
            this.progressBarBackup = new System.Windows.Forms.ProgressBar();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabLauncher = new System.Windows.Forms.TabPage();
            this.tsvFlashComponents = new System.TriStateTreeViewNew();
            this.tabPackagesDownloaded = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.labelProgressDownload = new System.Windows.Forms.Label();
            this.pbarDownload = new System.Windows.Forms.ProgressBar();
            this.btnDownload = new System.Windows.Forms.Button();
            this.btnReload = new System.Windows.Forms.Button();
            this.tbPackagesSourceUrl = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.listViewFiles = new System.Windows.Forms.ListView();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabLauncher.SuspendLayout();
            this.tabPackagesDownloaded.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Installer.Properties.Resources.HeaderGen;
            this.pictureBox1.Location = new System.Drawing.Point(0, -1);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(560, 73);
            this.pictureBox1.TabIndex = 13;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.DoubleClick += new System.EventHandler(this.pictureBox1_DoubleClick);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Location = new System.Drawing.Point(6, 548);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(538, 10);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            // 
            // btnNext
            // 
            this.btnNext.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnNext.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnNext.Location = new System.Drawing.Point(468, 564);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(75, 23);
            this.btnNext.TabIndex = 2;
            this.btnNext.Text = "Install";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnExit
            // 
            this.btnExit.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnExit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExit.Location = new System.Drawing.Point(387, 564);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(75, 23);
            this.btnExit.TabIndex = 3;
            this.btnExit.Text = "Exit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // labelSelectComponents
            // 
            this.labelSelectComponents.AutoSize = true;
            this.labelSelectComponents.Location = new System.Drawing.Point(10, 13);
            this.labelSelectComponents.Name = "labelSelectComponents";
            this.labelSelectComponents.Size = new System.Drawing.Size(143, 13);
            this.labelSelectComponents.TabIndex = 5;
            this.labelSelectComponents.Text = "Select Components to install:";
            // 
            // labelProgress
            // 
            this.labelProgress.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.labelProgress.AutoSize = true;
            this.labelProgress.Location = new System.Drawing.Point(10, 568);
            this.labelProgress.Name = "labelProgress";
            this.labelProgress.Size = new System.Drawing.Size(51, 13);
            this.labelProgress.TabIndex = 9;
            this.labelProgress.Text = "Progress:";
            // 
            // progressBarBackup
            // 
            this.progressBarBackup.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.progressBarBackup.Location = new System.Drawing.Point(64, 564);
            this.progressBarBackup.Name = "progressBarBackup";
            this.progressBarBackup.Size = new System.Drawing.Size(317, 23);
            this.progressBarBackup.TabIndex = 12;
            this.progressBarBackup.Visible = false;
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabLauncher);
            this.tabControl1.Controls.Add(this.tabPackagesDownloaded);
            this.tabControl1.Location = new System.Drawing.Point(0, 79);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(560, 628);
            this.tabControl1.TabIndex = 14;
            // 
            // tabLauncher
            // 
            this.tabLauncher.Controls.Add(this.tsvFlashComponents);
            this.tabLauncher.Controls.Add(this.progressBarBackup);
            this.tabLauncher.Controls.Add(this.groupBox1);
            this.tabLauncher.Controls.Add(this.btnNext);
            this.tabLauncher.Controls.Add(this.labelProgress);
            this.tabLauncher.Controls.Add(this.btnExit);
            this.tabLauncher.Controls.Add(this.labelSelectComponents);
            this.tabLauncher.Location = new System.Drawing.Point(4, 22);
            this.tabLauncher.Name = "tabLauncher";
            this.tabLauncher.Padding = new System.Windows.Forms.Padding(3);
            this.tabLauncher.Size = new System.Drawing.Size(552, 602);
            this.tabLauncher.TabIndex = 1;
            this.tabLauncher.Text = "Packages Launcher";
            this.tabLauncher.UseVisualStyleBackColor = true;
            // 
            // tsvFlashComponents
            // 
            this.tsvFlashComponents.Location = new System.Drawing.Point(7, 33);
            this.tsvFlashComponents.Name = "tsvFlashComponents";
            this.tsvFlashComponents.Size = new System.Drawing.Size(536, 509);
            this.tsvFlashComponents.TabIndex = 13;
            this.tsvFlashComponents.TriStateStyleProperty = System.TriStateTreeViewNew.TriStateStyles.Standard;
            this.tsvFlashComponents.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.tsvFlashComponents_AfterCheck);
            this.tsvFlashComponents.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.Controls_Changed);
            // 
            // tabPackagesDownloaded
            // 
            this.tabPackagesDownloaded.Controls.Add(this.groupBox2);
            this.tabPackagesDownloaded.Controls.Add(this.labelProgressDownload);
            this.tabPackagesDownloaded.Controls.Add(this.pbarDownload);
            this.tabPackagesDownloaded.Controls.Add(this.btnDownload);
            this.tabPackagesDownloaded.Controls.Add(this.btnReload);
            this.tabPackagesDownloaded.Controls.Add(this.tbPackagesSourceUrl);
            this.tabPackagesDownloaded.Controls.Add(this.label1);
            this.tabPackagesDownloaded.Controls.Add(this.listViewFiles);
            this.tabPackagesDownloaded.Location = new System.Drawing.Point(4, 22);
            this.tabPackagesDownloaded.Name = "tabPackagesDownloaded";
            this.tabPackagesDownloaded.Padding = new System.Windows.Forms.Padding(3);
            this.tabPackagesDownloaded.Size = new System.Drawing.Size(552, 602);
            this.tabPackagesDownloaded.TabIndex = 0;
            this.tabPackagesDownloaded.Text = "Packages Downloader";
            this.tabPackagesDownloaded.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Location = new System.Drawing.Point(6, 548);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(540, 10);
            this.groupBox2.TabIndex = 16;
            this.groupBox2.TabStop = false;
            // 
            // labelProgressDownload
            // 
            this.labelProgressDownload.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.labelProgressDownload.AutoSize = true;
            this.labelProgressDownload.Location = new System.Drawing.Point(10, 568);
            this.labelProgressDownload.Name = "labelProgressDownload";
            this.labelProgressDownload.Size = new System.Drawing.Size(51, 13);
            this.labelProgressDownload.TabIndex = 15;
            this.labelProgressDownload.Text = "Progress:";
            // 
            // pbarDownload
            // 
            this.pbarDownload.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.pbarDownload.Location = new System.Drawing.Point(64, 564);
            this.pbarDownload.Name = "pbarDownload";
            this.pbarDownload.Size = new System.Drawing.Size(399, 23);
            this.pbarDownload.TabIndex = 15;
            this.pbarDownload.Visible = false;
            // 
            // btnDownload
            // 
            this.btnDownload.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnDownload.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDownload.Location = new System.Drawing.Point(469, 564);
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.Size = new System.Drawing.Size(75, 23);
            this.btnDownload.TabIndex = 4;
            this.btnDownload.Text = "Download";
            this.btnDownload.UseVisualStyleBackColor = true;
            this.btnDownload.Click += new System.EventHandler(this.btnDownload_Click);
            // 
            // btnReload
            // 
            this.btnReload.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnReload.Location = new System.Drawing.Point(501, 7);
            this.btnReload.Name = "btnReload";
            this.btnReload.Size = new System.Drawing.Size(45, 23);
            this.btnReload.TabIndex = 3;
            this.btnReload.Text = "Load";
            this.btnReload.UseVisualStyleBackColor = true;
            this.btnReload.Click += new System.EventHandler(this.btnReload_Click);
            // 
            // tbPackagesSourceUrl
            // 
            this.tbPackagesSourceUrl.Location = new System.Drawing.Point(98, 9);
            this.tbPackagesSourceUrl.Name = "tbPackagesSourceUrl";
            this.tbPackagesSourceUrl.Size = new System.Drawing.Size(397, 20);
            this.tbPackagesSourceUrl.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(95, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Download Center: ";
            // 
            // listViewFiles
            // 
            this.listViewFiles.Location = new System.Drawing.Point(7, 35);
            this.listViewFiles.Name = "listViewFiles";
            this.listViewFiles.Size = new System.Drawing.Size(539, 509);
            this.listViewFiles.TabIndex = 0;
            this.listViewFiles.UseCompatibleStateImageBehavior = false;
            this.listViewFiles.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listViewFiles_ItemChecked);
            // 
            // Form_Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(560, 709);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_Main";
            this.Text = "Platform Installer";
            this.Load += new System.EventHandler(this.Form_Main_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabLauncher.ResumeLayout(false);
            this.tabLauncher.PerformLayout();
            this.tabPackagesDownloaded.ResumeLayout(false);
            this.tabPackagesDownloaded.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Label labelSelectComponents;
        private System.Windows.Forms.Label labelProgress;
        private System.Windows.Forms.ProgressBar progressBarBackup;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPackagesDownloaded;
        private System.Windows.Forms.ListView listViewFiles;
        private System.Windows.Forms.TabPage tabLauncher;
        private System.Windows.Forms.TextBox tbPackagesSourceUrl;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnReload;
        private System.Windows.Forms.Button btnDownload;
        private System.Windows.Forms.ProgressBar pbarDownload;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label labelProgressDownload;
        private System.TriStateTreeViewNew tsvFlashComponents;
    }
}
