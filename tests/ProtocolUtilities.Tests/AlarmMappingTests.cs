/*
 * Checks that RB2000 alarm bytes and SCAIP device, status and component triples map to system
 * event codes with a speak-listen flag, and that an SCAIP response writes its XML. The two
 * theories pass each inline row straight to a static ConvertToSEC and compare both outputs. The
 * fact builds one response, compares its XML, then empties its reference on the same object and
 * expects ToXML to throw.
 */
using LMSCore;
using ProtocolUtilities.RB2000;
using ProtocolUtilities.SCAIP;
using Xunit;

public class AlarmMappingTests
{
    /// <summary>
    /// Each row gives alarm type, address, additional byte, expected event code and expected
    /// speak-listen flag. Type 0x80 shows the address dependence: with address 2 it yields 403 or
    /// 120, but with address 1 it falls back to 100, the same result as the unknown type 0x01.
    /// </summary>
    [Theory]
    [InlineData(0x32, 0, 0, 900, true)]     // key press
    [InlineData(0x33, 2, 0x03, 853, false)] // intruder zone 3
    [InlineData(0x33, 2, 0x00, 130, true)]  // no zone: geofence breach, speak-listen back on
    [InlineData(0x49, 3, 0x42, 242, true)]  // speed alert, odd address adds 10
    [InlineData(0x4C, 3, 0x05, 295, true)]  // breath count
    [InlineData(0x78, 2, 4, 1014, true)]
    [InlineData(0x7B, 3, 5, 825, false)]
    [InlineData(0x80, 2, 0x41, 403, true)]  // power on snapshot starts at its base
    [InlineData(0x80, 2, 0xA5, 120, true)]
    [InlineData(0x80, 1, 0x41, 100, true)]  // snapshots only for address 2
    [InlineData(0x01, 0, 0, 100, true)]     // unknown type
    public void RB2000AlarmsMapToSystemEventCodes(int type, int address, int additional, int sec, bool withSL)
    {
        bool sl;
        // The int parameters are cast to byte, so the rows must stay within 0 to 255.
        Assert.Equal(sec, (int)RB2000AlarmMapping.ConvertToSEC((byte)type, (byte)address, (byte)additional, out sl));
        Assert.Equal(withSL, sl);
    }

