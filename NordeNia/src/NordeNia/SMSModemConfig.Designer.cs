namespace NordeNia
{
	partial class SMSModemConfig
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
			this.cbxSMSEnabled = new System.Windows.Forms.CheckBox();
			this.gbxSMSModem = new System.Windows.Forms.GroupBox();
			this.rbIPModem = new System.Windows.Forms.RadioButton();
			this.rbRS232 = new System.Windows.Forms.RadioButton();
			this.label1 = new System.Windows.Forms.Label();
			this.tbxModemIPAddress = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.numModemIPPort = new System.Windows.Forms.NumericUpDown();
			this.label3 = new System.Windows.Forms.Label();
			this.tbxRS232Port = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.tbxCountryCode = new System.Windows.Forms.TextBox();
			this.cbxSMSLogging = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.numModemIPPort)).BeginInit();
			this.gbxSMSModem.SuspendLayout();
			this.SuspendLayout();
			// 
			// cbxSMSEnabled
			// 
			this.cbxSMSEnabled.AutoSize = true;
			this.cbxSMSEnabled.Location = new System.Drawing.Point(3, 3);
			this.cbxSMSEnabled.Name = "cbxSMSEnabled";
			this.cbxSMSEnabled.TabIndex = 0;
			this.cbxSMSEnabled.Text = "SMS modem support";
			this.cbxSMSEnabled.CheckedChanged += new System.EventHandler(this.cbxAnyCtrl_CheckedChanged);
			// 
			// gbxSMSModem
			// 
			this.gbxSMSModem.Controls.Add(this.rbIPModem);
			this.gbxSMSModem.Controls.Add(this.label1);
			this.gbxSMSModem.Controls.Add(this.tbxModemIPAddress);
			this.gbxSMSModem.Controls.Add(this.label2);
			this.gbxSMSModem.Controls.Add(this.numModemIPPort);
			this.gbxSMSModem.Controls.Add(this.rbRS232);
			this.gbxSMSModem.Controls.Add(this.label3);
			this.gbxSMSModem.Controls.Add(this.tbxRS232Port);
			this.gbxSMSModem.Controls.Add(this.label4);
			this.gbxSMSModem.Controls.Add(this.tbxCountryCode);
			this.gbxSMSModem.Controls.Add(this.cbxSMSLogging);
			this.gbxSMSModem.Location = new System.Drawing.Point(3, 26);
			this.gbxSMSModem.Name = "gbxSMSModem";
			this.gbxSMSModem.Size = new System.Drawing.Size(672, 240);
			this.gbxSMSModem.TabIndex = 1;
			this.gbxSMSModem.TabStop = false;
			this.gbxSMSModem.Text = "SMS Modem Settings (change need CTI-Server restart)";
			// 
			// rbIPModem
			// 
			this.rbIPModem.AutoSize = true;
			this.rbIPModem.Location = new System.Drawing.Point(10, 22);
			this.rbIPModem.Name = "rbIPModem";
			this.rbIPModem.TabIndex = 0;
			this.rbIPModem.Text = "IP modem";
			this.rbIPModem.CheckedChanged += new System.EventHandler(this.cbxAnyCtrl_CheckedChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(30, 52);
			this.label1.Name = "label1";
			this.label1.Text = "Modem IP Address";
			// 
			// tbxModemIPAddress
			// 
			this.tbxModemIPAddress.Location = new System.Drawing.Point(173, 49);
			this.tbxModemIPAddress.Name = "tbxModemIPAddress";
			this.tbxModemIPAddress.Size = new System.Drawing.Size(249, 20);
			this.tbxModemIPAddress.TabIndex = 1;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(30, 80);
			this.label2.Name = "label2";
			this.label2.Text = "Modem IP Port";
			// 
			// numModemIPPort
			// 
			this.numModemIPPort.Location = new System.Drawing.Point(173, 77);
			this.numModemIPPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
			this.numModemIPPort.Name = "numModemIPPort";
			this.numModemIPPort.Size = new System.Drawing.Size(100, 20);
			this.numModemIPPort.TabIndex = 2;
			// 
			// rbRS232
			// 
			this.rbRS232.AutoSize = true;
			this.rbRS232.Location = new System.Drawing.Point(10, 108);
			this.rbRS232.Name = "rbRS232";
			this.rbRS232.TabIndex = 3;
			this.rbRS232.Text = "RS232 modem";
			this.rbRS232.CheckedChanged += new System.EventHandler(this.cbxAnyCtrl_CheckedChanged);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(30, 138);
			this.label3.Name = "label3";
			this.label3.Text = "RS232 Port";
			// 
			// tbxRS232Port
			// 
			this.tbxRS232Port.Location = new System.Drawing.Point(173, 135);
			this.tbxRS232Port.Name = "tbxRS232Port";
			this.tbxRS232Port.Size = new System.Drawing.Size(100, 20);
			this.tbxRS232Port.TabIndex = 4;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(10, 172);
			this.label4.Name = "label4";
			this.label4.Text = "Country Code";
			// 
			// tbxCountryCode
			// 
			this.tbxCountryCode.Location = new System.Drawing.Point(173, 169);
			this.tbxCountryCode.Name = "tbxCountryCode";
			this.tbxCountryCode.Size = new System.Drawing.Size(100, 20);
			this.tbxCountryCode.TabIndex = 5;
			// 
			// cbxSMSLogging
			// 
			this.cbxSMSLogging.AutoSize = true;
			this.cbxSMSLogging.Location = new System.Drawing.Point(10, 204);
			this.cbxSMSLogging.Name = "cbxSMSLogging";
			this.cbxSMSLogging.TabIndex = 6;
			this.cbxSMSLogging.Text = "SMS logging enabled";
			// 
			// SMSModemConfig
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.gbxSMSModem);
			this.Controls.Add(this.cbxSMSEnabled);
			this.Name = "SMSModemConfig";
			this.Size = new System.Drawing.Size(678, 276);
			((System.ComponentModel.ISupportInitialize)(this.numModemIPPort)).EndInit();
			this.gbxSMSModem.ResumeLayout(false);
			this.gbxSMSModem.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.CheckBox cbxSMSEnabled;
		private System.Windows.Forms.GroupBox gbxSMSModem;
		private System.Windows.Forms.RadioButton rbIPModem;
		private System.Windows.Forms.RadioButton rbRS232;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tbxModemIPAddress;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.NumericUpDown numModemIPPort;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox tbxRS232Port;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox tbxCountryCode;
		private System.Windows.Forms.CheckBox cbxSMSLogging;
	}
}
