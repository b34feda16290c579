namespace Privifen.Vanguard.VFC3000Updater
{
    using System;

    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ListView displaysListView;
        private System.Windows.Forms.ColumnHeader numberColumnHeader;
        private System.Windows.Forms.ColumnHeader nameColumnHeader;
        private System.Windows.Forms.ColumnHeader firmwareColumnHeader;
        private System.Windows.Forms.ColumnHeader versionColumnHeader;
        private System.Windows.Forms.ColumnHeader updateColumnHeader;
        private System.Windows.Forms.ColumnHeader taskColumnHeader;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem cancelTaskToolStripMenuItem;
        private System.Windows.Forms.Button refreshButton;
        private System.Windows.Forms.Button uploadButton;
        private System.Windows.Forms.CheckBox resetBeforeUploadCheckBox;
        private System.Windows.Forms.LinkLabel filterLinkLabel;
        private System.Windows.Forms.ColumnHeader profileColumnHeader;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.displaysListView = new System.Windows.Forms.ListView();
            this.numberColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.nameColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.profileColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.updateColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.firmwareColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.versionColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.taskColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cancelTaskToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshButton = new System.Windows.Forms.Button();
            this.uploadButton = new System.Windows.Forms.Button();
            this.resetBeforeUploadCheckBox = new System.Windows.Forms.CheckBox();
            this.filterLinkLabel = new System.Windows.Forms.LinkLabel();
            System.Windows.Forms.Label selectLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label importLabel = new System.Windows.Forms.Label();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // selectLabel
            // 
            selectLabel.Location = new System.Drawing.Point(9, 9);
            selectLabel.Name = "selectLabel";
            selectLabel.Size = new System.Drawing.Size(307, 31);
            selectLabel.TabIndex = 8;
            selectLabel.Text = "Retrieve firmware version info for selected controller." + System.Environment.NewLine + "Applicable for all NTCIP controllers.";
            // 
            // importLabel
            // 
            importLabel.Location = new System.Drawing.Point(426, 8);
            importLabel.Name = "importLabel";
            importLabel.Size = new System.Drawing.Size(396, 31);
            importLabel.TabIndex = 8;
            importLabel.Text = "Browse for file and upload to selected controller." + System.Environment.NewLine + "Applicable for Privifen VFC-3000 or DDMS controllers (VF, VL, VM, VS).";
            // 
            // displaysListView
            // 
            this.displaysListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.displaysListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.numberColumnHeader,
            this.nameColumnHeader,
            this.profileColumnHeader,
            this.updateColumnHeader,
            this.firmwareColumnHeader,
            this.versionColumnHeader,
            this.taskColumnHeader});
            this.displaysListView.ContextMenuStrip = this.contextMenuStrip;
            this.displaysListView.FullRowSelect = true;
            this.displaysListView.HideSelection = false;
            this.displaysListView.Location = new System.Drawing.Point(0, 98);
            this.displaysListView.MultiSelect = false;
            this.displaysListView.Name = "displaysListView";
            this.displaysListView.Size = new System.Drawing.Size(999, 529);
            this.displaysListView.TabIndex = 0;
            this.displaysListView.UseCompatibleStateImageBehavior = false;
            this.displaysListView.View = System.Windows.Forms.View.Details;
            this.displaysListView.SelectedIndexChanged += new System.EventHandler(this.displaysListView_SelectedIndexChanged);
            this.displaysListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.displaysListView_ColumnClick);
            // 
            // numberColumnHeader
            // 
            this.numberColumnHeader.Text = "#";
            this.numberColumnHeader.Width = 35;
            // 
            // nameColumnHeader
            // 
            this.nameColumnHeader.Text = "Name";
            this.nameColumnHeader.Width = 160;
            // 
            // profileColumnHeader
            // 
            this.profileColumnHeader.Text = "NTCIP Profile";
            this.profileColumnHeader.Width = 117;
            // 
            // updateColumnHeader
            // 
            this.updateColumnHeader.Text = "Last Retrieved";
            this.updateColumnHeader.Width = 104;
            // 
            // firmwareColumnHeader
            // 
            this.firmwareColumnHeader.Text = "Firmware";
            this.firmwareColumnHeader.Width = 96;
            // 
            // versionColumnHeader
            // 
            this.versionColumnHeader.Text = "Version";
            this.versionColumnHeader.Width = 132;
            // 
            // taskColumnHeader
            // 
            this.taskColumnHeader.Text = "Current Activity";
            this.taskColumnHeader.Width = 152;
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cancelTaskToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(138, 26);
            this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
            // 
            // cancelTaskToolStripMenuItem
            // 
            this.cancelTaskToolStripMenuItem.Name = "cancelTaskToolStripMenuItem";
            this.cancelTaskToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            this.cancelTaskToolStripMenuItem.Text = "Cancel Task";
            this.cancelTaskToolStripMenuItem.Click += new System.EventHandler(this.cancelTaskToolStripMenuItem_Click);
            // 
            // refreshButton
            // 
            this.refreshButton.AutoSize = true;
            this.refreshButton.Location = new System.Drawing.Point(9, 41);
            this.refreshButton.Name = "refreshButton";
            this.refreshButton.Size = new System.Drawing.Size(113, 23);
            this.refreshButton.TabIndex = 10;
            this.refreshButton.Text = "Refresh Version Info";
            this.refreshButton.UseVisualStyleBackColor = true;
            this.refreshButton.Click += new System.EventHandler(this.refresh_Click);
            // 
            // uploadButton
            // 
            this.uploadButton.AutoSize = true;
            this.uploadButton.Location = new System.Drawing.Point(426, 41);
            this.uploadButton.Name = "uploadButton";
            this.uploadButton.Size = new System.Drawing.Size(113, 23);
            this.uploadButton.TabIndex = 10;
            this.uploadButton.Text = "Upload File...";
            this.uploadButton.UseVisualStyleBackColor = true;
            this.uploadButton.Click += new System.EventHandler(this.uploadButton_Click);
            // 
            // resetBeforeUploadCheckBox
            // 
            this.resetBeforeUploadCheckBox.AutoSize = true;
            this.resetBeforeUploadCheckBox.Location = new System.Drawing.Point(563, 45);
            this.resetBeforeUploadCheckBox.Name = "resetBeforeUploadCheckBox";
            this.resetBeforeUploadCheckBox.Size = new System.Drawing.Size(217, 17);
            this.resetBeforeUploadCheckBox.TabIndex = 11;
            this.resetBeforeUploadCheckBox.Text = "Reset before (helpful if \"GenErr\" failures)";
            this.resetBeforeUploadCheckBox.UseVisualStyleBackColor = true;
            // 
            // filterLinkLabel
            // 
            this.filterLinkLabel.AutoSize = true;
            this.filterLinkLabel.Location = new System.Drawing.Point(9, 79);
            this.filterLinkLabel.Name = "filterLinkLabel";
            this.filterLinkLabel.Size = new System.Drawing.Size(66, 13);
            this.filterLinkLabel.TabIndex = 12;
            this.filterLinkLabel.TabStop = true;
            this.filterLinkLabel.Text = "Change filter";
            this.filterLinkLabel.VisitedLinkColor = System.Drawing.Color.Blue;
            this.filterLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.filterLinkLabel_LinkClicked);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(999, 627);
            this.Controls.Add(this.filterLinkLabel);
            this.Controls.Add(this.resetBeforeUploadCheckBox);
            this.Controls.Add(this.uploadButton);
            this.Controls.Add(this.refreshButton);
            this.Controls.Add(importLabel);
            this.Controls.Add(selectLabel);
            this.Controls.Add(this.displaysListView);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(890, 500);
            this.Name = "MainForm";
            this.Text = "VFC-3000 Updater";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