    /// <summary>
    /// The component does not always decide the result. FixedTrigger with Armed and no component
    /// still gives KEYPAD_EMERGENCY_CALL, and PowerSupplyDC with Armed gives NETWORK_FAILURE.
    /// Combinations with no mapping, such as the TrackingDevice row, give UNKNOWN with the flag
    /// set.
    /// </summary>
    [Theory]
    [InlineData(SCAIP_DEVICE_TYPE.PersonalTriggerOrPendent, SCAIP_STATUS_CODE.AlarmManual, SCAIP_DEVICE_COMPONENT.Button3, E_SYSTEM_EVENT_CODE.TX3_EMERGENCY_CALL, true)]
    [InlineData(SCAIP_DEVICE_TYPE.PersonalTriggerOrPendent, SCAIP_STATUS_CODE.BatteryFailure, SCAIP_DEVICE_COMPONENT.EthernetCircuit, E_SYSTEM_EVENT_CODE.BATTERY_FAILURE, false)]
    [InlineData(SCAIP_DEVICE_TYPE.PersonalTriggerOrPendent, SCAIP_STATUS_CODE.RadioTestTransmissionMissing, SCAIP_DEVICE_COMPONENT.Module4, E_SYSTEM_EVENT_CODE.TX4_RADIOTEST_TRANSMISSION_MISSING, false)]
    [InlineData(SCAIP_DEVICE_TYPE.FixedTrigger, SCAIP_STATUS_CODE.AlarmManual, SCAIP_DEVICE_COMPONENT.Switch1, E_SYSTEM_EVENT_CODE.OFF_BODY, true)]
    [InlineData(SCAIP_DEVICE_TYPE.FixedTrigger, SCAIP_STATUS_CODE.Armed, SCAIP_DEVICE_COMPONENT.Unknown, E_SYSTEM_EVENT_CODE.KEYPAD_EMERGENCY_CALL, true)]
    [InlineData(SCAIP_DEVICE_TYPE.LocalUnit, SCAIP_STATUS_CODE.BatteryLow, SCAIP_DEVICE_COMPONENT.Unknown, E_SYSTEM_EVENT_CODE.SBUH_LOW_BATTERY2, false)]
    [InlineData(SCAIP_DEVICE_TYPE.LocalUnitAndController, SCAIP_STATUS_CODE.Armed, SCAIP_DEVICE_COMPONENT.Unknown, E_SYSTEM_EVENT_CODE.UNKNOWN, true)]
    [InlineData(SCAIP_DEVICE_TYPE.FallDetector, SCAIP_STATUS_CODE.BatteryLow, SCAIP_DEVICE_COMPONENT.Output2, E_SYSTEM_EVENT_CODE.TX2_FALL_DETECTOR_ALARM, true)]
    [InlineData(SCAIP_DEVICE_TYPE.PowerSupplyDC, SCAIP_STATUS_CODE.PowerRestoredMains, SCAIP_DEVICE_COMPONENT.Unknown, E_SYSTEM_EVENT_CODE.NETWORK_RESTORED, false)]
    [InlineData(SCAIP_DEVICE_TYPE.PowerSupplyDC, SCAIP_STATUS_CODE.Armed, SCAIP_DEVICE_COMPONENT.Unknown, E_SYSTEM_EVENT_CODE.NETWORK_FAILURE, true)]
    [InlineData(SCAIP_DEVICE_TYPE.TrackingDevice, SCAIP_STATUS_CODE.AlarmManual, SCAIP_DEVICE_COMPONENT.Button1, E_SYSTEM_EVENT_CODE.UNKNOWN, true)]
    public void ScaipMessagesMapToSystemEventCodes(SCAIP_DEVICE_TYPE device, SCAIP_STATUS_CODE status, SCAIP_DEVICE_COMPONENT component, E_SYSTEM_EVENT_CODE sec, bool withSL)
    {
        // Only the three fields the mapping reads are set; every other request property keeps its
        // default.
        SCAIPAlarmMappingReslut result = SCAIPAlarmMapping.ConvertToSEC(
            new SCAIPMessageRequest { DeviceType = device, StatusCode = status, DeviceComponent = component });
        Assert.Equal(sec, result.SystemEventCode);
        Assert.Equal(withSL, result.IsWithSL);
    }

    [Fact]
    public void ScaipResponseXmlNeedsItsReference()
    {
        // HearbeatInterval is set, but the expected string has no element for it. The response XML
        // must therefore leave it out.
        SCAIPMessageResponse response = new SCAIPMessageResponse
        {
            MessageReference = "R42",
            StatusNumber = SCAIP_STATUS_NUMBER.MandatoryTagMissing,
            MediaReply = SCAIP_MEDIA_REPLY.DuplexVoiceCall,
            CallHandlingReply = 1,
            TransferredNumber = new System.Collections.Generic.List<string> { "112", "0800" },
            HearbeatInterval = 60,
        };
        // Enums are written as numbers: MandatoryTagMissing appears as snu 7 and DuplexVoiceCall
        // as mre 1. Each TransferredNumber entry becomes its own tnu element, in list order.
        Assert.Equal("<mrs><ref>R42</ref><snu>7</snu><mre>1</mre><cre>1</cre><tnu>112</tnu><tnu>0800</tnu></mrs>", response.ToXML());

        // The same object with only the reference emptied must fail, so the empty reference alone
        // causes the exception.
        response.MessageReference = "";
        Assert.Throws<InvalidSCAIPMessageException>(() => response.ToXML());
    }
}
