/*
 * Tests of the setup dialog. The test class is itself the host: it is passed to SetupForm as both
 * scheduler and SMS setup, and it records the status and log level the dialog sets. The first test
 * checks the connection test, start and stop, and what OK writes. The second test closes the
 * dialog while a connection test waits on a server that never answers. WaitFor runs the message
 * loop while it polls, so the dialog's background work can report back.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Xml.Linq;
using NordeNia;
using Xunit;

public class SetupFormTests : ISchedulerSetup, ISMSSetup
{
    /// <summary>
    /// -1 means SetLogLevel was never called.
    /// </summary>
    private int m_logLevel = -1;

    public string Status { get; private set; } = "Stopped";
    public bool HEDStatus { get { return false; } }
    public void Start() { Status = "Running"; }
    public void Stop() { Status = "Stopped"; }
    public void SetLogLevel(int level) { m_logLevel = level; }

    private static T Find<T>(Control form, string name) where T : Control
    {
        return (T)form.Controls.Find(name, true).Single();
    }

    /// <summary>
    /// Polls for up to 20 seconds and runs queued messages between checks. The final assert fails
    /// the test if the condition never came true.
    /// </summary>
    private static void WaitFor(Func<bool> condition)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition() && watch.ElapsedMilliseconds < 20000)
        {
            Application.DoEvents();
            System.Threading.Thread.Sleep(20);
        }
        Assert.True(condition());
    }

    [Fact]
    public void OkAppliesLogLevelToHostAndValuesToFileAndStartStopFollowsHost()
    {
        // The database values the dialog must load once a newly typed instance has been tested.
        string instance = "127.0.0.1," + Environment.GetEnvironmentVariable("SQLSTANDIN_PORT");
        CTIConfiguration.Instance.SQLServerInstance = instance;
        // Rows go in through the reachable instance, so the dialog has an organization and a set
        // flag to load.
        DatabaseTests.Execute("INSERT INTO VirtualPrivateDatabase (VPDID, VPDname) VALUES (@p0, 'Setup')", Guid.NewGuid());
        DBConfigHelper.SQLConnection = CTIConfiguration.Instance.ConnectionString;
        DBConfigHelper.WriteMetaInfoValue("BRActiveSubscribers", true.ToString());
        // The stored instance reaches no server.
        CTIConfiguration.Instance.SQLServerInstance = "127.0.0.1,1";
        using (SetupForm form = new SetupForm(this, this))
        {
            int successes = 0;
            Find<DatabaseConfig>(form, "dbConfig").OnDBConnectionTestSuccess += () => successes++;
            form.Show();
            Button check = Find<Button>(form, "btnCheckDBAccess");
            TextBox status = Find<TextBox>(form, "tbxDBConnectionStatus");
            // The button is enabled again only when a test has finished.
            WaitFor(() => status.Text.StartsWith("SQL Client connection failed") && check.Enabled);

            Find<ComboBox>(form, "cbxSQLInstance").Text = instance;
            ComboBox organizations = Find<ComboBox>(form, "cbxMainOrganization");
            // A second test must load the same number of organizations again, not add them to the
            // list twice.
            for (int test = 1; test <= 2; test++)
            {
                check.PerformClick();
                WaitFor(() => successes == test && check.Enabled);
                Assert.Equal("DB connection success", status.Text);
                Assert.Equal(CheckState.Checked, Find<CheckBox>(form, "cbxBRActiveSubscribers").CheckState);
                Assert.Equal(DBConfigHelper.GetAvailableOrganizations().Count, organizations.Items.Count);
            }

            Button startStop = Find<Button>(form, "buttonStartStop");
            // The start/stop button's parent is its tab page, and that page is made the selected
            // tab before the click.
            Find<TabControl>(form, "tabSetup").SelectedTab = (TabPage)startStop.Parent;
            startStop.PerformClick();
            Assert.Equal("Running", Status);
            // Status changes at once, while the button text follows afterwards.
            WaitFor(() => startStop.Text == "Stop");
            startStop.PerformClick();
            Assert.Equal("Stopped", Status);
            WaitFor(() => startStop.Text == "Start");

            Find<ComboBox>(form, "comboBoxLogLevel").SelectedIndex = 2;
            Find<TextBox>(form, "tbxSIPDomain").Text = "sip.example.test";
            // The SIP password box hides what is typed.
            Assert.NotEqual('\0', Find<TextBox>(form, "tbxSIPAuthenticationPassword").PasswordChar);
            Find<TextBox>(form, "tbxCountryCode").Text = "+47";
            // OK must pass the log level to the host and write the changed values to
            // CTI-Server.xml.
            Find<Button>(form, "btnOk").PerformClick();
        }

        Assert.Equal(2, m_logLevel);
        XDocument file = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CTI-Server.xml"));
        Assert.Equal("sip.example.test", file.Descendants("SCAIP.SCAIPServerSIPDomain").Single().Value);
        Assert.Equal("+47", file.Descendants("SMS.CountryCode").Single().Value);
        Assert.Equal("2", file.Descendants("Scheduler.LogLevel").Single().Value);
        // The instance typed into the dialog is saved, not the unreachable one that was stored
        // earlier.
        Assert.Equal(instance, file.Descendants("DB.SQLServerInstance").Single().Value);
    }

    [Fact]
    public void ClosingTheDialogDuringAConnectionTestLeavesTheHostRunning()
    {
        // A server that takes the connection and answers only once the dialog is closed.
        TcpListener server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        CTIConfiguration.Instance.SQLServerInstance = "127.0.0.1," + ((IPEndPoint)server.LocalEndpoint).Port;
        SetupForm form = new SetupForm(this, this);
        form.Show();
        WaitFor(() => server.Pending());
        // The connection is accepted and never answered. The dialog is disposed while its test
        // still waits.
        using (Socket client = server.AcceptSocket())
            form.Dispose();
        // The test now fails on its worker thread, which must not report to the closed dialog.
        System.Threading.Thread.Sleep(1000);
        server.Stop();
    }
}
