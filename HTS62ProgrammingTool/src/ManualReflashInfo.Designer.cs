using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace HTS62_Programming_Tool
{
	public partial class ManualReflashInfo : System.Windows.Forms.UserControl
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
        private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.RichTextBox richTextBox;
		
		[System.Diagnostics.DebuggerStepThrough()]private void InitializeComponent()
		{
			this.labelTitle = new System.Windows.Forms.Label();
			this.richTextBox = new System.Windows.Forms.RichTextBox();
			this.SuspendLayout();
			// 
			// labelTitle
			// 
			this.labelTitle.AutoSize = true;
			this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.labelTitle.Location = new System.Drawing.Point(24, 25);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(157, 13);
			this.labelTitle.TabIndex = 0;
			this.labelTitle.Text = "Manual Firmware Reflash !";
			// 
			// richTextBox
			// 
			this.richTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.richTextBox.Location = new System.Drawing.Point(27, 41);
			this.richTextBox.Name = "richTextBox";
			this.richTextBox.Size = new System.Drawing.Size(378, 51);
			this.richTextBox.TabIndex = 4;
			this.richTextBox.Text = "1. Prepare the HTS6x to receive the new firmware (bridge on the board for 1 sec).  \n2. Click on \'Next\' to open communication.";
			// 
			// ManualReflashInfo
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.richTextBox);
			this.Controls.Add(this.labelTitle);
			this.Name = "ManualReflashInfo";
            this.Size = new System.Drawing.Size(430, 110);
            this.Load += new System.EventHandler(this.ManualReflashInfo_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		

		
	}
}
