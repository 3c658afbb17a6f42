/*
 * Tests of the MobSecCallSupervision singleton with a proxy that records each call it receives.
 * Because the supervision keeps the first proxy, both tests share s_proxy and its list of records.
 * The timeout test filters out records of s_connectedCall, so the tests pass in either order.
 * Records are added and read under a lock on Calls, because the supervision can call the proxy
 * from other threads.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using LMSCore;
using LMSCore.MobSec;
using NordeNia;
using Xunit;

public class MobSecCallSupervisionTests
{
    /// <summary>
    /// The host's proxy; the supervision keeps the first one it is given, so all tests share it.
    /// </summary>
    private class Proxy : IMobSecProxy
    {
        public readonly List<string> Calls = new List<string>();
        public bool IsOnline() { return true; }
        public void CreateEventOnPI(Guid eventGuid, Guid subscriberGuid, int SEC, string dbFormattedCLI, string simPhoneNumber, bool forceSL) { Add("Subscriber", eventGuid, SEC, dbFormattedCLI); }
        public void CreateEventOnPI(Guid eventGuid, int SEC, string columnInfo, string dbFormattedCLI, bool forceSL) { Add("CLI", eventGuid, SEC, dbFormattedCLI + " " + forceSL); }
        public void CreateMultipleSubscriberEventOnPI(Guid eventGuid, int SEC, string dbFormattedCLI, string receivedCLI, bool forceSL) { Add("Multiple", eventGuid, SEC, dbFormattedCLI); }
        public void WriteHistoryDetail(Guid eventGuid, int SEC, string payload) { Add("History", eventGuid, SEC, payload); }
        public bool IsEventInUpperList(Guid eventGuid) { return false; }
        public string GetAnnouncementWavFile() { return ""; }
        /// <summary>
        /// Each record reads "kind id SEC text", for example "History &lt;guid&gt;
        /// BATTERY_LEVEL_STATUS 80%".
        /// </summary>
        private void Add(string kind, Guid id, int sec, string text) { lock (Calls) Calls.Add(kind + " " + id + " " + (E_SYSTEM_EVENT_CODE)sec + " " + text); }
    }

    private static readonly Proxy s_proxy = new Proxy();
    /// <summary>
    /// Static, so the timeout test can recognise and skip the other test's records.
    /// </summary>
    private static readonly Guid s_connectedCall = Guid.NewGuid();

    [Fact]
    public void TimeoutWritesHistoryAndCreatesMissingCallCase()
    {
        CTIConfiguration.Instance.MobSecVoiceConnectionTimeout = 1;
        MobSecCallSupervision.Instance.StartSupervision("+41 79 555 01", s_proxy, E_SYSTEM_EVENT_CODE.SEC_MOBSEC, E_SYSTEM_EVENT_CODE.CODE_1269_TP_POSITION_REQUESTED, "gps");

        string[] calls = null;
        // Polls up to 100 times at 200 ms, about 20 seconds, until three records of this
        // supervision exist.
        for (int i = 0; i < 100 && (calls == null || calls.Length < 3); i++)
        {
            Thread.Sleep(200);
            lock (s_proxy.Calls) calls = s_proxy.Calls.FindAll(c => !c.Contains(s_connectedCall.ToString())).ToArray();
        }
        Assert.Equal(3, calls.Length);
        // All three records must carry the event Guid that the first record shows.
        string parent = calls[0].Split(' ')[1];
        Assert.Equal("History " + parent + " SEC_MOBSEC ", calls[0]);
        Assert.Equal("History " + parent + " CODE_1269_TP_POSITION_REQUESTED gps", calls[1]);
        // "+41 79 555 01" comes out as "417955501", and the missing-call case is created with
        // forceSL true.
        Assert.Equal("CLI " + parent + " SEC_MOBSEC_MISSING_PHONE_CALL 417955501 True", calls[2]);
    }

    [Fact]
    public void ConnectedCallStoresDetailsUnderItsOwnEvent()
    {
        CTIConfiguration.Instance.MobSecVoiceConnectionTimeout = 30;
        Guid call = s_connectedCall;
        // Notifies 100000 unrelated calls before the supervision starts, so the lookup of "555 02"
        // has to find it among many entries.
        for (int i = 0; i < 100000; i++)
            MobSecCallSupervision.Instance.NotifyIncomingMobSecCall("555 1" + i, Guid.NewGuid());
        MobSecCallSupervision.Instance.StartSupervision("555 02", s_proxy, E_SYSTEM_EVENT_CODE.FALL_DETECTOR_ALARM, E_SYSTEM_EVENT_CODE.BATTERY_LEVEL_STATUS, "80%");

        // Returns the SEC of the supervised event, and the history detail is written under the
        // connected call's own Guid.
        int sec = MobSecCallSupervision.Instance.NotifyIncomingMobSecCall("555 02", call);

        Assert.Equal((int)E_SYSTEM_EVENT_CODE.FALL_DETECTOR_ALARM, sec);
        lock (s_proxy.Calls) Assert.Contains("History " + call + " BATTERY_LEVEL_STATUS 80%", s_proxy.Calls);
        Assert.Equal(call, MobSecCallSupervision.Instance.IsActiveMobSecCall("555 02"));
        // Other calls connect on another thread while this one ends.
        int connected = 0;
        Thread other = new Thread(() => { for (int i = 0; i < 100000; i++) { MobSecCallSupervision.Instance.NotifyIncomingMobSecCall("555 3" + i, Guid.NewGuid()); connected++; } });
        other.Start();
        while (connected == 0) Thread.Sleep(0);
        MobSecCallSupervision.Instance.NotifyEndCall(call);
        other.Join();
        Assert.Equal(Guid.Empty, MobSecCallSupervision.Instance.IsActiveMobSecCall("555 02"));
        // After the end, the call is no longer active but is still found as recent for its number.
        Assert.Equal(call, MobSecCallSupervision.Instance.IsRecentMobSecCall("555 02"));
    }
}
