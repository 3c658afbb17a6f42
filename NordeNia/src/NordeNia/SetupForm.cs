/*
 * Edits scheduler, call-center, SMS, SCAIP and database-backed settings in one dialog. Values kept
 * in CTIConfiguration.Instance are filled on Load. The database-backed checkboxes and the
 * organization list are filled only after the embedded database control reports a successful
 * connection test, and are disabled again when a test fails. ApplyConfig saves the configuration
 * values first and writes the database values only while the connection is reported OK. A timer
 * polls the scheduler so the status label and the Start/Stop caption follow its state.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using NordeNia;
using NordeNia.Models;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace NordeNia
{
	public partial class SetupForm : Form
	{
		/// <summary>
		/// Meta info keys, read in LoadSettingsFromDB and written in ApplyConfig; both sides must
		/// use the same key.
		/// </summary>
		private const string C_BR_ACTIVE_SUBSCRIBERS = "BRActiveSubscribers";
		private const string C_TCS_ASSIGNED_CAREPHONES = "TCSAssignedCarephones";
		private const string C_TCS_CAREPHONES_AT_SUBSCRIBER = "TCSCarephonesAtSubscriber";
		private const string C_MAIN_ORGANIZATION = "MainOrganization";

		private ISchedulerSetup scheduler;

		private delegate void UpdateSettingsFromDBDelegate();

		#region Constructor

		/// <summary>
		/// InitializeComponent must run first because it creates smsModemConfig and dbConfig. It
		/// also sets RestartNeeded to false, which is then overridden to true here.
		/// </summary>
		public SetupForm(ISchedulerSetup scheduler, ISMSSetup smsMgr)
		{
			InitializeComponent();

			smsModemConfig.SMSSetup = smsMgr;
			dbConfig.RestartNeeded = true;
			this.scheduler = scheduler;
		}

		#endregion

		#region Loading

		private void SetupForm_Load(object sender, EventArgs e)
		{
			checkBoxActivateAtStartup.Checked = CTIConfiguration.Instance.SchedulerActivateAtStartup;
			tbxCallCenterPhoneNumber.Text = CTIConfiguration.Instance.MobSecCallbackPhoneNumber;
			cbxMobSecLogEnable.Checked = CTIConfiguration.Instance.MobSecLoggingEnabled;

			// SelectedIndex throws when the stored log level is outside the four entries (0..3).
			// For example, a stored 5 is reset to 0 and saved back. An exception skips the timeout
			// assignment, so the timeout list then shows no selection.
			try
			{
				comboBoxLogLevel.SelectedIndex = CTIConfiguration.Instance.SchedulerLogLevel;
				comboBoxVoiceConnectionTimeout.SelectedItem = CTIConfiguration.Instance.MobSecVoiceConnectionTimeout.ToString();
			}
			catch (Exception)
			{
				MessageBox.Show("Scheduler log level is out of range.\nSet value to 0");
				CTIConfiguration.Instance.SchedulerLogLevel = 0;
				comboBoxLogLevel.SelectedIndex = CTIConfiguration.Instance.SchedulerLogLevel;
			}
		}

		/// <summary>
		/// Any failure, including a missing meta value or an unreachable server, disables the three
		/// checkboxes and shows the error in dbConfig's status area.
		/// </summary>
		private void LoadSettingsFromDB()
		{
			try
			{
				cbxBRActiveSubscribers.Enabled = true;
				cbxTCSAssignedCarephones.Enabled = true;
				cbxTCSCarephonesAtSubscriber.Enabled = true;

				// The values of the test that just passed, not yet those of CTIConfiguration.
				DBConfigHelper.SQLConnection = dbConfig.TestedConnectionString;

				cbxBRActiveSubscribers.CheckState = DBConfigHelper.GetBoolValue(C_BR_ACTIVE_SUBSCRIBERS) ?
															CheckState.Checked : CheckState.Unchecked;
				cbxTCSAssignedCarephones.CheckState = DBConfigHelper.GetBoolValue(C_TCS_ASSIGNED_CAREPHONES) ?
															CheckState.Checked : CheckState.Unchecked;
				cbxTCSCarephonesAtSubscriber.CheckState = DBConfigHelper.GetBoolValue(C_TCS_CAREPHONES_AT_SUBSCRIBER) ?
															CheckState.Checked : CheckState.Unchecked;

				//General settings
				var availableOrganizations = DBConfigHelper.GetAvailableOrganizations();
				cbxMainOrganization.Items.Clear();
				cbxMainOrganization.Items.AddRange(availableOrganizations.ToArray());

				Guid actualMainOrganization = DBConfigHelper.GetGuidValue(C_MAIN_ORGANIZATION);
				// Guid.Empty means no main organization, matching what ApplyConfig writes when
				// nothing is selected. If the stored ID is no longer in the list, Find returns
				// null and nothing is selected.
				if (actualMainOrganization != Guid.Empty)
				{
					cbxMainOrganization.SelectedItem = availableOrganizations.Find(org => org.OrganizationID == actualMainOrganization);
				}
			}
			catch (Exception e)
			{
				DisableDBSettings();

				string result = "DB access failed: " + e.Message + "\r\nPlease check parameters and retest connection";
				this.Invoke(new DatabaseConfig.UpdateDBConnectionStatusDelegate(dbConfig.UpdateDBConnectionStatus), new object[] { result, enDBConnectionTest.Failed });
			}
		}


		/// <summary>
		/// Indeterminate marks the values as unknown until a connection test succeeds.
		/// </summary>
		private void DisableDBSettings()
		{
			cbxBRActiveSubscribers.CheckState = CheckState.Indeterminate;
			cbxTCSAssignedCarephones.CheckState = CheckState.Indeterminate;
			cbxTCSCarephonesAtSubscriber.CheckState = CheckState.Indeterminate;

			cbxBRActiveSubscribers.Enabled = false;
			cbxTCSAssignedCarephones.Enabled = false;
			cbxTCSCarephonesAtSubscriber.Enabled = false;
		}
		#endregion

		#region Events & actions

		/// <summary>
		/// The caption set by UpdateStatus is the only record of whether the scheduler is running.
		/// </summary>
		private void buttonStartStop_Click(object sender, EventArgs e)
		{
			if (buttonStartStop.Text == "Stop")
				scheduler.Stop();
			else
				scheduler.Start();
		}

		private void timSchedulerStatus_Tick(object sender, EventArgs e)
		{
			UpdateStatus();
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Only the raw Status string decides the caption, compared case-insensitively, so the
		/// appended history-deletion note never affects it. For example, "Running" gives "Stop" and
		/// "stopped" gives "Start".
		/// </summary>
		private void UpdateStatus()
		{
			labelStatus.Text = scheduler.Status;
            if (scheduler.HEDStatus)
                labelStatus.Text += " (History deletion thread is running)";

            var status = scheduler.Status.ToUpper();
            
			if (status == "STOPPED" || status == "UNSTARTED")
			{
				buttonStartStop.Text = "Start";
			}
			else
			{
				buttonStartStop.Text = "Stop";
			}
		}

		/// <summary>
		/// The sub-controls and file-based settings are saved even when the database is
		/// unreachable. Only the meta info writes depend on DBConnectionOk.
		/// </summary>
		private void ApplyConfig()
		{
			dbConfig.ApplyConfig();
			smsModemConfig.ApplyConfig();
			scaipConfig.ApplyConfig();

			//Scheduler settings
			CTIConfiguration.Instance.SchedulerActivateAtStartup = checkBoxActivateAtStartup.Checked;
			CTIConfiguration.Instance.SchedulerLogLevel = comboBoxLogLevel.SelectedIndex;

			scheduler.SetLogLevel(CTIConfiguration.Instance.SchedulerLogLevel);

			//Mob sec general settings
			CTIConfiguration.Instance.MobSecCallbackPhoneNumber = tbxCallCenterPhoneNumber.Text;
			CTIConfiguration.Instance.MobSecLoggingEnabled = cbxMobSecLogEnable.Checked;

			//Mob sec voice connection timeout
			int voiceTimeout;
			// With no selection or an unparsable item, the previous timeout is kept.
			if (comboBoxVoiceConnectionTimeout.SelectedItem != null &&
				Int32.TryParse(comboBoxVoiceConnectionTimeout.SelectedItem.ToString(), out voiceTimeout))
			{
				CTIConfiguration.Instance.MobSecVoiceConnectionTimeout = voiceTimeout;
			}

			//Check DB connection
			if (!dbConfig.DBConnectionOk)
			{
				MessageBox.Show("Cannot save settings in DB, as connection has failed", "Warning");
				return;
			}

			//all are DB values
			try
			{
				// Uses the saved connection string, unlike LoadSettingsFromDB, which reads with
				// the tested one.
				DBConfigHelper.SQLConnection = CTIConfiguration.Instance.ConnectionString;
				// Booleans are stored as their ToString form, "True" or "False".
				DBConfigHelper.WriteMetaInfoValue(C_BR_ACTIVE_SUBSCRIBERS, cbxBRActiveSubscribers.Checked.ToString());
				DBConfigHelper.WriteMetaInfoValue(C_TCS_ASSIGNED_CAREPHONES, cbxTCSAssignedCarephones.Checked.ToString());
				DBConfigHelper.WriteMetaInfoValue(C_TCS_CAREPHONES_AT_SUBSCRIBER, cbxTCSCarephonesAtSubscriber.Checked.ToString());

				//General settings
				var mainOrganization = cbxMainOrganization.SelectedItem as Organization;
				if (mainOrganization != null)
				{
					DBConfigHelper.WriteMetaInfoValue(C_MAIN_ORGANIZATION, mainOrganization.OrganizationID.ToString());
				}
				else
				{
					DBConfigHelper.WriteMetaInfoValue(C_MAIN_ORGANIZATION, Guid.Empty.ToString());
				}
			}
			catch (Exception e)
			{
				// Values already saved to CTIConfiguration stay saved; only the database part is
				// reported as failed.
				dbConfig.UpdateDBConnectionStatus(e.Message, enDBConnectionTest.Failed);
			}
		}
		#endregion

		#region UI Actions

		/// <summary>
		/// Runs for Ok, Cancel and every other close, so a failed connection always asks before
		/// leaving.
		/// </summary>
		private void SetupForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			//confirm exit when DB access failed
			if (!dbConfig.DBConnectionOk)
			{
				if (MessageBox.Show("DB access has failed.\r\nAre you sure you want to leave setup?",
					"Warning", MessageBoxButtons.YesNo) == DialogResult.No)
				{
					e.Cancel = true;
				}
			}
		}


		/// <summary>
		/// Close raises FormClosing, so the user is still asked to confirm if ApplyConfig found no
		/// connection.
		/// </summary>
		private void btnOk_Click(object sender, EventArgs e)
		{
			ApplyConfig();
			this.Close();
		}

		private void btnApply_Click(object sender, EventArgs e)
		{
			ApplyConfig();
		}


		private void btnCancel_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Looks for the log under "logs" beside the running executable. It opens the log with
		/// LiveLogViewer.exe from the same folder if present, otherwise with Notepad. The path is
		/// quoted so that spaces survive, and any failure is ignored.
		/// </summary>
		private void btnShowSchedulerLog_Click(object sender, EventArgs e)
		{
			try
			{
				string fileName = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
				DirectoryInfo directory = Directory.GetParent(fileName);
				string logfileName = directory.FullName + "\\logs\\LMSScheduler.log";
				string viewfileName = directory.FullName + "\\LiveLogViewer.exe";

				if (File.Exists(viewfileName))
				{
					Process p = new Process();
					p.EnableRaisingEvents = false;
					p.StartInfo.FileName = viewfileName;
					p.StartInfo.Arguments = "\"" + logfileName + "\"";
					p.Start();
				}
				else
				{
					Process p = new Process();
					p.EnableRaisingEvents = false;
					p.StartInfo.FileName = "Notepad";
					p.StartInfo.Arguments = "\"" + logfileName + "\"";
					p.Start();
				}

			}
			catch
			{ }
		}


		/// <summary>
		/// Keeps the database-backed controls from being edited while their values cannot be read.
		/// </summary>
		void dbConfig_OnDBConnectionTestFailed()
		{
			DisableDBSettings();
		}

		void dbConfig_OnDBConnectionTestSuccess()
		{
			// A successful connection test reloads the database-backed settings with the values
			// it tested.
			LoadSettingsFromDB();
		}

		#endregion
	}
}
