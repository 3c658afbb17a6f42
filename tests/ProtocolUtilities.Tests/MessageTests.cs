/*
 * Parses sample messages from several tracker and alarm protocols and checks the decoded event
 * codes, battery levels, positions and times. Each test builds one parser or message object from a
 * literal string and reads it back through getters. The BS8521 parser needs DefineType for a step
 * before ParseXML keeps its value. Expected times are written in UTC through a helper and compared
 * as local time.
 */
using System;
using System.Linq;
using LMSCore;
using ProtocolUtilities.BS8521;
using ProtocolUtilities.common;
using ProtocolUtilities.EvbeNor;
using ProtocolUtilities.Telralix680;
using ProtocolUtilities.Twig;
using Xunit;

public class MessageTests
{
    /// <summary>
    /// The parsed GPS times are compared as local DateTime values, so a UTC wall-clock time is
    /// converted to the machine's zone first.
    /// </summary>
    private static DateTime Utc(int y, int mo, int d, int h, int mi)
    {
        return new DateTime(y, mo, d, h, mi, 0, DateTimeKind.Utc).ToLocalTime();
    }

    [Fact]
    public void TelralixIpMessageGivesAlarmsAndTheNewestPosition()
    {
        TelralixIPParser parser = new TelralixIPParser();
        // A body with only a trx tag is rejected, and ParseIPMessage reports that by returning
        // false rather than throwing.
        Assert.False(parser.ParseIPMessage("<trx>1<\\trx>"));
        // Closing tags use a backslash. Each &a1 or &a2 alarm block is followed by its own lat,
        // lon and time, giving two positions in one message.
        Assert.True(parser.ParseIPMessage(
            " <Body&><trx>680123<\\trx><sim>+4917012345<\\sim><imei>35123<\\imei><volt>0375<\\volt>" +
            "<&a1>110001<\\&a1><lat>52.52000<\\lat><lon>13.40500<\\lon><time>230102101500<\\time><sat>7<\\sat><spe>12.9<\\spe>" +
            "<&a2>310601<\\&a2><lat>48.1<\\lat><lon>11.5<\\lon><time>230102090000<\\time><\\Body&>\r\n"));

        TelralixIPMessage message = parser.GetTelralixIPMessage();
        Assert.Equal("680123", message.DeviceID);
        Assert.Equal("+4917012345", message.SimPhone);
        // The volt field 0375 comes back with its leading zero dropped.
        Assert.Equal("375", message.BatteryLevel);
        Assert.Equal(new[] { "Alert button", "Zone Alarm In" }, message.Alarms.Select(a => a.ToString()));

        // Of the two positions, the one stamped 10:15 is chosen over the one at 09:00.
        GPSData gps = message.GetMostRecentGPSData();
        Assert.Equal("52.52000", gps.Latitude);
        Assert.Equal("13.40500", gps.Longitude);
        // The time field 230102101500 is read as yymmddHHMMSS in UTC, which gives 2023-01-02
        // 10:15.
        Assert.Equal(Utc(2023, 1, 2, 10, 15), gps.Time);
        Assert.Equal(7, gps.Sat);
        // The speed 12.9 comes back as 12, so the fraction is cut off rather than rounded.
        Assert.Equal(12, gps.Speed);
    }

    [Fact]
    public void TwigEmergencySms()
    {
        // Fields are separated by underscores, and coordinates are degrees.minutes.seconds. For
        // example, N48.51.24 gives 48 + 51/60 + 24/3600 = 48.856667, written with five decimals as
        // 48.85667.
        TwigSMS sms = new TwigSMS("!EMG_T1_V2_045%_4_x_N48.51.24_W2.21.0_27.08.2014_12:49:00_45km/h", DateTime.Now);
        Assert.Equal(1001, (int)sms.GetSystemEventCode());
        Assert.True(sms.IsSpeakListen());
        Assert.Equal("?EMG", sms.GetSMSResponse());
        Assert.Equal("45", sms.GetBatteryLevel());
        Assert.Equal("48.85667", sms.GetGPSData().Latitude);
        Assert.Equal("-2.35000", sms.GetGPSData().Longitude);  // west of Greenwich: -(2 + 21/60)
        Assert.Equal(45, sms.GetGPSData().Speed);
        // Assert.Throws needs the exact type, so a malformed text must raise a plain Exception,
        // not a subclass.
        Assert.Throws<Exception>(() => new TwigSMS("HELLO_1", DateTime.Now));
    }

