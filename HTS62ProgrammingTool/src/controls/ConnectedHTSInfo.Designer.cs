namespace HTS62_Programming_Tool.controls
{
	partial class ConnectedHTSInfo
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

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblVersion = new System.Windows.Forms.Label();
			this.lblBuild = new System.Windows.Forms.Label();
			this.lblSerialNumber = new System.Windows.Forms.Label();
			this.lblBuildValue = new System.Windows.Forms.TextBox();
			this.lblSerialNumberValue = new System.Windows.Forms.TextBox();
			this.lblVersionValue = new System.Windows.Forms.TextBox();
			this.lblHeader = new System.Windows.Forms.Label();
			this.lblUpdateMessage = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// lblVersion
			// 
			this.lblVersion.AutoSize = true;
			this.lblVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblVersion.Location = new System.Drawing.Point(3, 18);
			this.lblVersion.Margin = new System.Windows.Forms.Padding(0, 1, 3, 2);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
			this.lblVersion.Size = new System.Drawing.Size(44, 13);
			this.lblVersion.TabIndex = 0;
			this.lblVersion.Text = "Version";
			// 
			// lblBuild
			// 
			this.lblBuild.AutoSize = true;
			this.lblBuild.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblBuild.Location = new System.Drawing.Point(3, 34);
			this.lblBuild.Margin = new System.Windows.Forms.Padding(0, 1, 3, 2);
			this.lblBuild.Name = "lblBuild";
			this.lblBuild.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
			this.lblBuild.Size = new System.Drawing.Size(30, 13);
			this.lblBuild.TabIndex = 1;
			this.lblBuild.Text = "Build";
			// 
			// lblSerialNumber
			// 
			this.lblSerialNumber.AutoSize = true;
			this.lblSerialNumber.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblSerialNumber.Location = new System.Drawing.Point(3, 50);
			this.lblSerialNumber.Margin = new System.Windows.Forms.Padding(0, 1, 3, 2);
			this.lblSerialNumber.Name = "lblSerialNumber";
			this.lblSerialNumber.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
			this.lblSerialNumber.Size = new System.Drawing.Size(74, 13);
			this.lblSerialNumber.TabIndex = 2;
			this.lblSerialNumber.Text = "Serial number";
			// 
			// lblBuildValue
			// 
			this.lblBuildValue.BackColor = System.Drawing.Color.White;
			this.lblBuildValue.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.lblBuildValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblBuildValue.Location = new System.Drawing.Point(146, 35);
			this.lblBuildValue.Margin = new System.Windows.Forms.Padding(0, 1, 0, 0);
			this.lblBuildValue.Name = "lblBuildValue";
			this.lblBuildValue.ReadOnly = true;
			this.lblBuildValue.Size = new System.Drawing.Size(259, 11);
			this.lblBuildValue.TabIndex = 7;
			this.lblBuildValue.TabStop = false;
			// 
			// lblSerialNumberValue
			// 
			this.lblSerialNumberValue.BackColor = System.Drawing.Color.White;
			this.lblSerialNumberValue.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.lblSerialNumberValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblSerialNumberValue.Location = new System.Drawing.Point(146, 51);
			this.lblSerialNumberValue.Margin = new System.Windows.Forms.Padding(0, 1, 0, 0);
			this.lblSerialNumberValue.Name = "lblSerialNumberValue";
			this.lblSerialNumberValue.ReadOnly = true;
			this.lblSerialNumberValue.Size = new System.Drawing.Size(259, 11);
			this.lblSerialNumberValue.TabIndex = 6;
			this.lblSerialNumberValue.TabStop = false;
			// 
			// lblVersionValue
			// 
			this.lblVersionValue.BackColor = System.Drawing.Color.White;
			this.lblVersionValue.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.lblVersionValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblVersionValue.Location = new System.Drawing.Point(146, 19);
			this.lblVersionValue.Margin = new System.Windows.Forms.Padding(0, 1, 0, 0);
			this.lblVersionValue.Name = "lblVersionValue";
			this.lblVersionValue.ReadOnly = true;
			this.lblVersionValue.Size = new System.Drawing.Size(259, 11);
			this.lblVersionValue.TabIndex = 8;
			this.lblVersionValue.TabStop = false;
			// 
			// lblHeader
			// 
			this.lblHeader.AutoSize = true;
			this.lblHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblHeader.Location = new System.Drawing.Point(2, 0);
			this.lblHeader.Margin = new System.Windows.Forms.Padding(0, 2, 3, 2);
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.Size = new System.Drawing.Size(54, 15);
			this.lblHeader.TabIndex = 3;
			this.lblHeader.Text = "Header";
			// 
			// lblUpdateMessage
			// 
			this.lblUpdateMessage.AutoSize = true;
			this.lblUpdateMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblUpdateMessage.Location = new System.Drawing.Point(3, 50);
			this.lblUpdateMessage.Name = "lblUpdateMessage";
			this.lblUpdateMessage.Size = new System.Drawing.Size(55, 12);
			this.lblUpdateMessage.TabIndex = 9;
			this.lblUpdateMessage.TabStop = true;
			this.lblUpdateMessage.Text = "Update HTS";
			this.lblUpdateMessage.Visible = false;
			this.lblUpdateMessage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblUpdateMessage_LinkClicked);
			// 
			// ConnectedHTSInfo
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblUpdateMessage);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.lblBuild);
			this.Controls.Add(this.lblSerialNumber);
			this.Controls.Add(this.lblVersionValue);
			this.Controls.Add(this.lblBuildValue);
			this.Controls.Add(this.lblSerialNumberValue);
			this.Controls.Add(this.lblHeader);
			this.Name = "ConnectedHTSInfo";
			this.Size = new System.Drawing.Size(411, 66);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Label lblBuild;
		private System.Windows.Forms.Label lblSerialNumber;
		private System.Windows.Forms.Label lblHeader;
		private System.Windows.Forms.TextBox lblSerialNumberValue;
		private System.Windows.Forms.TextBox lblBuildValue;
		private System.Windows.Forms.TextBox lblVersionValue;
		private System.Windows.Forms.LinkLabel lblUpdateMessage;
	}
}
