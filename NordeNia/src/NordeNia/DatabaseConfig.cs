/*
 * Edits the database settings held in CTIConfiguration.Instance, offers local SQL Server instances
 * read from the registry, and tests a connection on a worker thread. Load copies the saved
 * settings into the fields and starts a test, and the button starts another. The worker checks a
 * SqlClient connection and an ODBC DSN and requires both to report the same Guid. It sends status
 * text and button state back to the UI with Invoke and raises the success or failure event.
 * Editing a field shows the warning icon, and ApplyConfig writes the fields back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Drawing;
using System.Threading;
using Microsoft.Win32;

namespace NordeNia
{
    public partial class DatabaseConfig : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Signature of both test result events; the worker raises them on the UI thread through
        /// Invoke.
        /// </summary>
        public delegate void DatabaseConnectionTestHandler();
        /// <summary>
        /// Lets the worker thread reach UpdateDBConnectionStatus through Invoke.
        /// </summary>
        public delegate void UpdateDBConnectionStatusDelegate(string text, enDBConnectionTest mode);

        public event DatabaseConnectionTestHandler OnDBConnectionTestFailed;
        public event DatabaseConnectionTestHandler OnDBConnectionTestSuccess;

        public delegate void UpdateDBButtonStateDelegate(bool value);

        private bool m_checkedAfterChange;
        /// <summary>
        /// Both flags are reset at the start of each test and set on the worker thread as each
        /// check returns; DBConnectionOk reads them together.
        /// </summary>
        private bool m_DBConSqlOk;
        private bool m_DBConOdbcOk;
        private bool m_restartNeeded;

        /// <summary>
        /// Setting true relabels the group box "Database (restart needed)"; setting false restores
        /// "Database".
        /// </summary>
        public bool RestartNeeded
        {
            get { return m_restartNeeded; }
            set
            {
                m_restartNeeded = value;
                if (m_restartNeeded)
                    groupBoxDatabase.Text = "Database (restart needed)";
                else
                    groupBoxDatabase.Text = "Database";
            }
        }

        public DatabaseConfig()
        {
            InitializeComponent();

            // Runs before Load, so the list holds only instances found in the registry; Load may
            // then append the saved instance.
            string[] instances = GetLocalSQLServerInstances();
            foreach (string inst in instances)
                cbxSQLInstance.Items.Add(inst);
            // With no instances found, the combo stays empty until Load adds the saved one.
            if (instances.Length > 0)
                cbxSQLInstance.SelectedIndex = 0;
        }

        private string[] GetLocalSQLServerInstances()
        {
            List<string> instances = new List<string>();
            // On 64-bit Windows an instance can be registered in either the 32-bit or the 64-bit
            // registry view, so both views are read and their results appended.
            if (Environment.Is64BitOperatingSystem)
            {
                RegistryKey localmachine;
                localmachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                instances.AddRange(GetLocalSQLServersForBaseKey(localmachine));
                localmachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                instances.AddRange(GetLocalSQLServersForBaseKey(localmachine));
            }
            else
            {
                RegistryKey localmachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                instances.AddRange(GetLocalSQLServersForBaseKey(localmachine));
            }

            return instances.ToArray();
        }

        /// <summary>
        /// The using disposes basekey, so every call needs a freshly opened key. A missing subkey
        /// makes OpenSubKey return null, and the GetValue call then throws. A value that is not a
        /// string array fails the cast. Either way the empty catch returns the empty array.
        /// </summary>
        private string[] GetLocalSQLServersForBaseKey(RegistryKey basekey)
        {
            string[] instances = new string[0];
            try
            {
                using (basekey)
                using (RegistryKey instance = basekey.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server"))
                {
                    string[] discoveredInstances = (string[])instance.GetValue("InstalledInstances");

                    if ((discoveredInstances != null) && (discoveredInstances.Length > 0))
                    {
                        instances = new string[discoveredInstances.Length];
                        int i = 0;
                        foreach (string instanceName in discoveredInstances)
                        {
                            // The default instance is addressed by machine name alone and a named
                            // one as MACHINE\NAME, e.g. SQLEXPRESS on host PC1 gives
                            // PC1\SQLEXPRESS.
                            if (instanceName == "MSSQLSERVER")
                                instances[i] = Environment.MachineName;
                            else
                                instances[i] = Environment.MachineName + @"\" + instanceName;
                            i++;
                        }
                    }
                }
            }
            catch
            {
            }
            return instances;
        }

        /// <summary>
        /// The connection of the last successful test, built as CTIConfiguration.ConnectionString.
        /// </summary>
        public string TestedConnectionString { get; private set; }

        /// <summary>
        /// Both flags are set before the Guid comparison, so this is true after a test that failed
        /// only on that comparison.
        /// </summary>
        public bool DBConnectionOk
        {
            get { return m_DBConSqlOk && m_DBConOdbcOk; }
        }

        private void DatabaseConfig_Load(object sender, EventArgs e)
        {
            // A saved instance missing from the registry list is appended and selected, so it is
            // kept rather than replaced.
            if (cbxSQLInstance.Items.Contains(CTIConfiguration.Instance.SQLServerInstance))
            {
                cbxSQLInstance.SelectedIndex = cbxSQLInstance.Items.IndexOf(CTIConfiguration.Instance.SQLServerInstance);
            }
            else
            {
                cbxSQLInstance.Items.Add(CTIConfiguration.Instance.SQLServerInstance);
                cbxSQLInstance.SelectedIndex = cbxSQLInstance.Items.Count - 1;
            }
            tbxDBName.Text = CTIConfiguration.Instance.DBName;
            tbxDBUser.Text = CTIConfiguration.Instance.DBUser;
            tbxDBPwd.Text = CTIConfiguration.Instance.DBPwd;
            tbxDBDSN.Text = CTIConfiguration.Instance.DBDSN;

            // NumericUpDown throws if the saved value lies outside its Minimum and Maximum, which
            // the designer leaves at their defaults of 0 and 100.
            numStartupWaitingTime.Value = CTIConfiguration.Instance.DBStartupWaitingTime;

            m_checkedAfterChange = true;
            // Filling the fields above fires cbxAnyCtrl_TextChanged, which shows the icon; hiding
            // it afterwards treats the loaded values as unchanged.
            pbxWarning.Visible = false;
            tbxDBConnectionStatus.BackColor = Color.FromArgb(255, 230, 230, 120);
            CheckDBConnection();
        }

        private void btnCheckDBAccess_Click(object sender, EventArgs e)
        {
            m_checkedAfterChange = true;
            pbxWarning.Visible = false;
            CheckDBConnection();
        }

        public void CheckDBConnection()
        {
            // A new thread is started on every call. Load and the button can each start one. The
            // button is disabled before the worker starts, so a click cannot start a second check
            // while one is running.
            btnCheckDBAccess.Enabled = false;
            Thread td_CheckDBConnection = new Thread(CheckDBConnectionAsync);
            td_CheckDBConnection.Name = "CheckDBConnectionAsync";
            // Field values are copied on the UI thread so the worker never reads the controls;
            // indexes 0 to 4 are instance, name, user, password and DSN.
            string[] args = { cbxSQLInstance.Text, tbxDBName.Text, tbxDBUser.Text, tbxDBPwd.Text, tbxDBDSN.Text };
            td_CheckDBConnection.Start(args);
        }

        private void UpdateDBButtonState(bool value)
        {
            btnCheckDBAccess.Enabled = value;
        }

        private void CheckDBConnectionAsync(object obj)
        {
            m_DBConSqlOk = false;
            m_DBConOdbcOk = false;
            // Invoke blocks the worker until the UI thread has run the delegate.
            this.Invoke(new UpdateDBConnectionStatusDelegate(UpdateDBConnectionStatus), "Testing DB connection...", enDBConnectionTest.OnGoing);
            this.Invoke(new UpdateDBButtonStateDelegate(UpdateDBButtonState), false);
            try
            {
                string[] args = (string[])obj;
                // The order of these calls sets what the catch reports. m_DBConSqlOk becomes true
                // only after the SqlClient check returns, and m_DBConOdbcOk only after the ODBC
                // check returns. If the Guid comparison fails, both flags are already true, so the
                // message holds just the exception text.
                Guid ins1 = DBConfigHelper.CheckADOConnection(args[0], args[1], args[2], args[3]);
                m_DBConSqlOk = true;
                Guid ins2 = DBConfigHelper.CheckODBCConnection(args[4], args[2], args[3]);
                m_DBConOdbcOk = true;
                if (ins1 != ins2)
                    throw new Exception("SQL Instance and DSN are not linked to the same database instance!");
                // Set only after both checks and the Guid match; a failed test leaves the previous
                // value.
                TestedConnectionString = CTIConfiguration.BuildConnectionString(args[2], args[3], args[1], args[0]);

                this.Invoke(new UpdateDBConnectionStatusDelegate(UpdateDBConnectionStatus), "DB connection success", enDBConnectionTest.Success);
                if (OnDBConnectionTestSuccess != null)
                    this.Invoke(OnDBConnectionTestSuccess);
            }
            catch (Exception ex)
            {
                // Example: if CheckODBCConnection throws, the SQL flag is true and the ODBC flag
                // false, so the text starts with the DSN hint and then the exception message.
                string msg = string.Empty;
                if (!m_DBConSqlOk)
                    msg = "SQL Client connection failed\r\n";
                else if (!m_DBConOdbcOk)
                    msg = "ODBC Connection failed (check DSN)\r\n";

                msg += ex.Message;
                // A dialog closed during the test has nothing left to report to.
                if (IsDisposed)
                    return;
                // The failure event is raised before the red status text is shown.
                if (OnDBConnectionTestFailed != null)
                    this.Invoke(OnDBConnectionTestFailed);

                this.Invoke(new UpdateDBConnectionStatusDelegate(UpdateDBConnectionStatus), msg, enDBConnectionTest.Failed);
            }
            finally
            {
                // Re-enables the button after success and failure alike.
                if (!IsDisposed)
                    this.Invoke(new UpdateDBButtonStateDelegate(UpdateDBButtonState), true);
            }
        }

        /// <summary>
        /// Yellow for OnGoing, green for Success, and red for every other mode.
        /// </summary>
        public void UpdateDBConnectionStatus(string text, enDBConnectionTest mode)
        {
            tbxDBConnectionStatus.Text = text;
            if (mode == enDBConnectionTest.OnGoing)
                tbxDBConnectionStatus.BackColor = Color.FromArgb(255, 230, 230, 120);
            else if (mode == enDBConnectionTest.Success)
                tbxDBConnectionStatus.BackColor = Color.FromArgb(255, 180, 255, 180);
            else
                tbxDBConnectionStatus.BackColor = Color.FromArgb(255, 255, 180, 180);
        }

        /// <summary>
        /// Writes the fields whether or not the last test passed; the int cast drops any fraction,
        /// and the box shows none with its default DecimalPlaces of 0.
        /// </summary>
        public void ApplyConfig()
        {
            CTIConfiguration.Instance.SQLServerInstance = cbxSQLInstance.Text;
            CTIConfiguration.Instance.DBName = tbxDBName.Text;
            CTIConfiguration.Instance.DBUser = tbxDBUser.Text;
            CTIConfiguration.Instance.DBPwd = tbxDBPwd.Text;
            CTIConfiguration.Instance.DBDSN = tbxDBDSN.Text;
            CTIConfiguration.Instance.DBStartupWaitingTime = (int)numStartupWaitingTime.Value;
        }

        /// <summary>
        /// Shared by every field except the startup wait box, so changing the wait time shows no
        /// warning.
        /// </summary>
        private void cbxAnyCtrl_TextChanged(object sender, EventArgs e)
        {
            m_checkedAfterChange = false;
            pbxWarning.Visible = true;
        }
    }
}
