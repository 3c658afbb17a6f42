/*
 * A settings panel that copies the SCAIP settings from CTIConfiguration into its controls when it
 * is built, and writes the controls back only when ApplyConfig is called.
 */
using System;
using System.Windows.Forms;

namespace NordeNia
{
	public partial class SCAIPConfig : UserControl
	{
		public SCAIPConfig()
		{
			InitializeComponent();
			cbxSCAIPSupport.Checked = CTIConfiguration.Instance.SCAIPIsServerEnabled;
			tbxSIPUserName.Text = CTIConfiguration.Instance.SCAIPServerSipUserName;
			tbxSIPAuthenticationPassword.Text = CTIConfiguration.Instance.SCAIPServerSIPAuthenticationPwd;
			tbxSIPProxyAddress.Text = CTIConfiguration.Instance.SCAIPServerSIPProxyAddress;
			tbxSIPDomain.Text = CTIConfiguration.Instance.SCAIPServerSIPDomain;
			// Needed when Checked stays false and CheckedChanged does not fire; the group box also
			// starts out disabled in the designer.
			UpdateConfigActivation();
		}

	    public void ApplyConfig()
		{
			CTIConfiguration.Instance.SCAIPIsServerEnabled = cbxSCAIPSupport.Checked;
			CTIConfiguration.Instance.SCAIPServerSipUserName = tbxSIPUserName.Text;
			CTIConfiguration.Instance.SCAIPServerSIPAuthenticationPwd = tbxSIPAuthenticationPassword.Text;
			CTIConfiguration.Instance.SCAIPServerSIPProxyAddress = tbxSIPProxyAddress.Text;
			CTIConfiguration.Instance.SCAIPServerSIPDomain = tbxSIPDomain.Text;
		}

		private void UpdateConfigActivation()
		{
			// Disabling the group box disables all four SIP text boxes, but ApplyConfig still
			// writes their text.
			gbxSCAIPSIPSettings.Enabled = cbxSCAIPSupport.Checked;
		}

		private void cbxSCAIPSupport_CheckedChanged(object sender, EventArgs e)
		{
			UpdateConfigActivation();
		}
	}
}
