/*
 * Tests of the carephone programming tool's settings model and main form, all built on a CMI 21
 * carephone and language 2057. The file tests write a settings file and open it again, refuse a
 * file of an unknown CMI, and check the English fallback and tab order of the repository. The
 * print tests check the sort order of step numbers. The form test checks the tab captions. Tests
 * that need files make their own temporary files and delete them at the end.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using HTS62_Programming_Tool;
using Xunit;

public class HTS62ProgrammingToolTests
{
    /// <summary>
    /// Joins the steps of every tab, in the order of the tab keys, into one list. The round-trip
    /// test reads byType[step.m_type] for each of them, so every step type of CMI 21 needs an entry
    /// there, or the lookup throws KeyNotFoundException.
    /// </summary>
    private static List<StepSubStepDefinition> AllSteps(HTSCarephoneManager manager)
    {
        return manager.GetTabs().Keys.SelectMany(tab => manager.GetStepsForTab(tab)).ToList();
    }

    [Fact]
    public void SavedSettingsFileOpensAgainWithTheSameValues()
    {
        // One value per step type of CMI 21, each in the form the type reads back.
        Dictionary<int, string> byType = new Dictionary<int, string>
        {
            { 1, "1" }, { 2, "0612#345" }, { 3, "4321" }, { 4, "7" }, { 5, "5" }, { 6, "00123" }, { 7, "000240" }, { 11, "4" }
        };
        // GetTempFileName creates an empty file, and SaveFile writes over it.
        string file = Path.GetTempFileName();
        HTSCarephoneManager manager = new HTSCarephoneManager(new HTSCarephone(21), "2057");
        foreach (StepSubStepDefinition step in AllSteps(manager))
            manager.AddSetting(step, byType[step.m_type]);
        manager.SaveFile(file);

        // A second, separate manager makes sure the values come from the file and not from the
        // first manager's memory.
        HTSCarephoneManager reopened = new HTSCarephoneManager(new HTSCarephone(21), "2057");
        reopened.OpenFile(file);

        // The CMI comes back from the file's own CMI record, not only from the carephone given to
        // the constructor.
        Assert.Equal(21, reopened.Carephone.Version.CMI);
        Assert.All(AllSteps(reopened), step => Assert.Equal(byType[step.m_type], reopened.GetValue(step)));
        File.Delete(file);
    }

    [Fact]
    public void FileOfUnknownCmiIsRefused()
    {
        string file = Path.GetTempFileName();
        // A lone CMI record for CMI 99 (0x63).
        File.WriteAllText(file, "68 05 05 68 08 04 01 85 63 F5 16\n");
        HTSCarephoneManager manager = new HTSCarephoneManager(new HTSCarephone(21), "2057");

        // Assert.Throws needs exactly the type Exception, so a derived exception type would fail
        // the test.
        Exception ex = Assert.Throws<Exception>(() => manager.OpenFile(file));

        Assert.Equal("Settings file not supported by this version.", ex.Message);
        // A refused file leaves the manager on the carephone version it had before.
        Assert.Equal(21, manager.Carephone.Version.CMI);
        File.Delete(file);
    }

    [Fact]
    public void RepositoryFallsBackToEnglishWhenTheLanguageIsAbsent()
    {
        // Language 1031 has no rows in the data, so tab names and step labels come out in English.
        HTSRepository repository = new HTSRepository(new HTSCarephone(21), "1031");

        Assert.Equal("General", repository.GetTabs()[1]);
        Assert.Equal("Unit identity number", repository.GetStepsForTab(1)[0].m_label);

        HTSCarephone fiveTabs = new HTSCarephone(21);
        fiveTabs.TabsDataFile = Path.GetTempFileName();
        File.WriteAllLines(fiveTabs.TabsDataFile, new[] { "1;A;2057", "2;B;2057", "3;C;2057", "4;D;2057", "5;E;2057" });
        // For a tabs file listing tabs 1 to 5 in order, GetTabs returns the keys as 1, 4, 2, 5, 3,
        // and this test fixes that order.
        Assert.Equal(new[] { 1, 4, 2, 5, 3 }, new HTSRepository(fiveTabs, "2057").GetTabs().Keys);
        File.Delete(fiveTabs.TabsDataFile);
    }

    [Fact]
    public void PrintPutsSubStepZeroLastInsideGroups1_8_9_11_12()
    {
        StepPrintDetailList list = new StepPrintDetailList();
        // Each number is a group followed by one sub-step digit, so 80 is group 8, sub-step 0, and
        // 81 is group 8, sub-step 1.
        foreach (int number in new[] { 10, 11, 20, 21, 80, 81, 90, 91, 110, 111, 120, 121 })
            list.AddValue(new StepSubStepDefinition { m_step = number, m_label = "s" + number }, "1");

        list.Sort();

        // In groups 1, 8, 9, 11 and 12, sub-step 1 comes before sub-step 0, for example 11 then 10
        // and 121 then 120. Group 2 keeps the plain order 20, 21.
        Assert.Equal(new[] { 11, 10, 20, 21, 81, 80, 91, 90, 111, 110, 121, 120 }, list.Steps.Select(s => s.Number));
        // An entry compared with itself must give 0.
        Assert.Equal(0, list.Steps[1].CompareTo(list.Steps[1]));
    }

    [Fact]
    public void MainFormShowsTheSevenTabsOfCmi21()
    {
        // LCID 2057 selects the English captions that the assertion expects.
        Thread.CurrentThread.CurrentCulture = new CultureInfo(2057);
        using (MainForm form = new MainForm())
        {
            form.Show();
            // Lets queued window messages run before the controls are searched.
            Application.DoEvents();
            TabControl tabs = Find<TabControl>(form).Single();

            Assert.Equal(new[] { "General", "Radio triggers", "Phone numbers", "Audio", "Network", "Alarms", "Timers" },
                tabs.TabPages.Cast<TabPage>().Select(page => page.Text));
        }
    }

    /// <summary>
    /// Walks the whole control tree depth first and yields each control of type T, with a parent
    /// before its own children.
    /// </summary>
    private static IEnumerable<T> Find<T>(Control parent) where T : Control
    {
        foreach (Control child in parent.Controls)
        {
            if (child is T)
                yield return (T)child;
            foreach (T inner in Find<T>(child))
                yield return inner;
        }
    }
}
