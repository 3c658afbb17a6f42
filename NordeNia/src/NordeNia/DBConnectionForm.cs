/*
 * A modal dialog that wraps a DatabaseConfig control, with OK and Cancel buttons placed below it.
 * OK applies the control's settings and then closes with OK. Cancel or Escape closes with Cancel
 * and applies nothing.
 */
using System;
using System.Windows.Forms;

namespace NordeNia
{
	/// <summary>
	/// Shown by CheckDBConnection after a failed check: OK applies the database settings.
	/// </summary>
	public class DBConnectionForm : Form
	{
		private DatabaseConfig dbConfig;

		public DBConnectionForm()
		{
			dbConfig = new DatabaseConfig();
			dbConfig.Dock = DockStyle.Top;
			Button btnOk = new Button();
			btnOk.Text = "OK";
			// Placed from the control's size at construction, 85 units left of Cancel.
			btnOk.Location = new System.Drawing.Point(dbConfig.Width - 170, dbConfig.Height + 10);
			btnOk.Click += new EventHandler(btnOk_Click);
			Button btnCancel = new Button();
			btnCancel.Text = "Cancel";
			btnCancel.Location = new System.Drawing.Point(dbConfig.Width - 85, dbConfig.Height + 10);
			btnCancel.DialogResult = DialogResult.Cancel;
			Text = "Database connection";
			ClientSize = new System.Drawing.Size(dbConfig.Width, dbConfig.Height + 45);
			Controls.Add(btnOk);
			Controls.Add(btnCancel);
			Controls.Add(dbConfig);
			AcceptButton = btnOk;
			CancelButton = btnCancel;
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			// If ApplyConfig throws, DialogResult is never set and the dialog stays open.
			dbConfig.ApplyConfig();
			DialogResult = DialogResult.OK;
		}
	}
}