    [Fact]
    public void NeatNemoEmergencySms()
    {
        // NeatNemo seconds carry a decimal comma and the hemisphere sets the sign. S33.52.4,8
        // gives -(33 + 52/60 + 4.8/3600) = -33.868, and E151.12.26,4 gives 151 + 12/60 + 26.4/3600
        // = 151.20733. The speed field "30 km/h" still parses although it has a space.
        NeatNemoSMS sms = new NeatNemoSMS("!EMG_T1_V2_085%_4_x_S33.52.4,8_E151.12.26,4_27.08.2014_12:49:00_30 km/h_04_end", DateTime.Now);
        Assert.Equal(E_SYSTEM_EVENT_CODE.CODE_1002_FRONTEND_SC_ARM, sms.GetSystemEventCode());
        Assert.Equal(E_SMS_BEHAVIOR_TYPE.STANDALONE_EVENT, sms.GetBehaviorType());
        Assert.Equal("85", sms.GetBatteryLevel());
        Assert.Equal("-33.86800", sms.GetGPSData().Latitude);
        Assert.Equal("151.20733", sms.GetGPSData().Longitude);
        Assert.Equal(Utc(2014, 8, 27, 12, 49), sms.GetGPSData().Time);
        Assert.Equal(30, sms.GetGPSData().Speed);
    }

    [Fact]
    public void EvbeNorSosSmsWithLastPosition()
    {
        // The body holds a header, a map link whose lat and lon query values become the position,
        // a yyyyMMddHHmmss timestamp and a closing C. The C is reported as "In Cradle".
        EvbeNorSMSDE sms = new EvbeNorSMSDE(
            "SOS - Mit Tracking\nLetzte Position:\n\nhttp://maps.blackberry.com/?lat=52.66671&lon=13.35198&label=Position\n\n\n20140827124900\nC\n",
            DateTime.Now);
        Assert.Equal(E_SYSTEM_EVENT_CODE.EMERGENCY_BUTTON_PUSHED_MAX_LEVEL, sms.GetSystemEventCode());
        Assert.True(sms.IsSpeakListen());
        Assert.Equal("In Cradle", sms.GetLocationInformation());
        Assert.Equal("52.66671", sms.GetGPSData().Latitude);
        Assert.Equal("13.35198", sms.GetGPSData().Longitude);
        Assert.Equal(Utc(2014, 8, 27, 12, 49), sms.GetGPSData().Time);

        // The second link form puts the coordinates after q=loc: and keeps all their digits as
        // written, not rounded to five.
        EvbeNorSMSDE android = new EvbeNorSMSDE(
            "SOS - Mit Tracking\nLetzte Position:\n\nhttps://maps.google.com/maps?q=loc:52.646668,13.3531&z=17&hl=de&t=m\n\n\n20140827124900\nC\n",
            DateTime.Now);
        Assert.Equal("52.646668", android.GetGPSData().Latitude);
        Assert.Equal("13.3531", android.GetGPSData().Longitude);

        // An end message is not a new event; it reattaches to the event already open.
        EvbeNorSMSDE end = new EvbeNorSMSDE("SOS - Ende\n", DateTime.Now);
        Assert.Equal(E_SMS_BEHAVIOR_TYPE.REATTACH_TO_EXISTING_EVENT, end.GetBehaviorType());
    }

    [Fact]
    public void Bs8521ValuesAreTypedAndHashRemovesThem()
    {
        // Steps 12 to 14 get types before parsing, while step 15 is never defined.
        BS8521Parser parser = new BS8521Parser();
        parser.DefineType(12, 0, 3);
        parser.DefineType(13, 0, 6);
        parser.DefineType(14, 0, 1);
        // 007 for step 12 comes back as 7. Step 15, which has no defined type, and abc for step 14
        // do not appear in the final values.
        parser.ParseXML("<value addr=\"S012\">007</value><value addr=\"S013\">-12</value><value addr=\"S014\">abc</value><value addr=\"S015\">9</value>");
        // A second ParseXML adds to the same parser. The x for step 12 leaves its earlier 7 in
        // place, and # for step 14 leaves no value for that step.
        parser.ParseXML("<value addr=\"S012\">x</value><value addr=\"S014\">#</value>");

        // Only the well-typed values remain, listed in step order.
        Assert.Equal(new[] { "12=7", "13=-12" }, parser.GetValues().Select(v => v.Key.Step + "=" + v.Value));
    }
}
