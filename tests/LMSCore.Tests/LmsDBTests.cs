/*
 * Tests of LmsDB queries against the SQL Server on SQLSTANDIN_PORT. The constructor points the
 * shared CTIConfiguration at that server before each test. Each test adds its own rows through
 * Query, using fresh Guids and random numbers, so rows left by earlier runs do not match. It then
 * compares what LmsDB returns, or reads tables back through Query.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using LMSCore;
using LMSCore.DB;
using NordeNia;
using Xunit;

/// <summary>
/// LmsDB against the SQL Server stand-in, whose port .ci/run and ./test hand in as
/// SQLSTANDIN_PORT (stubs/SqlServerStandIn/start).
/// </summary>
public class LmsDBTests
{
    /// <summary>
    /// xUnit runs this before every test. It fails at once with instructions when the port is not
    /// set.
    /// </summary>
    public LmsDBTests()
    {
        string port = Environment.GetEnvironmentVariable("SQLSTANDIN_PORT");
        if (string.IsNullOrEmpty(port))
            throw new InvalidOperationException("SQLSTANDIN_PORT is not set: start stubs/SqlServerStandIn/start first.");
        CTIConfiguration.Instance.SQLServerInstance = "127.0.0.1," + port;
    }

    private static readonly Random s_random = new Random();

    /// <summary>A number no earlier run has used, so the tests also pass on a stand-in that keeps its rows.</summary>
    private static string NewNumber()
    {
        // Next(1000000, 9999999) gives 1000000 to 9999998, so every number is "4179" plus seven
        // digits, for example "41791234567".
        return "4179" + s_random.Next(1000000, 9999999);
    }

    private static List<object> Query(string sql, params object[] values)
    {
        List<object> result = new List<object>();
        using (SqlConnection connection = new SqlConnection(CTIConfiguration.Instance.ConnectionString))
        {
            connection.Open();
            SqlCommand command = new SqlCommand(sql, connection);
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("@p" + i, values[i]);
            using (SqlDataReader reader = command.ExecuteReader())
                while (reader.Read())
                    result.Add(reader.GetValue(0));
        }
        return result;
    }

    [Fact]
    public void SubscribersAreFoundByTheirNumber()
    {
        Guid mobSecEntry = Guid.NewGuid(), phoneEntry = Guid.NewGuid(), contactEntry = Guid.NewGuid();
        Guid mobSecSubscriber = Guid.NewGuid(), phoneSubscriber = Guid.NewGuid(), contactSubscriber = Guid.NewGuid();
        string cli = NewNumber();
        // Three translator entries for one CLI: two with Origin 1 and one with Origin 2.
        Query("INSERT INTO CLITranslator (ID, CLI, Origin) VALUES (@p0, @p3, 1), (@p1, @p3, 1), (@p2, @p3, 2)", mobSecEntry, phoneEntry, contactEntry, cli);
        // The MobSec and contact subscribers link to their entries through Phone3.
        Query("INSERT INTO SubscriberCore (ID, Change, Phone3) VALUES (@p0, 'I', @p1), (@p2, 'I', @p3)", mobSecSubscriber, mobSecEntry, contactSubscriber, contactEntry);
        // an older version of a row does not count
        Query("INSERT INTO SubscriberCore (ID, Change, Phone1) VALUES (@p0, 'I', @p1), (@p2, 'U', @p3)", phoneSubscriber, phoneEntry, Guid.NewGuid(), phoneEntry);
        Query("INSERT INTO SubscriberCore (ID, Change, Phone3) VALUES (@p0, 'U', @p1)", Guid.NewGuid(), phoneEntry);

        // The number is given with spaces and parentheses, e.g. "+41 (79) 1234567" for
        // "41791234567", and must still match. Only mobSecSubscriber is expected here. The general
        // lookup below expects mobSecSubscriber and phoneSubscriber, and neither includes
        // contactSubscriber, which links to the Origin 2 entry.
        Assert.Equal(new[] { mobSecSubscriber }, LmsDB.GetMobSecRelatedSubscribers("+41 (79) " + cli.Substring(4)));
        Assert.Equal(new[] { mobSecSubscriber, phoneSubscriber }.OrderBy(g => g), LmsDB.GetRelatedSubscribers("+41 79-" + cli.Substring(4)).OrderBy(g => g));
    }

    [Fact]
    public void StoreGPSInfoKeepsTheNewestPositionsOfTheNumber()
    {
        string cli = NewNumber(), other = NewNumber();
        // The first row has the oldest received time, so it is the one expected to be dropped.
        LmsDB.StoreGPSInfo(cli, "0", "0", 0, DateTime.MinValue, "", "", 2);
        LmsDB.StoreGPSInfo(other, "other", "0", 0, DateTime.MinValue, "", "", 2);
        for (int i = 1; i <= 3; i++)
        {
            // The 20 ms pause gives each row its own LastGPSReceivedTime, which the queries below
            // use to order the rows.
            Thread.Sleep(20);
            LmsDB.StoreGPSInfo(cli, i.ToString(), "8.5", 1.5f, new DateTime(2024, 5, 1, 12, 0, i), "80", "", 2);
        }

        // Only the two newest rows of this number remain ("3", "2"), and the other number's row is
        // kept.
        Assert.Equal(new object[] { "3", "2" }, Query("SELECT Latitude FROM MobSecLocationData WHERE CLI = @p0 ORDER BY LastGPSReceivedTime DESC", cli));
        Assert.Equal(new object[] { new DateTime(2024, 5, 1, 12, 0, 3) }, Query("SELECT TOP 1 LastGPSFixTime FROM MobSecLocationData WHERE CLI = @p0 ORDER BY LastGPSReceivedTime DESC", cli));
        Assert.Equal(new object[] { "other" }, Query("SELECT Latitude FROM MobSecLocationData WHERE CLI = @p0", other));
    }

    [Fact]
    public void RemoveMultipleIPTestCallDeletesTheOtherTestCallsOfTheDay()
    {
        Guid subscriber = Guid.NewGuid(), call = Guid.NewGuid(), otherCall = Guid.NewGuid();
        Guid yesterday = Guid.NewGuid(), otherEvent = Guid.NewGuid();
        string sql = "INSERT INTO HistoryEvents (ID, DateTimeStamp, RelatedSubscriber, EventCode) VALUES (@p0, @p1, @p2, @p3)";
        // call and otherCall are both today's events with code 1260 for one subscriber. yesterday
        // has the same code on another day, and otherEvent has another code today.
        Query(sql, call, DateTime.Now, subscriber, 1260);
        Query(sql, otherCall, DateTime.Now, subscriber, 1260);
        Query(sql, yesterday, DateTime.Now.AddDays(-1), subscriber, 1260);
        Query(sql, otherEvent, DateTime.Now, subscriber, 1001);
        Query("INSERT INTO HistoryDetails (ID) VALUES (@p0), (@p1)", call, otherCall);
        Query("INSERT INTO HistoryDetailsActions (HDA_HE_ID) VALUES (@p0)", otherCall);

        // Expected: otherCall is deleted together with its HistoryDetails and
        // HistoryDetailsActions rows, while call, yesterday and otherEvent stay.
        LmsDB.RemoveMultipleIPTestCall(call, subscriber);

        Assert.Equal(new object[] { call, yesterday, otherEvent }.OrderBy(g => g), Query("SELECT ID FROM HistoryEvents WHERE RelatedSubscriber = @p0", subscriber).OrderBy(g => g));
        Assert.Equal(new object[] { call }, Query("SELECT ID FROM HistoryDetails WHERE ID IN (@p0, @p1)", call, otherCall));
        Assert.Empty(Query("SELECT HDA_HE_ID FROM HistoryDetailsActions WHERE HDA_HE_ID = @p0", otherCall));
    }

    [Fact]
    public void IsSECForwardedNeedsTheSwitchAndTheEventsFlag()
    {
        // CallForwarding is emptied and then holds one active row, the switch that IsSECForwarded
        // checks.
        Query("DELETE FROM CallForwarding");
        Query("INSERT INTO CallForwarding (IsActive) VALUES (1)");
        // The rows are deleted first so that rows for these codes left by earlier runs cannot
        // change the result.
        Query("DELETE FROM SystemEventLabelsProperties WHERE EventCode IN (@p0, @p1)", (int)E_SYSTEM_EVENT_CODE.FALL_DETECTOR_ALARM, (int)E_SYSTEM_EVENT_CODE.BATTERY_LEVEL_STATUS);
        Query("INSERT INTO SystemEventLabelsProperties (EventCode, Forward) VALUES (@p0, 1), (@p1, 0)", (int)E_SYSTEM_EVENT_CODE.FALL_DETECTOR_ALARM, (int)E_SYSTEM_EVENT_CODE.BATTERY_LEVEL_STATUS);

        Assert.True(LmsDB.IsSECForwarded(E_SYSTEM_EVENT_CODE.FALL_DETECTOR_ALARM));
        Assert.False(LmsDB.IsSECForwarded(E_SYSTEM_EVENT_CODE.BATTERY_LEVEL_STATUS));
        // SEC_MOBSEC gets no Forward row in this test and is expected to read as not forwarded.
        Assert.False(LmsDB.IsSECForwarded(E_SYSTEM_EVENT_CODE.SEC_MOBSEC));

        // With the switch off, even a code whose Forward flag is set reads as not forwarded.
        Query("UPDATE CallForwarding SET IsActive = 0");
        Assert.False(LmsDB.IsSECForwarded(E_SYSTEM_EVENT_CODE.FALL_DETECTOR_ALARM));
    }

    [Fact]
    public void RelatedSubscriberFollowsTheDeviceAndButtonSlot()
    {
        Guid device = Guid.NewGuid(), first = Guid.NewGuid(), second = Guid.NewGuid();
        string idNumber = NewNumber();
        Query("INSERT INTO LocalDeviceCore (ID, Change, IDNumber) VALUES (@p0, 'I', @p1)", device, idNumber);
        // SEC_RADIO_BUTTON is expected to map to slot 1 and SEC_RADIO_BUTTON_02 to slot 2.
        // SEC_RADIO_BUTTON_03 finds no slot 3 row and gives Guid.Empty.
        Query("INSERT INTO LocalDeviceToSubscriber (LocalDeviceId, SubscriberId, Slot) VALUES (@p0, @p1, 1), (@p0, @p2, 2)", device, first, second);

        Guid found = LmsDB.GetRelatedDevice(idNumber);

        Assert.Equal(device, found);
        Assert.Equal(first, LmsDB.GetRelatedSubscriber(found, E_SYSTEM_EVENT_CODE.SEC_RADIO_BUTTON));
        Assert.Equal(second, LmsDB.GetRelatedSubscriber(found, E_SYSTEM_EVENT_CODE.SEC_RADIO_BUTTON_02));
        Assert.Equal(Guid.Empty, LmsDB.GetRelatedSubscriber(found, E_SYSTEM_EVENT_CODE.SEC_RADIO_BUTTON_03));
    }
}
