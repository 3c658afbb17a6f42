namespace HTS62_Programming_Tool
{
    partial class MainForm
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
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.menuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.menuOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSave = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrint = new System.Windows.Forms.ToolStripMenuItem();
            this.menuManualReflash = new System.Windows.Forms.ToolStripMenuItem();
            this.menuExit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuLanguage = new System.Windows.Forms.ToolStripMenuItem();
            this.panelTop = new System.Windows.Forms.FlowLayoutPanel();
            this.lblCarephone = new System.Windows.Forms.Label();
            this.cbxCarephone = new System.Windows.Forms.ComboBox();
            this.lblCOMPort = new System.Windows.Forms.Label();
            this.cbxCOMPort = new System.Windows.Forms.ComboBox();
            this.btnReadUnit = new System.Windows.Forms.Button();
            this.btnSetDateTime = new System.Windows.Forms.Button();
            this.connectedHTSInfo = new HTS62_Programming_Tool.controls.ConnectedHTSInfo();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.menuStrip.SuspendLayout();
            this.panelTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuFile,
            this.menuLanguage});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(720, 24);
            this.menuStrip.TabIndex = 0;
            // 
            // menuFile
            // 
            this.menuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuOpen,
            this.menuSave,
            this.menuPrint,
            this.menuManualReflash,
            this.menuExit});
            this.menuFile.Name = "menuFile";
            this.menuFile.Text = "File";
            // 
            // menuOpen
            // 
            this.menuOpen.Name = "menuOpen";
            this.menuOpen.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.menuOpen.Text = "Open...";
            this.menuOpen.Click += new System.EventHandler(this.menuOpen_Click);
            // 
            // menuSave
            // 
            this.menuSave.Name = "menuSave";
            this.menuSave.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.menuSave.Text = "Save...";
            this.menuSave.Click += new System.EventHandler(this.menuSave_Click);
            // 
            // menuPrint
            // 
            this.menuPrint.Name = "menuPrint";
            this.menuPrint.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P)));
            this.menuPrint.Text = "Print...";
            this.menuPrint.Click += new System.EventHandler(this.menuPrint_Click);
            // 
            // menuManualReflash
            // 
            this.menuManualReflash.Name = "menuManualReflash";
            this.menuManualReflash.Text = "Manual reflash...";
            this.menuManualReflash.Click += new System.EventHandler(this.menuManualReflash_Click);
            // 
            // menuExit
            // 
            this.menuExit.Name = "menuExit";
            this.menuExit.Text = "Exit";
            this.menuExit.Click += new System.EventHandler(this.menuExit_Click);
            // 
            // menuLanguage
            // 
            this.menuLanguage.Name = "menuLanguage";
            this.menuLanguage.Text = "Language";
            // 
            // panelTop
            // 
            this.panelTop.AutoSize = true;
            this.panelTop.Controls.Add(this.lblCarephone);
            this.panelTop.Controls.Add(this.cbxCarephone);
            this.panelTop.Controls.Add(this.lblCOMPort);
            this.panelTop.Controls.Add(this.cbxCOMPort);
            this.panelTop.Controls.Add(this.btnReadUnit);
            this.panelTop.Controls.Add(this.btnSetDateTime);
            this.panelTop.Controls.Add(this.connectedHTSInfo);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Name = "panelTop";
            this.panelTop.TabIndex = 1;
            // 
            // lblCarephone
            // 
            this.lblCarephone.AutoSize = true;
            this.lblCarephone.Margin = new System.Windows.Forms.Padding(3, 8, 3, 0);
            this.lblCarephone.Name = "lblCarephone";
            this.lblCarephone.Text = "Carephone model";
            // 
            // cbxCarephone
            // 
            this.cbxCarephone.DisplayMember = "Name";
            this.cbxCarephone.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxCarephone.Name = "cbxCarephone";
            this.cbxCarephone.Size = new System.Drawing.Size(260, 21);
            this.cbxCarephone.TabIndex = 0;
            this.cbxCarephone.SelectedIndexChanged += new System.EventHandler(this.cbxCarephone_SelectedIndexChanged);
            // 
            // lblCOMPort
            // 
            this.lblCOMPort.AutoSize = true;
            this.lblCOMPort.Margin = new System.Windows.Forms.Padding(3, 8, 3, 0);
            this.lblCOMPort.Name = "lblCOMPort";
            this.lblCOMPort.Text = "COM port";
            // 
            // cbxCOMPort
            // 
            this.cbxCOMPort.Name = "cbxCOMPort";
            this.cbxCOMPort.Size = new System.Drawing.Size(90, 21);
            this.cbxCOMPort.TabIndex = 1;
            this.cbxCOMPort.TextChanged += new System.EventHandler(this.cbxCOMPort_TextChanged);
            // 
            // btnReadUnit
            // 
            this.btnReadUnit.AutoSize = true;
            this.btnReadUnit.Name = "btnReadUnit";
            this.btnReadUnit.TabIndex = 2;
            this.btnReadUnit.Text = "Read unit";
            this.btnReadUnit.Click += new System.EventHandler(this.btnReadUnit_Click);
            // 
            // btnSetDateTime
            // 
            this.btnSetDateTime.AutoSize = true;
            this.btnSetDateTime.Name = "btnSetDateTime";
            this.btnSetDateTime.TabIndex = 3;
            this.btnSetDateTime.Text = "Set date and time";
            this.btnSetDateTime.Click += new System.EventHandler(this.btnSetDateTime_Click);
            // 
            // connectedHTSInfo
            // 
            this.connectedHTSInfo.Name = "connectedHTSInfo";
            this.connectedHTSInfo.Visible = false;
            this.connectedHTSInfo.UpdateLinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.connectedHTSInfo_UpdateLinkClicked);
            // 
            // tabControl
            // 
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Name = "tabControl";
            this.tabControl.TabIndex = 2;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(720, 540);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.panelTop);
            this.Controls.Add(this.menuStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "HTS62 Programming Tool";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem menuFile;
        private System.Windows.Forms.ToolStripMenuItem menuOpen;
        private System.Windows.Forms.ToolStripMenuItem menuSave;
        private System.Windows.Forms.ToolStripMenuItem menuPrint;
        private System.Windows.Forms.ToolStripMenuItem menuManualReflash;
        private System.Windows.Forms.ToolStripMenuItem menuExit;
        private System.Windows.Forms.ToolStripMenuItem menuLanguage;
        private System.Windows.Forms.FlowLayoutPanel panelTop;
        private System.Windows.Forms.Label lblCarephone;
        private System.Windows.Forms.ComboBox cbxCarephone;
        private System.Windows.Forms.Label lblCOMPort;
        private System.Windows.Forms.ComboBox cbxCOMPort;
        private System.Windows.Forms.Button btnReadUnit;
        private System.Windows.Forms.Button btnSetDateTime;
        private HTS62_Programming_Tool.controls.ConnectedHTSInfo connectedHTSInfo;
        private System.Windows.Forms.TabControl tabControl;
    }
}
