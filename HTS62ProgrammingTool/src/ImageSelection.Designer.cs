using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace HTS62_Programming_Tool
{
	public partial class ImageSelection : System.Windows.Forms.UserControl
	{
		
		//UserControl overrides dispose to clean up the component list.
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;
		
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		private System.Windows.Forms.Label labelCommEstablished;
		private System.Windows.Forms.Label labelFirmware;
		private System.Windows.Forms.TextBox tbxFilename;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.CheckBox cbxKeepUserSettings;
		private System.Windows.Forms.CheckBox cbxKeepFactorySettings;
        private System.Windows.Forms.CheckBox cbxKeepUserAudioMessage;
	
		[System.Diagnostics.DebuggerStepThrough()]private void InitializeComponent()
		{
			this.labelCommEstablished = new System.Windows.Forms.Label();
			this.labelFirmware = new System.Windows.Forms.Label();
			this.tbxFilename = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.panel1 = new System.Windows.Forms.Panel();
			this.cbxKeepUserSettings = new System.Windows.Forms.CheckBox();
			this.cbxKeepFactorySettings = new System.Windows.Forms.CheckBox();
            this.cbxKeepUserAudioMessage = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// labelCommEstablished
			// 
			this.labelCommEstablished.AutoSize = true;
			this.labelCommEstablished.Location = new System.Drawing.Point(33, 15);
			this.labelCommEstablished.Name = "labelCommEstablished";
			this.labelCommEstablished.Size = new System.Drawing.Size(138, 13);
			this.labelCommEstablished.TabIndex = 0;
			this.labelCommEstablished.Text = "Communication established.";
			// 
			// labelFirmware
			// 
			this.labelFirmware.AutoSize = true;
			this.labelFirmware.Location = new System.Drawing.Point(12, 45);
			this.labelFirmware.Name = "labelFirmware";
			this.labelFirmware.Size = new System.Drawing.Size(52, 13);
			this.labelFirmware.TabIndex = 2;
			this.labelFirmware.Text = "Firmware:";
			// 
			// tbxFilename
			// 
			this.tbxFilename.AllowDrop = true;
			this.tbxFilename.Location = new System.Drawing.Point(75, 42);
			this.tbxFilename.Name = "tbxFilename";
			this.tbxFilename.Size = new System.Drawing.Size(315, 20);
			this.tbxFilename.TabIndex = 3;
			this.tbxFilename.DragDrop += new System.Windows.Forms.DragEventHandler(this.tbxFilename_DragDrop);
			this.tbxFilename.DragEnter += new System.Windows.Forms.DragEventHandler(this.tbxFilename_DragEnter);
			// 
			// btnBrowse
			// 
			this.btnBrowse.Location = new System.Drawing.Point(396, 40);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(32, 23);
			this.btnBrowse.TabIndex = 4;
			this.btnBrowse.Text = "...";
			this.btnBrowse.UseVisualStyleBackColor = true;
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// openFileDialog
			// 
			this.openFileDialog.Filter = "Motorola S19|*.S19";
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.LawnGreen;
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Location = new System.Drawing.Point(15, 13);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(16, 16);
			this.panel1.TabIndex = 5;
			// 
			// cbxKeepUserSettings
			// 
			this.cbxKeepUserSettings.AutoSize = true;
			this.cbxKeepUserSettings.Enabled = false;
			this.cbxKeepUserSettings.Location = new System.Drawing.Point(15, 91);
			this.cbxKeepUserSettings.Name = "cbxKeepUserSettings";
			this.cbxKeepUserSettings.Size = new System.Drawing.Size(200, 17);
			this.cbxKeepUserSettings.TabIndex = 7;
			this.cbxKeepUserSettings.Text = "Keep user settings (handle with care)";
			this.cbxKeepUserSettings.UseVisualStyleBackColor = true;
			// 
			// cbxKeepFactorySettings
			// 
			this.cbxKeepFactorySettings.AutoSize = true;
			this.cbxKeepFactorySettings.Enabled = false;
			this.cbxKeepFactorySettings.Location = new System.Drawing.Point(15, 114);
			this.cbxKeepFactorySettings.Name = "cbxKeepFactorySettings";
			this.cbxKeepFactorySettings.Size = new System.Drawing.Size(212, 17);
			this.cbxKeepFactorySettings.TabIndex = 8;
			this.cbxKeepFactorySettings.Text = "Keep factory settings (handle with care)";
			this.cbxKeepFactorySettings.UseVisualStyleBackColor = true;
            // 
            // cbxKeepUserAudioMessage
            // 
            this.cbxKeepUserAudioMessage.AutoSize = true;
            this.cbxKeepUserAudioMessage.Location = new System.Drawing.Point(15, 68);
            this.cbxKeepUserAudioMessage.Name = "cbxKeepUserAudioMessage";
            this.cbxKeepUserAudioMessage.Size = new System.Drawing.Size(222, 17);
            this.cbxKeepUserAudioMessage.TabIndex = 9;
            this.cbxKeepUserAudioMessage.Text = "Keep user audio announcement message";
            this.cbxKeepUserAudioMessage.UseVisualStyleBackColor = true;
			// 
			// ImageSelection
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbxKeepUserAudioMessage);
			this.Controls.Add(this.cbxKeepFactorySettings);
			this.Controls.Add(this.cbxKeepUserSettings);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.tbxFilename);
			this.Controls.Add(this.labelFirmware);
			this.Controls.Add(this.labelCommEstablished);
			this.Name = "ImageSelection";
            this.Size = new System.Drawing.Size(430, 144);
            this.Load += new System.EventHandler(this.ImageSelection_Load);
            this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
