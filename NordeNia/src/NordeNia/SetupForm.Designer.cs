namespace NordeNia
{
	partial class SetupForm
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

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.checkBoxActivateAtStartup = new System.Windows.Forms.CheckBox();
			this.buttonStartStop = new System.Windows.Forms.Button();
			this.labelStatus = new System.Windows.Forms.Label();
			this.comboBoxLogLevel = new System.Windows.Forms.ComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this.cbxTCSAssignedCarephones = new System.Windows.Forms.CheckBox();
			this.cbxBRActiveSubscribers = new System.Windows.Forms.CheckBox();
			this.timSchedulerStatus = new System.Windows.Forms.Timer(this.components);
			this.tabSetup = new System.Windows.Forms.TabControl();
			this.tabGeneralSettings = new System.Windows.Forms.TabPage();
			this.groupBoxOrganization = new System.Windows.Forms.GroupBox();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.cbxMainOrganization = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.tabScheduler = new System.Windows.Forms.TabPage();
			this.btnShowSchedulerLog = new System.Windows.Forms.Button();
			this.cbxTCSCarephonesAtSubscriber = new System.Windows.Forms.CheckBox();
			this.tabTelralixSettings = new System.Windows.Forms.TabPage();
			this.cbxMobSecLogEnable = new System.Windows.Forms.CheckBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.comboBoxVoiceConnectionTimeout = new System.Windows.Forms.ComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.textBox2 = new System.Windows.Forms.TextBox();
			this.tbxCallCenterPhoneNumber = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.tabSCAIP = new System.Windows.Forms.TabPage();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnApply = new System.Windows.Forms.Button();
			this.dbConfig = new NordeNia.DatabaseConfig();
			this.smsModemConfig = new NordeNia.SMSModemConfig();
			this.scaipConfig = new NordeNia.SCAIPConfig();
			this.tabSetup.SuspendLayout();
			this.tabGeneralSettings.SuspendLayout();
			this.groupBoxOrganization.SuspendLayout();
			this.tabScheduler.SuspendLayout();
			this.tabTelralixSettings.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabSCAIP.SuspendLayout();
			this.SuspendLayout();
			// 
			// checkBoxActivateAtStartup
			// 
			this.checkBoxActivateAtStartup.AutoSize = true;
			this.checkBoxActivateAtStartup.Location = new System.Drawing.Point(17, 19);
			this.checkBoxActivateAtStartup.Name = "checkBoxActivateAtStartup";
			this.checkBoxActivateAtStartup.Size = new System.Drawing.Size(112, 17);
			this.checkBoxActivateAtStartup.TabIndex = 1;
			this.checkBoxActivateAtStartup.Text = "Activate at startup";
			this.checkBoxActivateAtStartup.UseVisualStyleBackColor = true;
			// 
			// buttonStartStop
			// 
			this.buttonStartStop.Location = new System.Drawing.Point(17, 42);
			this.buttonStartStop.Name = "buttonStartStop";
			this.buttonStartStop.Size = new System.Drawing.Size(75, 23);
			this.buttonStartStop.TabIndex = 2;
			this.buttonStartStop.Text = "Start";
			this.buttonStartStop.UseVisualStyleBackColor = true;
			this.buttonStartStop.Click += new System.EventHandler(this.buttonStartStop_Click);
			// 
			// labelStatus
			// 
			this.labelStatus.AutoSize = true;
			this.labelStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelStatus.Location = new System.Drawing.Point(107, 47);
			this.labelStatus.Name = "labelStatus";
			this.labelStatus.Size = new System.Drawing.Size(41, 13);
			this.labelStatus.TabIndex = 11;
			this.labelStatus.Text = "status";
			// 
			// comboBoxLogLevel
			// 
			this.comboBoxLogLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxLogLevel.FormattingEnabled = true;
			this.comboBoxLogLevel.Items.AddRange(new object[] {
			"0 : OFF - Only exceptions",
			"1 : Main operations, as when tasks are running",
			"2 : Level 1 + more info, like calculation of time of next task",
			"3 : Level 2 + SQL queries execution timing and status"});
			this.comboBoxLogLevel.Location = new System.Drawing.Point(110, 73);
			this.comboBoxLogLevel.Name = "comboBoxLogLevel";
			this.comboBoxLogLevel.Size = new System.Drawing.Size(344, 21);
			this.comboBoxLogLevel.TabIndex = 3;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(14, 76);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(56, 13);
			this.label5.TabIndex = 13;
			this.label5.Text = "Log level :";
			// 
			// cbxTCSAssignedCarephones
			// 
			this.cbxTCSAssignedCarephones.AutoSize = true;
			this.cbxTCSAssignedCarephones.Checked = true;
			this.cbxTCSAssignedCarephones.CheckState = System.Windows.Forms.CheckState.Indeterminate;
			this.cbxTCSAssignedCarephones.Location = new System.Drawing.Point(17, 131);
			this.cbxTCSAssignedCarephones.Name = "cbxTCSAssignedCarephones";
			this.cbxTCSAssignedCarephones.Size = new System.Drawing.Size(251, 17);
			this.cbxTCSAssignedCarephones.TabIndex = 6;
			this.cbxTCSAssignedCarephones.Text = "Test call supervision: only assigned carephones";
			this.cbxTCSAssignedCarephones.UseVisualStyleBackColor = true;
			// 
			// cbxBRActiveSubscribers
			// 
			this.cbxBRActiveSubscribers.AutoSize = true;
			this.cbxBRActiveSubscribers.Checked = true;
			this.cbxBRActiveSubscribers.CheckState = System.Windows.Forms.CheckState.Indeterminate;
			this.cbxBRActiveSubscribers.Location = new System.Drawing.Point(17, 108);
			this.cbxBRActiveSubscribers.Name = "cbxBRActiveSubscribers";
			this.cbxBRActiveSubscribers.Size = new System.Drawing.Size(220, 17);
			this.cbxBRActiveSubscribers.TabIndex = 5;
			this.cbxBRActiveSubscribers.Text = "Birthday reminder: only active subscribers";
			this.cbxBRActiveSubscribers.UseVisualStyleBackColor = true;
			// 
			// timSchedulerStatus
			// 
			this.timSchedulerStatus.Enabled = true;
			this.timSchedulerStatus.Interval = 500;
			this.timSchedulerStatus.Tick += new System.EventHandler(this.timSchedulerStatus_Tick);
			// 
			// tabSetup
			// 
			this.tabSetup.Controls.Add(this.tabGeneralSettings);
			this.tabSetup.Controls.Add(this.tabScheduler);
			this.tabSetup.Controls.Add(this.tabTelralixSettings);
			this.tabSetup.Controls.Add(this.tabPage1);
			this.tabSetup.Controls.Add(this.tabSCAIP);
			this.tabSetup.Location = new System.Drawing.Point(10, 198);
			this.tabSetup.Name = "tabSetup";
			this.tabSetup.SelectedIndex = 0;
			this.tabSetup.Size = new System.Drawing.Size(692, 308);
			this.tabSetup.TabIndex = 2;
			// 
			// tabGeneralSettings
			// 
			this.tabGeneralSettings.Controls.Add(this.groupBoxOrganization);
			this.tabGeneralSettings.Controls.Add(this.label1);
			this.tabGeneralSettings.Location = new System.Drawing.Point(4, 22);
			this.tabGeneralSettings.Name = "tabGeneralSettings";
			this.tabGeneralSettings.Padding = new System.Windows.Forms.Padding(3);
			this.tabGeneralSettings.Size = new System.Drawing.Size(684, 282);
			this.tabGeneralSettings.TabIndex = 1;
			this.tabGeneralSettings.Text = "General settings";
			this.tabGeneralSettings.UseVisualStyleBackColor = true;
			// 
			// groupBoxOrganization
			// 
			this.groupBoxOrganization.Controls.Add(this.textBox1);
			this.groupBoxOrganization.Controls.Add(this.cbxMainOrganization);
			this.groupBoxOrganization.Controls.Add(this.label3);
			this.groupBoxOrganization.Controls.Add(this.label2);
			this.groupBoxOrganization.Location = new System.Drawing.Point(6, 6);
			this.groupBoxOrganization.Name = "groupBoxOrganization";
			this.groupBoxOrganization.Size = new System.Drawing.Size(672, 81);
			this.groupBoxOrganization.TabIndex = 2;
			this.groupBoxOrganization.TabStop = false;
			this.groupBoxOrganization.Text = "Orgranizations (change requires configuration reload)";
			// 
			// textBox1
			// 
			this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox1.Location = new System.Drawing.Point(469, 30);
			this.textBox1.Multiline = true;
			this.textBox1.Name = "textBox1";
			this.textBox1.ReadOnly = true;
			this.textBox1.Size = new System.Drawing.Size(197, 41);
			this.textBox1.TabIndex = 3;
			this.textBox1.Text = "Users of the main orgranization will have access to all other organizations";
			// 
			// cbxMainOrganization
			// 
			this.cbxMainOrganization.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxMainOrganization.Location = new System.Drawing.Point(113, 30);
			this.cbxMainOrganization.Name = "cbxMainOrganization";
			this.cbxMainOrganization.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.cbxMainOrganization.Size = new System.Drawing.Size(350, 21);
			this.cbxMainOrganization.TabIndex = 2;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(11, 33);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(96, 13);
			this.label3.TabIndex = 1;
			this.label3.Text = "Main organization :";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(227, 33);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(0, 13);
			this.label2.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(17, 18);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(0, 13);
			this.label1.TabIndex = 0;
			// 
			// tabScheduler
			// 
			this.tabScheduler.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.tabScheduler.Controls.Add(this.btnShowSchedulerLog);
			this.tabScheduler.Controls.Add(this.cbxTCSCarephonesAtSubscriber);
			this.tabScheduler.Controls.Add(this.cbxTCSAssignedCarephones);
			this.tabScheduler.Controls.Add(this.buttonStartStop);
			this.tabScheduler.Controls.Add(this.cbxBRActiveSubscribers);
			this.tabScheduler.Controls.Add(this.labelStatus);
			this.tabScheduler.Controls.Add(this.checkBoxActivateAtStartup);
			this.tabScheduler.Controls.Add(this.comboBoxLogLevel);
			this.tabScheduler.Controls.Add(this.label5);
			this.tabScheduler.Location = new System.Drawing.Point(4, 22);
			this.tabScheduler.Name = "tabScheduler";
			this.tabScheduler.Padding = new System.Windows.Forms.Padding(3);
			this.tabScheduler.Size = new System.Drawing.Size(684, 282);
			this.tabScheduler.TabIndex = 0;
			this.tabScheduler.Text = "Scheduler";
			this.tabScheduler.UseVisualStyleBackColor = true;
			// 
			// btnShowSchedulerLog
			// 
			this.btnShowSchedulerLog.Location = new System.Drawing.Point(460, 71);
			this.btnShowSchedulerLog.Name = "btnShowSchedulerLog";
			this.btnShowSchedulerLog.Size = new System.Drawing.Size(93, 23);
			this.btnShowSchedulerLog.TabIndex = 4;
			this.btnShowSchedulerLog.Text = "Show log file";
			this.btnShowSchedulerLog.UseVisualStyleBackColor = true;
			this.btnShowSchedulerLog.Click += new System.EventHandler(this.btnShowSchedulerLog_Click);
			// 
			// cbxTCSCarephonesAtSubscriber
			// 
			this.cbxTCSCarephonesAtSubscriber.AutoSize = true;
			this.cbxTCSCarephonesAtSubscriber.Checked = true;
			this.cbxTCSCarephonesAtSubscriber.CheckState = System.Windows.Forms.CheckState.Indeterminate;
			this.cbxTCSCarephonesAtSubscriber.Location = new System.Drawing.Point(17, 154);
			this.cbxTCSCarephonesAtSubscriber.Name = "cbxTCSCarephonesAtSubscriber";
			this.cbxTCSCarephonesAtSubscriber.Size = new System.Drawing.Size(269, 17);
			this.cbxTCSCarephonesAtSubscriber.TabIndex = 7;
			this.cbxTCSCarephonesAtSubscriber.Text = "Test call supervision: only carephones at subscriber";
			this.cbxTCSCarephonesAtSubscriber.UseVisualStyleBackColor = true;
			// 
			// tabTelralixSettings
			// 
			this.tabTelralixSettings.Controls.Add(this.cbxMobSecLogEnable);
			this.tabTelralixSettings.Controls.Add(this.groupBox1);
			this.tabTelralixSettings.Location = new System.Drawing.Point(4, 22);
			this.tabTelralixSettings.Name = "tabTelralixSettings";
			this.tabTelralixSettings.Padding = new System.Windows.Forms.Padding(3);
			this.tabTelralixSettings.Size = new System.Drawing.Size(684, 282);
			this.tabTelralixSettings.TabIndex = 2;
			this.tabTelralixSettings.Text = "Telralix + GSM EB phone settings";
			this.tabTelralixSettings.UseVisualStyleBackColor = true;
			// 
			// cbxMobSecLogEnable
			// 
			this.cbxMobSecLogEnable.AutoSize = true;
			this.cbxMobSecLogEnable.Checked = true;
			this.cbxMobSecLogEnable.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbxMobSecLogEnable.Location = new System.Drawing.Point(6, 262);
			this.cbxMobSecLogEnable.Name = "cbxMobSecLogEnable";
			this.cbxMobSecLogEnable.Size = new System.Drawing.Size(297, 17);
			this.cbxMobSecLogEnable.TabIndex = 6;
			this.cbxMobSecLogEnable.Text = "Enable Telralix Logging (change requires CTI-Server restart)";
			this.cbxMobSecLogEnable.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.comboBoxVoiceConnectionTimeout);
			this.groupBox1.Controls.Add(this.label6);
			this.groupBox1.Controls.Add(this.textBox2);
			this.groupBox1.Controls.Add(this.tbxCallCenterPhoneNumber);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Location = new System.Drawing.Point(6, 6);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(672, 97);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Call center phone number (works immediately)";
			// 
			// comboBoxVoiceConnectionTimeout
			// 
			this.comboBoxVoiceConnectionTimeout.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxVoiceConnectionTimeout.FormattingEnabled = true;
			this.comboBoxVoiceConnectionTimeout.Items.AddRange(new object[] {
			"30",
			"45",
			"60",
			"75",
			"90"});
			this.comboBoxVoiceConnectionTimeout.Location = new System.Drawing.Point(176, 56);
			this.comboBoxVoiceConnectionTimeout.Name = "comboBoxVoiceConnectionTimeout";
			this.comboBoxVoiceConnectionTimeout.Size = new System.Drawing.Size(287, 21);
			this.comboBoxVoiceConnectionTimeout.TabIndex = 6;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(11, 59);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(159, 13);
			this.label6.TabIndex = 5;
			this.label6.Text = "Voice connection timeout [sec] :";
			// 
			// textBox2
			// 
			this.textBox2.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox2.Location = new System.Drawing.Point(469, 30);
			this.textBox2.Multiline = true;
			this.textBox2.Name = "textBox2";
			this.textBox2.ReadOnly = true;
			this.textBox2.Size = new System.Drawing.Size(197, 20);
			this.textBox2.TabIndex = 4;
			this.textBox2.Text = "Used by Telralix, RBIP (voice via phone), ...";
			// 
			// tbxCallCenterPhoneNumber
			// 
			this.tbxCallCenterPhoneNumber.Location = new System.Drawing.Point(176, 30);
			this.tbxCallCenterPhoneNumber.Name = "tbxCallCenterPhoneNumber";
			this.tbxCallCenterPhoneNumber.Size = new System.Drawing.Size(287, 20);
			this.tbxCallCenterPhoneNumber.TabIndex = 1;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(11, 33);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(85, 13);
			this.label4.TabIndex = 0;
			this.label4.Text = "Phone number : ";
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.smsModemConfig);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(684, 282);
			this.tabPage1.TabIndex = 3;
			this.tabPage1.Text = "SMS Modem";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// tabSCAIP
			// 
			this.tabSCAIP.Controls.Add(this.scaipConfig);
			this.tabSCAIP.Location = new System.Drawing.Point(4, 22);
			this.tabSCAIP.Name = "tabSCAIP";
			this.tabSCAIP.Padding = new System.Windows.Forms.Padding(3);
			this.tabSCAIP.Size = new System.Drawing.Size(684, 282);
			this.tabSCAIP.TabIndex = 4;
			this.tabSCAIP.Text = "SCAIP";
			this.tabSCAIP.UseVisualStyleBackColor = true;
			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(445, 512);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 23);
			this.btnOk.TabIndex = 50;
			this.btnOk.Text = "&Ok";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(536, 512);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 51;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnApply
			// 
			this.btnApply.Location = new System.Drawing.Point(627, 512);
			this.btnApply.Name = "btnApply";
			this.btnApply.Size = new System.Drawing.Size(75, 23);
			this.btnApply.TabIndex = 52;
			this.btnApply.Text = "&Apply";
			this.btnApply.UseVisualStyleBackColor = true;
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// dbConfig
			// 
			this.dbConfig.Location = new System.Drawing.Point(10, 5);
			this.dbConfig.Name = "dbConfig";
			this.dbConfig.RestartNeeded = false;
			this.dbConfig.Size = new System.Drawing.Size(701, 185);
			this.dbConfig.TabIndex = 1;
			this.dbConfig.OnDBConnectionTestFailed += new NordeNia.DatabaseConfig.DatabaseConnectionTestHandler(this.dbConfig_OnDBConnectionTestFailed);
			this.dbConfig.OnDBConnectionTestSuccess += new NordeNia.DatabaseConfig.DatabaseConnectionTestHandler(this.dbConfig_OnDBConnectionTestSuccess);
			// 
			// smsModemConfig
			// 
			this.smsModemConfig.Dock = System.Windows.Forms.DockStyle.Fill;
			this.smsModemConfig.Location = new System.Drawing.Point(3, 3);
			this.smsModemConfig.Name = "smsModemConfig";
			this.smsModemConfig.Size = new System.Drawing.Size(678, 276);
			this.smsModemConfig.SMSSetup = null;
			this.smsModemConfig.TabIndex = 0;
			// 
			// scaipConfig
			// 
			this.scaipConfig.Location = new System.Drawing.Point(3, 3);
			this.scaipConfig.Name = "scaipConfig";
			this.scaipConfig.Size = new System.Drawing.Size(678, 276);
			this.scaipConfig.TabIndex = 0;
			// 
			// SetupForm
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(723, 541);
			this.ControlBox = false;
			this.Controls.Add(this.dbConfig);
			this.Controls.Add(this.btnApply);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.tabSetup);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "SetupForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Setup";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SetupForm_FormClosing);
			this.Load += new System.EventHandler(this.SetupForm_Load);
			this.tabSetup.ResumeLayout(false);
			this.tabGeneralSettings.ResumeLayout(false);
			this.tabGeneralSettings.PerformLayout();
			this.groupBoxOrganization.ResumeLayout(false);
			this.groupBoxOrganization.PerformLayout();
			this.tabScheduler.ResumeLayout(false);
			this.tabScheduler.PerformLayout();
			this.tabTelralixSettings.ResumeLayout(false);
			this.tabTelralixSettings.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.tabPage1.ResumeLayout(false);
			this.tabSCAIP.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.CheckBox checkBoxActivateAtStartup;
		private System.Windows.Forms.Button buttonStartStop;
		private System.Windows.Forms.Label labelStatus;
		private System.Windows.Forms.ComboBox comboBoxLogLevel;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Timer timSchedulerStatus;
		private System.Windows.Forms.CheckBox cbxTCSAssignedCarephones;
		private System.Windows.Forms.CheckBox cbxBRActiveSubscribers;
		private System.Windows.Forms.TabControl tabSetup;
		private System.Windows.Forms.TabPage tabScheduler;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnApply;
		private System.Windows.Forms.CheckBox cbxTCSCarephonesAtSubscriber;
		private System.Windows.Forms.Button btnShowSchedulerLog;
		private DatabaseConfig dbConfig;
		private System.Windows.Forms.TabPage tabGeneralSettings;
		private System.Windows.Forms.GroupBox groupBoxOrganization;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox cbxMainOrganization;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.TabPage tabTelralixSettings;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox tbxCallCenterPhoneNumber;
		private System.Windows.Forms.TextBox textBox2;
		private System.Windows.Forms.CheckBox cbxMobSecLogEnable;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ComboBox comboBoxVoiceConnectionTimeout;
		private System.Windows.Forms.TabPage tabPage1;
		private SMSModemConfig smsModemConfig;
		private System.Windows.Forms.TabPage tabSCAIP;
		private SCAIPConfig scaipConfig;
	}
}
