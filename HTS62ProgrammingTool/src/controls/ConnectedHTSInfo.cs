/*
 * Shows the header, version and build of a connected device, with an update link that appears when
 * no build is known. SetHeaders supplies the captions, UpdateData fills in the values and then
 * sets visibility, and clicks on the link are passed on through UpdateLinkClicked.
 */
using System;
using System.Windows.Forms;

namespace HTS62_Programming_Tool.controls
{
	public partial class ConnectedHTSInfo : UserControl
	{
		public event LinkLabelLinkClickedEventHandler UpdateLinkClicked;
		public ConnectedHTSInfo()
		{
			InitializeComponent();
		}

		public void SetHeaders(string mainHeader, string versionHeader, string buildHeader, string serialNumberHeader,
			string messageUpdateHTS)
		{
			lblHeader.Text = mainHeader;
			lblVersion.Text = versionHeader;
			lblBuild.Text = buildHeader;
			lblSerialNumber.Text = serialNumberHeader;
			lblUpdateMessage.Text = messageUpdateHTS;
		}

		/// <summary>
		/// A null Build or Version leaves the old text in place, hidden; a null Version hides both.
		/// </summary>
		public void UpdateData(HTSCarephone carephone)
		{
			if (carephone.Version != null)
			{
				if (carephone.Version.Build != null)
				{
					lblBuildValue.Text = carephone.Version.Build;
				}
				if (carephone.Version.Version != null)
				{
					lblVersionValue.Text = carephone.Version.Version;
				}
				
			}
			UpdateLabelsVisibility(carephone);
		}

		private void UpdateLabelsVisibility(HTSCarephone carephone)
		{
			HTSVersion version = carephone.Version ?? new HTSVersion();
			lblBuild.Visible = lblBuildValue.Visible = (version.Build != null);
			lblVersion.Visible = lblVersionValue.Visible = (version.Version != null);
			// The serial number row is hidden on every update, and the update link, placed at the
			// same position, is shown exactly when no build is known.
			lblSerialNumber.Visible = false;
			lblUpdateMessage.Visible = version.Build == null;
		}

		private void lblUpdateMessage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (UpdateLinkClicked != null)
			{
				// The forwarded sender is the link label, not this control.
				UpdateLinkClicked(sender, e);
			}
		}
	}
}
