/*
 * Serial command tests against a unit process that the constructor starts with stubs/unit/start
 * for every test, because xUnit builds a new instance for each test method. That process answers
 * on COM61 and writes each command line it receives to m_log. The tests check replies through the
 * shared SerialController, SerialShell or FormReflash, and check what was sent by reading the log.
 * Dispose closes the controller, kills the unit process and deletes the port link, the flash file
 * and the log.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using HTS62_Programming_Tool;
using Xunit;

// Runs against the unit stand-in (stubs/unit), linked as COM61 in the working folder, and the
// bootloader stand-in, whose flash is COM61.flash there. Mono needs the serial-line stand-in
// preloaded (LD_PRELOAD, as printed by stubs/unit/start).
public class SerialTests : IDisposable
{
    /// <summary>
    /// Also the name of the link and of the flash file ("COM61.flash") in the working folder, which
    /// Dispose deletes.
    /// </summary>
    const string Port = "COM61";
    readonly string m_log = Path.GetTempFileName();
    readonly int m_unit;

    public SerialTests()
    {
        string root = Path.GetDirectoryName(typeof(SerialTests).Assembly.Location);
        // Climbs from the test assembly's folder to the first ancestor that holds stubs/unit. If
        // none has it, GetDirectoryName returns null at the root and Path.Combine throws.
        while (!Directory.Exists(Path.Combine(root, "stubs", "unit")))
            root = Path.GetDirectoryName(root);
        // Arguments are port, working folder, version, CMI, build and log path. 6.20 and 0x15
        // (decimal 21) come back as the version and CMI asserted below, and build 1.0.3 comes back
        // as "103".
        ProcessStartInfo start = new ProcessStartInfo("bash", string.Format("\"{0}\" {1} . 6.20 0x15 1.0.3 \"{2}\"",
            Path.Combine(root, "stubs", "unit", "start"), Port, m_log));
        start.UseShellExecute = false;
        start.RedirectStandardOutput = true;
        using (Process process = Process.Start(start))
        {
            // ReadToEnd blocks until the script closes its output. The unit keeps running after
            // the script exits, so its pid is taken from the "UNIT_PID=" line for Dispose to kill.
            m_unit = int.Parse(Regex.Match(process.StandardOutput.ReadToEnd(), @"UNIT_PID=(\d+)").Groups[1].Value);
            process.WaitForExit();
        }
        // SerialController is a single shared instance, so setting the port here affects every
        // later command in the test.
        SerialController.Instance.COMPort = Port;
    }

    public void Dispose()
    {
        SerialController.Instance.Close();
        Process.GetProcessById(m_unit).Kill();
        File.Delete(Port);
        File.Delete(Port + ".flash");
        File.Delete(m_log);
    }

    [Fact]
    public void VerCommandReadsVersionBuildAndCmi()
    {
        VerCommand ver = new VerCommand();

        Assert.True(SerialController.Instance.ExecuteCmd(ver));

        Assert.Equal("6.20", ver.HTSProduct.Version);
        Assert.Equal("103", ver.HTSProduct.Build);
        Assert.Equal(21, ver.HTSProduct.CMI);
        // The CMI can also be derived from the version text alone, as with older units: "A2.06"
        // gives 14 and "A2.07" gives 16.
        Assert.True(ver.HTSProduct.IsProgrammableWithSerial);
        // Older units answer with their version only.
        Assert.Equal(14, new HTSVersion("A2.06").CMI);
        Assert.Equal(16, new HTSVersion("A2.07").CMI);
    }

    [Fact]
    public void SetDateTimeCommandSendsTodaysDateAndTheTime()
    {
        SerialController.Instance.ExecuteCmd(new SetDateTimeCommand());
        // Taken after the command was sent, so the time the unit logged is at most this moment.
        DateTime now = DateTime.Now;

        string[] sent = File.ReadAllLines(m_log);
        // Day, month and year are sent unpadded and in that order.
        Assert.Equal(string.Format("setdate {0} {1} {2}", now.Day, now.Month, now.Year), sent[0]);
        int[] time = sent[1].Replace("settime ", "").Split(' ').Select(int.Parse).ToArray();
        // The logged time of day must fall between 0 and 3 seconds before now.
        Assert.InRange((now - now.Date.Add(new TimeSpan(time[0], time[1], time[2]))).TotalSeconds, 0, 3);
    }

    [Fact]
    public void WaitForHTSToBeReadyWaitsWhileTheUnitBoots()
    {
        using (SerialShell shell = new SerialShell())
        {
            shell.Open(Port, 57600, 3);
            shell.SendReset();
            Stopwatch watch = Stopwatch.StartNew();

            // Waits for up to 10 (the timeout argument) while the unit boots. An elapsed time of 1
            // to 5 seconds shows that it waited and did not return at once.
            shell.WaitForHTSToBeReady(10);

            Assert.InRange(watch.ElapsedMilliseconds, 1000, 5000);
        }
    }

    [Fact]
    public void WaitForHTSToBeReadyThrowsWhenTheUnitStillBoots()
    {
        using (SerialShell shell = new SerialShell())
        {
            shell.Open(Port, 57600, 3);
            shell.SendReset();

            // A timeout of 1 ends before the boot that follows the reset is over, so the call
            // throws instead of returning.
            Exception ex = Assert.Throws<Exception>(() => shell.WaitForHTSToBeReady(1));

            Assert.Equal("HTS Not ready. Still in booting state!", ex.Message);
        }
    }

    [Fact]
    public void AutomaticReflashWritesTheImageAndClearsTheUnit()
    {
        // "HTS62 test image" at the start of flash, then the end record.
        string image = Path.Combine(Path.GetTempPath(), "HTS62_test.s19");
        // An S3 data record at the start of flash and the S7 end record that closes the image.
        File.WriteAllLines(image, new[] { "S315080000004854533632207465737420696D61676588", "S70508000000F2" });
        bool successful;
        using (FormReflash form = new FormReflash(Port, true, new HTSCarephone(21)))
        using (Timer closeDialogs = new Timer())
        {
            // A message box (an error on the way) is closed, so the click returns and the test fails.
            closeDialogs.Interval = 500;
            // Ticks arrive through the message loop that a message box also runs, so any form
            // other than the reflash form is closed within about half a second, even during the
            // click.
            closeDialogs.Tick += delegate
            {
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
                    dialog.Close();
            };
            closeDialogs.Start();
            form.Show();
            Find<TextBox>(form, "tbxFilename").Text = image;

            // The result is read right after the click, so the test expects the click to carry out
            // the whole reflash before it returns.
            Find<Button>(form, "btnNext").PerformClick();

            successful = form.Controls.Find("ReflashInfo", true).Cast<ReflashInfo>().Any(page => page.IsReflashSuccessful);
            form.Close();
        }
        File.Delete(image);

        Assert.True(successful);
        // The first 16 bytes of the flash file must be the image's text.
        Assert.Equal("HTS62 test image", Encoding.ASCII.GetString(File.ReadAllBytes(Port + ".flash"), 0, 16));
        // Empty lines and "sysstat" polls are left out, so only the order of the reflash commands
        // is compared.
        Assert.Equal(new[] { "reflash serial", "clearusermsg", "resethts" }, File.ReadAllLines(m_log).Where(line => line.Length > 0 && line != "sysstat"));
    }

    /// <summary>
    /// Searches the whole control tree by name and throws unless exactly one control matches.
    /// </summary>
    private static T Find<T>(Control parent, string name) where T : Control
    {
        return (T)parent.Controls.Find(name, true).Single();
    }
}
