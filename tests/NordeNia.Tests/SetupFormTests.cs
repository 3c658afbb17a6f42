using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using NordeNia;
using Xunit;

public class SetupFormTests : ISchedulerSetup, ISMSSetup
{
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
        // The dialog saves the database values only after its connection test succeeded.
        CTIConfiguration.Instance.SQLServerInstance = "127.0.0.1," + Environment.GetEnvironmentVariable("SQLSTANDIN_PORT");
        using (SetupForm form = new SetupForm(this, this))
        {
            form.Show();
            Button check = Find<Button>(form, "btnCheckDBAccess");
            WaitFor(() => Find<TextBox>(form, "tbxDBConnectionStatus").Text == "DB connection success" && check.Enabled);

            Button startStop = Find<Button>(form, "buttonStartStop");
            Find<TabControl>(form, "tabSetup").SelectedTab = (TabPage)startStop.Parent;
            startStop.PerformClick();
            Assert.Equal("Running", Status);
            WaitFor(() => startStop.Text == "Stop");
            startStop.PerformClick();
            Assert.Equal("Stopped", Status);
            WaitFor(() => startStop.Text == "Start");

            Find<ComboBox>(form, "comboBoxLogLevel").SelectedIndex = 2;
            Find<TextBox>(form, "tbxSIPDomain").Text = "sip.example.test";
            Find<TextBox>(form, "tbxCountryCode").Text = "+47";
            Find<Button>(form, "btnOk").PerformClick();
        }

        Assert.Equal(2, m_logLevel);
        XDocument file = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CTI-Server.xml"));
        Assert.Equal("sip.example.test", file.Descendants("SCAIP.SCAIPServerSIPDomain").Single().Value);
        Assert.Equal("+47", file.Descendants("SMS.CountryCode").Single().Value);
        Assert.Equal("2", file.Descendants("Scheduler.LogLevel").Single().Value);
    }
}
