namespace NordeNia
{
	partial class SCAIPConfig
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.cbxSCAIPSupport = new System.Windows.Forms.CheckBox();
			this.gbxSCAIPSIPSettings = new System.Windows.Forms.GroupBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.tbxSIPAuthenticationPassword = new System.Windows.Forms.TextBox();
			this.tbxSIPUserName = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.tbxSIPProxyAddress = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.tbxSIPDomain = new System.Windows.Forms.TextBox();
			this.gbxSCAIPSIPSettings.SuspendLayout();
			this.SuspendLayout();
			// 
			// cbxSCAIPSupport
			// 
			this.cbxSCAIPSupport.AutoSize = true;
			this.cbxSCAIPSupport.Location = new System.Drawing.Point(3, 3);
			this.cbxSCAIPSupport.Name = "cbxSCAIPSupport";
			this.cbxSCAIPSupport.Size = new System.Drawing.Size(136, 17);
			this.cbxSCAIPSupport.TabIndex = 0;
			this.cbxSCAIPSupport.Text = "SCAIP protocol support";
			this.cbxSCAIPSupport.UseVisualStyleBackColor = true;
			this.cbxSCAIPSupport.CheckedChanged += new System.EventHandler(this.cbxSCAIPSupport_CheckedChanged);
			// 
			// gbxSCAIPSIPSettings
			// 
			this.gbxSCAIPSIPSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gbxSCAIPSIPSettings.Controls.Add(this.label2);
			this.gbxSCAIPSIPSettings.Controls.Add(this.tbxSIPDomain);
			this.gbxSCAIPSIPSettings.Controls.Add(this.label1);
			this.gbxSCAIPSIPSettings.Controls.Add(this.tbxSIPProxyAddress);
			this.gbxSCAIPSIPSettings.Controls.Add(this.label6);
			this.gbxSCAIPSIPSettings.Controls.Add(this.label5);
			this.gbxSCAIPSIPSettings.Controls.Add(this.tbxSIPAuthenticationPassword);
			this.gbxSCAIPSIPSettings.Controls.Add(this.tbxSIPUserName);
			this.gbxSCAIPSIPSettings.Enabled = false;
			this.gbxSCAIPSIPSettings.Location = new System.Drawing.Point(3, 26);
			this.gbxSCAIPSIPSettings.Name = "gbxSCAIPSIPSettings";
			this.gbxSCAIPSIPSettings.Size = new System.Drawing.Size(702, 159);
			this.gbxSCAIPSIPSettings.TabIndex = 3;
			this.gbxSCAIPSIPSettings.TabStop = false;
			this.gbxSCAIPSIPSettings.Text = "SCAIP Server SIP Settings (change need CTI-Server restart)";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(10, 58);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(144, 13);
			this.label6.TabIndex = 23;
			this.label6.Text = "SIP Authentication Password";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(10, 25);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(80, 13);
			this.label5.TabIndex = 22;
			this.label5.Text = "SIP User Name";
			// 
			// tbxSIPAuthenticationPassword
			// 
			this.tbxSIPAuthenticationPassword.Location = new System.Drawing.Point(173, 55);
			this.tbxSIPAuthenticationPassword.Name = "tbxSIPAuthenticationPassword";
			this.tbxSIPAuthenticationPassword.PasswordChar = '*';
			this.tbxSIPAuthenticationPassword.Size = new System.Drawing.Size(249, 20);
			this.tbxSIPAuthenticationPassword.TabIndex = 2;
			// 
			// tbxSIPUserName
			// 
			this.tbxSIPUserName.Location = new System.Drawing.Point(173, 22);
			this.tbxSIPUserName.Name = "tbxSIPUserName";
			this.tbxSIPUserName.Size = new System.Drawing.Size(249, 20);
			this.tbxSIPUserName.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(10, 91);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(94, 13);
			this.label1.TabIndex = 25;
			this.label1.Text = "SIP Proxy Address";
			// 
			// tbxSIPProxyAddress
			// 
			this.tbxSIPProxyAddress.Location = new System.Drawing.Point(173, 88);
			this.tbxSIPProxyAddress.Name = "tbxSIPProxyAddress";
			this.tbxSIPProxyAddress.Size = new System.Drawing.Size(249, 20);
			this.tbxSIPProxyAddress.TabIndex = 24;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(10, 124);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(63, 13);
			this.label2.TabIndex = 27;
			this.label2.Text = "SIP Domain";
			// 
			// tbxSIPDomain
			// 
			this.tbxSIPDomain.Location = new System.Drawing.Point(173, 121);
			this.tbxSIPDomain.Name = "tbxSIPDomain";
			this.tbxSIPDomain.Size = new System.Drawing.Size(249, 20);
			this.tbxSIPDomain.TabIndex = 26;
			// 
			// SCAIPConfig
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.gbxSCAIPSIPSettings);
			this.Controls.Add(this.cbxSCAIPSupport);
			this.Name = "SCAIPConfig";
			this.Size = new System.Drawing.Size(708, 297);
			this.gbxSCAIPSIPSettings.ResumeLayout(false);
			this.gbxSCAIPSIPSettings.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.CheckBox cbxSCAIPSupport;
		private System.Windows.Forms.GroupBox gbxSCAIPSIPSettings;
		private System.Windows.Forms.TextBox tbxSIPAuthenticationPassword;
		private System.Windows.Forms.TextBox tbxSIPUserName;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tbxSIPProxyAddress;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox tbxSIPDomain;
	}
}
