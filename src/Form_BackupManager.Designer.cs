namespace Installer
{
    partial class Form_BackupManager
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

        private void InitializeComponent()
        {
            this.labelBackups = new System.Windows.Forms.Label();
            this.listViewBackups = new System.Windows.Forms.ListView();
            this.columnBackup = new System.Windows.Forms.ColumnHeader();
            this.columnSize = new System.Windows.Forms.ColumnHeader();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelBackups
            // 
            this.labelBackups.AutoSize = true;
            this.labelBackups.Location = new System.Drawing.Point(9, 9);
            this.labelBackups.Name = "labelBackups";
            this.labelBackups.Text = "Tick the old backups to delete:";
            // 
            // listViewBackups
            // 
            this.listViewBackups.CheckBoxes = true;
            this.listViewBackups.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnBackup,
            this.columnSize});
            this.listViewBackups.FullRowSelect = true;
            this.listViewBackups.GridLines = true;
            this.listViewBackups.Location = new System.Drawing.Point(12, 29);
            this.listViewBackups.Name = "listViewBackups";
            this.listViewBackups.Size = new System.Drawing.Size(520, 220);
            this.listViewBackups.TabIndex = 0;
            this.listViewBackups.View = System.Windows.Forms.View.Details;
            this.listViewBackups.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listViewBackups_ItemChecked);
            // 
            // columnBackup
            // 
            this.columnBackup.Text = "Backup";
            this.columnBackup.Width = 360;
            // 
            // columnSize
            // 
            this.columnSize.Text = "Size";
            this.columnSize.Width = 140;
            // 
            // btnDelete
            // 
            this.btnDelete.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDelete.Location = new System.Drawing.Point(376, 258);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(75, 23);
            this.btnDelete.TabIndex = 1;
            this.btnDelete.Text = "Delete";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClose.Location = new System.Drawing.Point(457, 258);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "Close";
            // 
            // Form_BackupManager
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(544, 293);
            this.Controls.Add(this.labelBackups);
            this.Controls.Add(this.listViewBackups);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_BackupManager";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Backup Manager";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label labelBackups;
        private System.Windows.Forms.ListView listViewBackups;
        private System.Windows.Forms.ColumnHeader columnBackup;
        private System.Windows.Forms.ColumnHeader columnSize;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnClose;
    }
}
