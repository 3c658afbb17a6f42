/*
 * A console host that takes the CTI server's part: one object serves as scheduler, SMS manager and
 * MobSec proxy, and Main picks a command from the first argument. "setup" can print the database
 * check first, then opens the setup dialog with the host passed for both arguments. "mobsec"
 * starts call supervision for a caller ID, then either reports a connected call at once or waits
 * for a case to be created. "parse" decodes one message in a named protocol and prints its event
 * code, GPS fix and battery level. Any other input prints the usage line and returns 2.
 */
using System;
using System.Threading;
using LMSCore;
using LMSCore.MobSec;
using NordeNia;
using ProtocolUtilities.common;
using ProtocolUtilities.EvbeNor;
using ProtocolUtilities.Telralix680;
using ProtocolUtilities.Twig;

/// <summary>
/// The host's part for the CTI server libraries: it hands in a scheduler, an SMS manager and a
/// MobSec proxy, and calls the libraries as a CTI server does.
/// </summary>
public class HostExample : ISchedulerSetup, ISMSSetup, IMobSecProxy
{
    /// <summary>
    /// Starts unset. Each case-creating callback sets it, and the mobsec timeout path waits on it
    /// to choose the exit code.
    /// </summary>
    private readonly ManualResetEvent m_caseCreated = new ManualResetEvent(false);

    public string Status { get; private set; } = "Stopped";
    public bool HEDStatus { get { return false; } }
    public void Start() { Status = "Running"; Console.WriteLine("Scheduler started"); }
    public void Stop() { Status = "Stopped"; Console.WriteLine("Scheduler stopped"); }
    public void SetLogLevel(int level) { Console.WriteLine("Scheduler log level " + level); }

    public bool IsOnline() { return true; }
    public void CreateEventOnPI(Guid eventGuid, Guid subscriberGuid, int SEC, string dbFormattedCLI, string simPhoneNumber, bool forceSL)
    {
        Console.WriteLine("CreateEventOnPI {0} subscriber {1} {2} {3} {4} SL={5}", eventGuid, subscriberGuid, (E_SYSTEM_EVENT_CODE)SEC, dbFormattedCLI, simPhoneNumber, forceSL);
        m_caseCreated.Set();
    }
    public void CreateEventOnPI(Guid eventGuid, int SEC, string columnInfo, string dbFormattedCLI, bool forceSL)
    {
        Console.WriteLine("CreateEventOnPI {0} {1} {2} {3} SL={4}", eventGuid, (E_SYSTEM_EVENT_CODE)SEC, columnInfo, dbFormattedCLI, forceSL);
        m_caseCreated.Set();
    }
    public void CreateMultipleSubscriberEventOnPI(Guid eventGuid, int SEC, string dbFormattedCLI, string receivedCLI, bool forceSL)
    {
        Console.WriteLine("CreateMultipleSubscriberEventOnPI {0} {1} {2} {3} SL={4}", eventGuid, (E_SYSTEM_EVENT_CODE)SEC, dbFormattedCLI, receivedCLI, forceSL);
        m_caseCreated.Set();
    }
    public void WriteHistoryDetail(Guid eventGuid, int SEC, string payload)
    {
        Console.WriteLine("WriteHistoryDetail {0} {1} {2}", eventGuid, (E_SYSTEM_EVENT_CODE)SEC, payload);
    }
    public bool IsEventInUpperList(Guid eventGuid) { return false; }
    public string GetAnnouncementWavFile() { return ""; }

    /// <summary>
    /// Windows Forms needs a single-threaded apartment for the dialog that the setup command opens.
    /// </summary>
    [STAThread]
    public static int Main(string[] args)
    {
        HostExample host = new HostExample();
        // With no arguments the command is empty, so it falls through to the usage line.
        string command = args.Length > 0 ? args[0] : "";
        if (command == "setup")
        {
            // --checkdb is only recognised as the second argument.
            if (args.Length > 1 && args[1] == "--checkdb")
                Console.WriteLine("CheckDBConnection: " + CTIConfiguration.Instance.CheckDBConnection());
            CTIConfiguration.Instance.EditSetup(host, host);
            return 0;
        }
        if (command == "mobsec" && args.Length > 1)
        {
            string cli = args[1];
            // The host is the object passed in here, so the wait below relies on one of its
            // case-creating callbacks being called.
            MobSecCallSupervision.Instance.StartSupervision(cli, host, E_SYSTEM_EVENT_CODE.SEC_MOBSEC, E_SYSTEM_EVENT_CODE.SEC_RADIO_BUTTON, "example");
            Console.WriteLine("Supervising {0} for {1} s", cli, CTIConfiguration.Instance.MobSecVoiceConnectionTimeout);
            // Without --connect, the process waits for the supervision timeout plus 60 seconds (a
            // 30 s timeout gives a 90,000 ms wait) and exits 1 if no case was created.
            if (args.Length > 2 && args[2] == "--connect")
            {
                Guid call = Guid.NewGuid();
                // The returned event code is printed, and the process exits 0 without waiting for
                // a case.
                int sec = MobSecCallSupervision.Instance.NotifyIncomingMobSecCall(cli, call);
                Console.WriteLine("Call {0} connected: {1}", call, (E_SYSTEM_EVENT_CODE)sec);
                return 0;
            }
            // The timeout path looks the caller up in the database before the case is created.
            return host.m_caseCreated.WaitOne((CTIConfiguration.Instance.MobSecVoiceConnectionTimeout + 60) * 1000) ? 0 : 1;
        }
        // With fewer than three arguments, parse falls through to the usage line.
        if (command == "parse" && args.Length > 2)
        {
            if (args[1] == "telralix")
            {
                TelralixIPParser parser = new TelralixIPParser();
                if (!parser.ParseIPMessage(args[2]))
                {
                    Console.WriteLine("Not a Telralix IP message");
                    return 1;
                }
                // Every alarm is printed, then only the most recent GPS fix.
                TelralixIPMessage message = parser.GetTelralixIPMessage();
                foreach (TelralixAlarm alarm in message.Alarms)
                    Console.WriteLine("Event code: {0} ({1})", alarm.EventCode, alarm);
                Print(message.GetMostRecentGPSData(), message.BatteryLevel);
                return 0;
            }
            // An unknown protocol name gives null, which leads to the usage line and exit code 2.
            // The cast on the last branch gives the chain of conditionals a common type.
            ISMSProtocol sms = args[1] == "twig" ? new TwigSMS(args[2], DateTime.Now)
                : args[1] == "neatnemo" ? new NeatNemoSMS(args[2], DateTime.Now)
                : args[1] == "evbenor" ? (ISMSProtocol)new EvbeNorSMSDE(args[2], DateTime.Now) : null;
            if (sms != null)
            {
                Console.WriteLine("Event code: {0}", sms.GetSystemEventCode());
                Print(sms.GetGPSData(), sms.GetBatteryLevel());
                return 0;
            }
        }
        Console.WriteLine("Usage: HostExample setup [--checkdb] | mobsec CLI [--connect] | parse twig|neatnemo|evbenor|telralix MESSAGE");
        return 2;
    }

    private static void Print(GPSData gps, string battery)
    {
        // A null fix is skipped, but the battery line is always printed.
        if (gps != null)
            Console.WriteLine("GPS: {0} {1} at {2}, speed {3}, {4} satellites", gps.Latitude, gps.Longitude, gps.Time, gps.Speed, gps.Sat);
        Console.WriteLine("Battery: {0}", battery);
    }
}
