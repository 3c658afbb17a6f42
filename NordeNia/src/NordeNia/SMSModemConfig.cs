/*
 * A settings panel that copies the SMS modem values from the shared CTIConfiguration instance into
 * its controls when it is built, and writes them back only when ApplyConfig is called. Check
 * changes on the enable box and on both radio buttons rerun UpdateConfigActivation, so only the
 * fields of the chosen modem type can be edited.
 */
using System;
using System.Windows.Forms;

namespace NordeNia
{
	public partial class SMSModemConfig : UserControl
	{
		/// <summary>
		/// Loads the stored SMS values into the controls; nothing is written back until
		/// ApplyConfig is called.
		/// </summary>
		public SMSModemConfig()
		{
			InitializeComponent();
			cbxSMSEnabled.Checked = CTIConfiguration.Instance.SMSEnabled;
			rbIPModem.Checked = CTIConfiguration.Instance.SMSIsIPModem;
			// Both buttons are set from the one flag, so exactly one of them starts checked.
			rbRS232.Checked = !CTIConfiguration.Instance.SMSIsIPModem;
			tbxRS232Port.Text = CTIConfiguration.Instance.SMSRS232Port;
			tbxModemIPAddress.Text = CTIConfiguration.Instance.SMSModemIPAddress;
			// A NumericUpDown throws if it is given a value outside its range, so a stored port
			// outside 0..65535 fails here.
			numModemIPPort.Value = CTIConfiguration.Instance.SMSModemIPPort;
			cbxSMSLogging.Checked = CTIConfiguration.Instance.SMSLoggingEnabled;
			tbxCountryCode.Text = CTIConfiguration.Instance.SMSCountryCode;
			// Setting Checked to a value it already has raises no CheckedChanged, so this call is
			// needed to set the initial enabled state.
			UpdateConfigActivation();
		}

		/// <summary>
		/// The host's SMS manager.
		/// </summary>
		public ISMSSetup SMSSetup { get; set; }

		/// <summary>
		/// Every control is written back, including disabled fields of the unselected modem type,
		/// so their earlier text is kept.
		/// </summary>
		public void ApplyConfig()
		{
			CTIConfiguration.Instance.SMSEnabled = cbxSMSEnabled.Checked;
			CTIConfiguration.Instance.SMSIsIPModem = rbIPModem.Checked;
			CTIConfiguration.Instance.SMSRS232Port = tbxRS232Port.Text;
			CTIConfiguration.Instance.SMSModemIPAddress = tbxModemIPAddress.Text;
			// The spin box's range is 0..65535, so the cast always gives a valid port number.
			CTIConfiguration.Instance.SMSModemIPPort = (int)numModemIPPort.Value;
			CTIConfiguration.Instance.SMSLoggingEnabled = cbxSMSLogging.Checked;
			CTIConfiguration.Instance.SMSCountryCode = tbxCountryCode.Text;
		}

		private void UpdateConfigActivation()
		{
			gbxSMSModem.Enabled = cbxSMSEnabled.Checked;
			tbxRS232Port.Enabled = rbRS232.Checked;
			// Chained assignment, so the address box and the port box are enabled together.
			tbxModemIPAddress.Enabled = numModemIPPort.Enabled = rbIPModem.Checked;
		}

		private void cbxAnyCtrl_CheckedChanged(object sender, EventArgs e)
		{
			UpdateConfigActivation();
		}
	}
}
