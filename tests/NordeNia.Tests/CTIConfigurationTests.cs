/*
 * Tests of the configuration singleton through its file CTI-Server.xml next to the test assembly.
 * Stored loads the file fresh on every call, so the assertions see what was written to disk and
 * not what is held in memory. Each test puts back the values it changes.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NordeNia;
using Xunit;

public class CTIConfigurationTests
{
    private static readonly string File = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CTI-Server.xml");

    /// <summary>
    /// Single throws unless the file has exactly one element with that tag.
    /// </summary>
    private static XElement Stored(string tag)
    {
        return XDocument.Load(File).Descendants(tag).Single();
    }

    [Fact]
    public void DefaultsAreWrittenAndChangedValuesReadBack()
    {
        CTIConfiguration config = CTIConfiguration.Instance;

        Assert.Equal("ISA-LMS-5xx", Stored("DB.DSN").Value);
        Assert.Equal("ISA_LMS_V5_E", Stored("DB.Name").Value);

        int old = config.MobSecVoiceConnectionTimeout;
        config.MobSecVoiceConnectionTimeout = old + 7;
        // A change through the setter is in the file at once.
        Assert.Equal((old + 7).ToString(), Stored("MobSec.VoiceConnectionTimeout_s").Value);
        Assert.Equal(old + 7, config.MobSecVoiceConnectionTimeout);
        config.MobSecVoiceConnectionTimeout = old;
    }

    [Fact]
    public void BadStoredTextIsReportedWithKeyAndFile()
    {
        CTIConfiguration config = CTIConfiguration.Instance;
        int old = config.SchedulerLogLevel;
        XDocument doc = XDocument.Load(File);
        // "high" is not a number, so reading the value must fail.
        doc.Descendants("Scheduler.LogLevel").Single().Value = "high";
        doc.Save(File);
        try
        {
            // The error names the key and asks for a manual edit of the file.
            Exception ex = Assert.ThrowsAny<Exception>(() => config.SchedulerLogLevel);
            Assert.Contains("Scheduler.LogLevel", ex.Message);
            Assert.Contains("Please edit file manually", ex.Message);
        }
        finally
        {
            // Writing through the setter puts a valid number back into the file.
            config.SchedulerLogLevel = old;
        }

        // A file that is no longer XML is reported, and a change does not replace it.
        string good = System.IO.File.ReadAllText(File);
        // Cutting the text in half leaves a file that is no longer well-formed XML.
        string broken = good.Substring(0, good.Length / 2);
        System.IO.File.WriteAllText(File, broken);
        try
        {
            config.SchedulerLogLevel = old + 1;
            // The setter leaves the broken file exactly as it was.
            Assert.Equal(broken, System.IO.File.ReadAllText(File));
            Assert.Contains("Please edit file manually", Assert.ThrowsAny<Exception>(() => config.SchedulerLogLevel).Message);
        }
        finally
        {
            System.IO.File.WriteAllText(File, good);
        }
    }
}
