/*
 * Turns an incoming SCAIP message request into a system event code and an IsWithSL flag, returned
 * together in a new SCAIPAlarmMappingReslut. ConvertToSEC first branches on the request's
 * DeviceType. Some device types then branch on StatusCode. Others branch on a transmitter slot
 * that the private helper GetMappedTxFromDeviceComponent derives from DeviceComponent, and the
 * pendant and fixed-trigger arms use both. The helper maps the five listed component families
 * (Button, Switch, Output, AutomaticCircuit, Module), numbered 1 to 5, onto TX1 to TX5, and maps
 * everything else onto GENERAL_TX, which selects the generic, unnumbered event code. The class has
 * no fields, so calls do not depend on one another and need no particular order.
 */
using LMSCore;

namespace ProtocolUtilities.SCAIP
{
    /// <summary>
    /// Static with no fields: each conversion depends only on the request passed in, and each call
    /// builds its own result, so nothing is carried between calls.
    /// </summary>
    public static class SCAIPAlarmMapping
    {
        /// <summary>
        /// How many request fields are read depends on the device type. The fire, activity and
        /// monitoring arms and the default read DeviceType only. The LocalUnit, power-supply and
        /// radio arms add StatusCode. The detector arms add DeviceComponent and ignore StatusCode.
        /// The pendant and fixed-trigger arms read all three. Worked example:
        /// PersonalTriggerOrPendent with StatusCode Verified and DeviceComponent Switch2 gets TX2
        /// from the helper, giving TX2_VERIFIED with IsWithSL true.
        /// </summary>
        public static SCAIPAlarmMappingReslut ConvertToSEC(SCAIPMessageRequest messageRequest)
        {
            // A new instance is made on every call, so a caller may keep or change the returned
            // object without affecting later conversions.
            SCAIPAlarmMappingReslut result = new SCAIPAlarmMappingReslut();
            // These two defaults are what the caller gets when a branch has no default arm and no
            // inner case matches. In this method that only happens in the LocalUnit table: for
            // example, a LocalUnit message with status Jammed matches nothing there and returns
            // UNKNOWN with IsWithSL true.
            result.SystemEventCode = E_SYSTEM_EVENT_CODE.UNKNOWN;
            result.IsWithSL = true;
            // Every arm of this outer switch ends in break, so exactly one arm runs. Each arm
            // assigns both result fields itself, except for the unmatched LocalUnit statuses,
            // which rely on the defaults above.
            switch (messageRequest.DeviceType)
            {
                // The plain local unit and the combined unit-and-controller share one status
                // table. DeviceComponent is not read here, so a button or switch number on these
                // messages does not change the result.
                case SCAIP_DEVICE_TYPE.LocalUnit:
                case SCAIP_DEVICE_TYPE.LocalUnitAndController:
                    // This inner switch has no default arm. Any status not listed below keeps the
                    // UNKNOWN code and IsWithSL true that were set before the outer switch.
                    switch (messageRequest.StatusCode)
                    {
                        // A manual alarm on the unit itself maps to the single keypad emergency
                        // code. Unlike the pendant arm, no transmitter slot is looked up, so there
                        // are no numbered variants.
                        case SCAIP_STATUS_CODE.AlarmManual:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.KEYPAD_EMERGENCY_CALL;
                            result.IsWithSL = true;
                            break;
                        // BatteryLow and BatteryFailure lead to two different SBUH battery codes,
                        // and both clear IsWithSL. The pendant arm handles BatteryFailure
                        // differently, with per-transmitter codes.
                        case SCAIP_STATUS_CODE.BatteryLow:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.SBUH_LOW_BATTERY2;
                            result.IsWithSL = false;
                            break;
                        case SCAIP_STATUS_CODE.BatteryFailure:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.SBUH_SBU_LOW_BATTERY;
                            result.IsWithSL = false;
                            break;
                        // POTS link failure and POTS re-establishment further down form a pair of
                        // STNL codes. Both clear IsWithSL.
                        case SCAIP_STATUS_CODE.CommunicationLinkPOTSFailure:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.STNL_TELEPHONE_LINE_FAULT;
                            result.IsWithSL = false;
                            break;
                        // Malfunction maps to a service-request code and InServiceFaultRectified
                        // maps to a ready-for-service code. Both clear IsWithSL.
                        case SCAIP_STATUS_CODE.Malfunction:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.STSR_SERVICE_REQ;
                            result.IsWithSL = false;
                            break;
                        case SCAIP_STATUS_CODE.InServiceFaultRectified:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.STUH_UNIT_READY_FOR_SERVICE;
                            result.IsWithSL = false;
                            break;
                        // ReEstablished is handled separately from
                        // CommunicationLinkPOTSReestablished. It yields the network-link
                        // restoration code and keeps IsWithSL true, while the POTS variant yields
                        // STNL_COM_LINK_RE_ESTABLISHED and clears the flag.
                        case SCAIP_STATUS_CODE.ReEstablished:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.NETWORK_LINK_RESTORATION;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_STATUS_CODE.CommunicationLinkPOTSReestablished:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.STNL_COM_LINK_RE_ESTABLISHED;
                            result.IsWithSL = false;
                            break;
                        // In this table, IsWithSL stays true only for AlarmManual, ReEstablished,
                        // Acknowledge and OnIndication. Every other listed status sets it to
                        // false.
                        case SCAIP_STATUS_CODE.Acknowledge:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.SYSTEM_SET_FOR;
                            result.IsWithSL = true;
                            break;
                        // Initiated becomes the TEST event with IsWithSL false.
                        case SCAIP_STATUS_CODE.Initiated:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TEST;
                            result.IsWithSL = false;
                            break;
                        case SCAIP_STATUS_CODE.OnIndication:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.SVNH_IN_SERVICE;
                            result.IsWithSL = true;
                            break;
                    }
                    // Closes the LocalUnit arm. C# does not allow control to fall from one switch
                    // section into the next, so each arm needs this break.
                    break;
                // Pendant messages branch on status first. Four statuses then choose a numbered
                // code through the transmitter slot, and any other status becomes UNKNOWN.
                case SCAIP_DEVICE_TYPE.PersonalTriggerOrPendent:
                    switch (messageRequest.StatusCode)
                    {
                        case SCAIP_STATUS_CODE.AlarmManual:
                            // The slot comes only from DeviceComponent. For example, Button3,
                            // Switch3, Output3, AutomaticCircuit3 and Module3 all give TX3, and
                            // therefore TX3_EMERGENCY_CALL.
                            var txOfaDeviceManual = GetMappedTxFromDeviceComponent(messageRequest.DeviceComponent);
                            switch (txOfaDeviceManual)
                            {
                                // Each of TX1 to TX5 has its own emergency-call code, and every
                                // pendant alarm outcome keeps IsWithSL true.
                                case SCAIP_TX_ENUM.TX1:
                                    result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX1_EMERGENCY_CALL;
                                    result.IsWithSL = true;
                                    break;
                                case SCAIP_TX_ENUM.TX2:
                                    result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX2_EMERGENCY_CALL;
                                    result.IsWithSL = true;
                                    break;
                                case SCAIP_TX_ENUM.TX3:
                                    result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX3_EMERGENCY_CALL;
                                    result.IsWithSL = true;
                                    break;
                                case SCAIP_TX_ENUM.TX4:
                                    result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX4_EMERGENCY_CALL;
                                    result.IsWithSL = true;
                                    break;
                                case SCAIP_TX_ENUM.TX5:
                                    result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX5_EMERGENCY_CALL;
                                    result.IsWithSL = true;
                                    break;
                                // GENERAL_TX and any other slot share this arm, so a component
                                // outside the helper's numbered groups produces the plain
                                // EMERGENCY_CALL code.
                                case SCAIP_TX_ENUM.GENERAL_TX:
                                default:
                                    result.SystemEventCode = E_SYSTEM_EVENT_CODE.EMERGENCY_CALL;
                                    result.IsWithSL = true;
                                    break;
                            }
                            break;
                        // A pendant battery failure is mapped per transmitter like the alarm, but
                        // every arm clears IsWithSL. A LocalUnit BatteryFailure maps instead to
                        // the single SBUH_SBU_LOW_BATTERY code.
                        case SCAIP_STATUS_CODE.BatteryFailure:
                            // This case declares its own local name because C# scopes locals
                            // declared in switch sections to the whole switch block. Reusing
                            // txOfaDeviceManual here would not compile.
                            var txOfaDeviceFault = GetMappedTxFromDeviceComponent(messageRequest.DeviceComponent);
                            switch (txOfaDeviceFault)
                            {
                                case SCAIP_TX_ENUM.TX1:
                                    result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX1_BATTERY_FAILURE;
                                    result.IsWithSL = false;
                                    break;
                                case SCAIP_TX_ENUM.TX2:
                                    result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX2_BATTERY_FAILURE;
                                    result.IsWithSL = false;
                                    break;
                                case SCAIP_TX_ENUM.TX3:
                                    result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX3_BATTERY_FAILURE;
                                    result.IsWithSL = false;
                                    break;
                                case SCAIP_TX_ENUM.TX4:
                                    result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX4_BATTERY_FAILURE;
                                    result.IsWithSL = false;
                                    break;
                                case SCAIP_TX_ENUM.TX5:
                                    result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX5_BATTERY_FAILURE;
                                    result.IsWithSL = false;
                                    break;
                                case SCAIP_TX_ENUM.GENERAL_TX:
                                default:
                                    result.SystemEventCode = E_SYSTEM_EVENT_CODE.BATTERY_FAILURE;
                                    result.IsWithSL = false;
                                    break;
                            }
                            break;
                        // Verified follows the same layout as the manual alarm: numbered VERIFIED
                        // codes for TX1 to TX5, the generic VERIFIED code otherwise, and IsWithSL
                        // true in every case.
                        case SCAIP_STATUS_CODE.Verified:
                            // Example: DeviceComponent AutomaticCircuit5 gives TX5, so the result
                            // is TX5_VERIFIED.
                            var txOfaDeviceVerified = GetMappedTxFromDeviceComponent(messageRequest.DeviceComponent);
                            switch (txOfaDeviceVerified)
                            {
                                case SCAIP_TX_ENUM.TX1:
                                    result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX1_VERIFIED;
                                    result.IsWithSL = true;
                                    break;
                                case SCAIP_TX_ENUM.TX2:
                                    result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX2_VERIFIED;
                                    result.IsWithSL = true;
                                    break;
                                case SCAIP_TX_ENUM.TX3:
                                    result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX3_VERIFIED;
                                    result.IsWithSL = true;
                                    break;
                                case SCAIP_TX_ENUM.TX4:
                                    result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX4_VERIFIED;
                                    result.IsWithSL = true;
                                    break;
                                case SCAIP_TX_ENUM.TX5:
                                    result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX5_VERIFIED;
                                    result.IsWithSL = true;
                                    break;
                                case SCAIP_TX_ENUM.GENERAL_TX:
                                default:
                                    result.SystemEventCode = E_SYSTEM_EVENT_CODE.VERIFIED;
                                    result.IsWithSL = true;
                                    break;
                            }
                            break;
                        case SCAIP_STATUS_CODE.RadioTestTransmissionMissing:
                            // Each numbered transmitter maps to its own radio-test event code,
                            // and GENERAL_TX or an unlisted value gets the generic radio-test
                            // code. None of these carry the follow-up link.
                            var txOfaDeviceTransmissionMissing = GetMappedTxFromDeviceComponent(messageRequest.DeviceComponent);
                            // Example: DeviceComponent Output1 gives TX1, so the result is
                            // TX1_RADIOTEST_TRANSMISSION_MISSING.
                            switch (txOfaDeviceTransmissionMissing)
                            {
                                case SCAIP_TX_ENUM.TX1:
                                    result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX1_RADIOTEST_TRANSMISSION_MISSING;
                                    result.IsWithSL = false;
                                    break;
                                case SCAIP_TX_ENUM.TX2:
                                    result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX2_RADIOTEST_TRANSMISSION_MISSING;
                                    result.IsWithSL = false;
                                    break;
                                case SCAIP_TX_ENUM.TX3:
                                    result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX3_RADIOTEST_TRANSMISSION_MISSING;
                                    result.IsWithSL = false;
                                    break;
                                case SCAIP_TX_ENUM.TX4:
                                    result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX4_RADIOTEST_TRANSMISSION_MISSING;
                                    result.IsWithSL = false;
                                    break;
                                case SCAIP_TX_ENUM.TX5:
                                    result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX5_RADIOTEST_TRANSMISSION_MISSING;
                                    result.IsWithSL = false;
                                    break;
                                case SCAIP_TX_ENUM.GENERAL_TX:
                                default:
                                    result.SystemEventCode = E_SYSTEM_EVENT_CODE.RADIOTEST_TRANSMISSION_MISSING;
                                    result.IsWithSL = false;
                                    break;
                            }
                            break;
                        // Any other pendant status, such as BatteryLow or Acknowledge, is reported
                        // as UNKNOWN. The explicit assignments set the same values as the initial
                        // defaults.
                        default:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.UNKNOWN;
                            result.IsWithSL = true;
                            break;
                    }
                    break;
                // Fixed triggers branch on status, and every outcome keeps IsWithSL true. Unlike
                // most arms, an unlisted status does not become UNKNOWN; it reaches the keypad
                // emergency code in the default arm.
                case SCAIP_DEVICE_TYPE.FixedTrigger:
                    switch (messageRequest.StatusCode)
                    {
                        case SCAIP_STATUS_CODE.AlarmManual:
                            // Only Switch1 is checked here, and it is compared directly instead of
                            // through the slot helper. Button1, Output1 and the other components
                            // that the helper would place in TX1 all take the else path.
                            if (messageRequest.DeviceComponent == SCAIP_DEVICE_COMPONENT.Switch1)
                            {
                                result.SystemEventCode = E_SYSTEM_EVENT_CODE.OFF_BODY;
                                result.IsWithSL = true;
                            }
                            else
                            {
                                // Every other component, numbered or not, maps to the keypad
                                // emergency code.
                                result.SystemEventCode = E_SYSTEM_EVENT_CODE.KEYPAD_EMERGENCY_CALL;
                                result.IsWithSL = true;
                            }
                            break;
                        // The presence statuses are translated as follows: AbsentAway to IN_ROOM,
                        // CheckOutInterventionCompleted to OUT_OF_ROOM, and PresentHome to
                        // CONNECTED. None of them read DeviceComponent.
                        case SCAIP_STATUS_CODE.AbsentAway:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.IN_ROOM;
                            result.IsWithSL = true;
                            break;
                        // AlarmAutomatic gives the generic ALARM code, whichever component raised
                        // it.
                        case SCAIP_STATUS_CODE.AlarmAutomatic:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.ALARM;
                            result.IsWithSL = true;
                            break;
                        // PresenceUponAlarm maps to RSM_OTHER_SEC.
                        case SCAIP_STATUS_CODE.PresenceUponAlarm:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.RSM_OTHER_SEC;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_STATUS_CODE.CheckOutInterventionCompleted:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.OUT_OF_ROOM;
                            result.IsWithSL = true;
                            break;
                        // Assistance maps to KEYPAD_NO_ACTIVITY.
                        case SCAIP_STATUS_CODE.Assistance:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.KEYPAD_NO_ACTIVITY;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_STATUS_CODE.PresentHome:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.CONNECTED;
                            result.IsWithSL = true;
                            break;
                        // The default matches the result for a manual alarm not on Switch1. In the
                        // output, an unrecognised fixed-trigger status therefore looks the same as
                        // a keypad emergency call.
                        default:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.KEYPAD_EMERGENCY_CALL;
                            result.IsWithSL = true;
                            break;
                    }
                    break;
                // From here through FloodDetector, the detector arms never read StatusCode. The
                // device type and the slot alone choose the code, so any status from such a device
                // produces its alarm code, and IsWithSL stays true throughout.
                case SCAIP_DEVICE_TYPE.FallDetector:
                    // Slot lookup for the fall detector. The same helper call starts every
                    // detector arm below.
                    var txOfDeviceFallDetector = GetMappedTxFromDeviceComponent(messageRequest.DeviceComponent);
                    switch (txOfDeviceFallDetector)
                    {
                        case SCAIP_TX_ENUM.TX1:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX1_FALL_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                        // Example: a FallDetector message with DeviceComponent Module2 gets TX2
                        // and therefore TX2_FALL_DETECTOR_ALARM.
                        case SCAIP_TX_ENUM.TX2:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX2_FALL_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX3:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX3_FALL_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX4:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX4_FALL_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX5:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX5_FALL_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                        // GENERAL_TX and any other slot give the unnumbered FALL_DETECTOR_ALARM.
                        case SCAIP_TX_ENUM.GENERAL_TX:
                        default:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.FALL_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                    }
                    break;
                // Panic buttons use the PENDANT_ALARM_BUTTON_ACTIVATION code family, chosen by
                // slot alone. They stay separate from the PersonalTriggerOrPendent emergency-call
                // codes above.
                case SCAIP_DEVICE_TYPE.PanicAlarmButton:
                    // Example: Switch4 gives TX4, so the result is
                    // TX4_PENDANT_ALARM_BUTTON_ACTIVATION.
                    var txOfDevicePanicAlarmButton = GetMappedTxFromDeviceComponent(messageRequest.DeviceComponent);

                    switch (txOfDevicePanicAlarmButton)
                    {
                        case SCAIP_TX_ENUM.TX1:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX1_PENDANT_ALARM_BUTTON_ACTIVATION;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX2:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX2_PENDANT_ALARM_BUTTON_ACTIVATION;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX3:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX3_PENDANT_ALARM_BUTTON_ACTIVATION;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX4:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX4_PENDANT_ALARM_BUTTON_ACTIVATION;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX5:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX5_PENDANT_ALARM_BUTTON_ACTIVATION;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.GENERAL_TX:
                        default:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.PENDANT_ALARM_BUTTON_ACTIVATION;
                            result.IsWithSL = true;
                            break;
                    }
                    break;
                // Activity and monitoring devices both map to INACTIVITY without reading status or
                // component, so they have no per-transmitter variant.
                case SCAIP_DEVICE_TYPE.ActivityDetector:
                case SCAIP_DEVICE_TYPE.MonitoringDevice:
                    result.SystemEventCode = E_SYSTEM_EVENT_CODE.INACTIVITY;
                    result.IsWithSL = true;
                    break;
                // Bed monitors report a bed-deviation code for each slot, and the status is not
                // read.
                case SCAIP_DEVICE_TYPE.BedMonitor:
                    // Example: Button1 gives TX1, so the result is TX1_BED_MONITOR_BED_DEVIATION.
                    var txOfDeviceBedMonitor = GetMappedTxFromDeviceComponent(messageRequest.DeviceComponent);

                    switch (txOfDeviceBedMonitor)
                    {
                        case SCAIP_TX_ENUM.TX1:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX1_BED_MONITOR_BED_DEVIATION;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX2:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX2_BED_MONITOR_BED_DEVIATION;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX3:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX3_BED_MONITOR_BED_DEVIATION;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX4:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX4_BED_MONITOR_BED_DEVIATION;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX5:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX5_BED_MONITOR_BED_DEVIATION;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.GENERAL_TX:
                        default:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.BED_MONITOR_BED_DEVIATION;
                            result.IsWithSL = true;
                            break;
                    }
                    break;
                // Door sensors map every message to a door-open code for its slot, whatever the
                // status is.
                case SCAIP_DEVICE_TYPE.DoorSensor:
                    var txOfDeviceDoorSensor = GetMappedTxFromDeviceComponent(messageRequest.DeviceComponent);
                    switch (txOfDeviceDoorSensor)
                    {
                        case SCAIP_TX_ENUM.TX1:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX1_DOOR_SENSOR_OPEN;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX2:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX2_DOOR_SENSOR_OPEN;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX3:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX3_DOOR_SENSOR_OPEN;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX4:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX4_DOOR_SENSOR_OPEN;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX5:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX5_DOOR_SENSOR_OPEN;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.GENERAL_TX:
                        default:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.DOOR_SENSOR_OPEN;
                            result.IsWithSL = true;
                            break;
                    }
                    break;
                // Natural gas detectors use the NON_DISCRIMINATING_GAS_DETECT code family, with
                // the same slot pattern.
                case SCAIP_DEVICE_TYPE.NaturalGasDetector:

                    var txOfDeviceNaturalGasDetector = GetMappedTxFromDeviceComponent(messageRequest.DeviceComponent);
                    switch (txOfDeviceNaturalGasDetector)
                    {
                        case SCAIP_TX_ENUM.TX1:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX1_NON_DISCRIMINATING_GAS_DETECT;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX2:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX2_NON_DISCRIMINATING_GAS_DETECT;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX3:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX3_NON_DISCRIMINATING_GAS_DETECT;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX4:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX4_NON_DISCRIMINATING_GAS_DETECT;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX5:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX5_NON_DISCRIMINATING_GAS_DETECT;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.GENERAL_TX:
                        default:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.NON_DISCRIMINATING_GAS_DETECT;
                            result.IsWithSL = true;
                            break;
                    }
                    break;
                // Smoke detectors: numbered SMOKE_DETECTOR_ALARM codes for TX1 to TX5, and the
                // plain code for GENERAL_TX or anything else.
                case SCAIP_DEVICE_TYPE.SmokeDetector:
                    var txOfDeviceSmokeDetector = GetMappedTxFromDeviceComponent(messageRequest.DeviceComponent);
                    switch (txOfDeviceSmokeDetector)
                    {
                        case SCAIP_TX_ENUM.TX1:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX1_SMOKE_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX2:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX2_SMOKE_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX3:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX3_SMOKE_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX4:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX4_SMOKE_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX5:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX5_SMOKE_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.GENERAL_TX:
                        default:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.SMOKE_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                    }
                    break;
                // Heat detectors follow the same slot pattern with the HEAT_DETECTOR_ALARM family.
                case SCAIP_DEVICE_TYPE.HeatDetector:
                    var txOfDeviceHeatDetector = GetMappedTxFromDeviceComponent(messageRequest.DeviceComponent);
                    switch (txOfDeviceHeatDetector)
                    {
                        case SCAIP_TX_ENUM.TX1:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX1_HEAT_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX2:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX2_HEAT_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX3:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX3_HEAT_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX4:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX4_HEAT_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX5:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX5_HEAT_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.GENERAL_TX:
                        default:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.HEAT_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                    }
                    break;
                // Carbon monoxide detectors use the CO_GAS_DETECTOR_ALARM family. The layout is
                // the same as the smoke and heat arms.
                case SCAIP_DEVICE_TYPE.CarbonMonoxideGasDetector:
                    var txOfDeviceCarbonMonoxideDetector = GetMappedTxFromDeviceComponent(messageRequest.DeviceComponent);
                    switch (txOfDeviceCarbonMonoxideDetector)
                    {
                        case SCAIP_TX_ENUM.TX1:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX1_CO_GAS_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX2:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX2_CO_GAS_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX3:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX3_CO_GAS_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX4:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX4_CO_GAS_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX5:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX5_CO_GAS_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.GENERAL_TX:
                        default:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.CO_GAS_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                    }
                    break;
                // BogusCallerSwitch devices follow the slot pattern with their own
                // BOGUS_CALLER_SWITCH code family.
                case SCAIP_DEVICE_TYPE.BogusCallerSwitch:
                    var txOfDeviceBogusCallerSwitch = GetMappedTxFromDeviceComponent(messageRequest.DeviceComponent);
                    switch (txOfDeviceBogusCallerSwitch)
                    {
                        case SCAIP_TX_ENUM.TX1:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX1_BOGUS_CALLER_SWITCH;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX2:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX2_BOGUS_CALLER_SWITCH;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX3:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX3_BOGUS_CALLER_SWITCH;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX4:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX4_BOGUS_CALLER_SWITCH;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX5:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX5_BOGUS_CALLER_SWITCH;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.GENERAL_TX:
                        default:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.BOGUS_CALLER_SWITCH;
                            result.IsWithSL = true;
                            break;
                    }
                    break;
                // Intruder detectors map by slot to the INTRUDER_DETECTOR_ALARM family.
                case SCAIP_DEVICE_TYPE.IntruderDetector:
                    var txOfDeviceIntruderDetector = GetMappedTxFromDeviceComponent(messageRequest.DeviceComponent);
                    switch (txOfDeviceIntruderDetector)
                    {
                        case SCAIP_TX_ENUM.TX1:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX1_INTRUDER_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX2:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX2_INTRUDER_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX3:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX3_INTRUDER_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX4:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX4_INTRUDER_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX5:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX5_INTRUDER_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.GENERAL_TX:
                        default:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.INTRUDER_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                    }
                    break;
                // Flood detectors are the last slot-based detector arm, using the
                // FLOOD_DETECTOR_ALARM family.
                case SCAIP_DEVICE_TYPE.FloodDetector:

                    var txOfDeviceFloodDetector = GetMappedTxFromDeviceComponent(messageRequest.DeviceComponent);
                    switch (txOfDeviceFloodDetector)
                    {
                        case SCAIP_TX_ENUM.TX1:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX1_FLOOD_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX2:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX2_FLOOD_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX3:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX3_FLOOD_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX4:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX4_FLOOD_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.TX5:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.TX5_FLOOD_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                        case SCAIP_TX_ENUM.GENERAL_TX:
                        default:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.FLOOD_DETECTOR_ALARM;
                            result.IsWithSL = true;
                            break;
                    }
                    break;
                // For mains power messages, PowerRestoredMains is the only status that clears
                // IsWithSL. PowerFailureMains and every other status share the failure arm.
                case SCAIP_DEVICE_TYPE.PowerSupplyDC:
                    switch (messageRequest.StatusCode)
                    {
                        // The default label comes before another case label in this switch. C#
                        // matches case labels by value, not by position, so PowerRestoredMains
                        // still reaches its own arm below.
                        case SCAIP_STATUS_CODE.PowerFailureMains:
                        default:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.NETWORK_FAILURE;
                            result.IsWithSL = true;
                            break;
                        // Mains restoration maps to NETWORK_RESTORED with IsWithSL false, while a
                        // failure or an unlisted status maps to NETWORK_FAILURE with IsWithSL
                        // true.
                        case SCAIP_STATUS_CODE.PowerRestoredMains:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.NETWORK_RESTORED;
                            result.IsWithSL = false;
                            break;
                    }
                    break;
                // Fire alarm systems always give FIRE with IsWithSL true, whatever the status and
                // component.
                case SCAIP_DEVICE_TYPE.FireAlarmSystem:
                    result.SystemEventCode = E_SYSTEM_EVENT_CODE.FIRE;
                    result.IsWithSL = true;
                    break;
                // Radio units recognise only the Jammed status.
                case SCAIP_DEVICE_TYPE.RadioUnit:
                    switch (messageRequest.StatusCode)
                    {
                        // Jammed becomes a radio link fault with IsWithSL false. Any other
                        // radio-unit status falls to UNKNOWN below.
                        case SCAIP_STATUS_CODE.Jammed:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.STNL_RADIO_LINK_FAULT;
                            result.IsWithSL = false;
                            break;
                        default:
                            result.SystemEventCode = E_SYSTEM_EVENT_CODE.UNKNOWN;
                            result.IsWithSL = true;
                            break;
                    }
                    break;
                // Any device type not named above, including enum values with no named member,
                // results in UNKNOWN with IsWithSL true.
                default:
                    result.SystemEventCode = E_SYSTEM_EVENT_CODE.UNKNOWN;
                    result.IsWithSL = true;
                    break;
            }

          

            // By this point both fields have been set, either by a matching arm or by the initial
            // defaults.
            return result;
        }
        /// <summary>
        /// Transmitter slots used only inside this class. TX1 to TX5 select the numbered event
        /// codes, and GENERAL_TX selects the generic one.
        /// </summary>
        private enum SCAIP_TX_ENUM
        {
            TX1,
            TX2,
            TX3,
            TX4,
            TX5,
            GENERAL_TX
        }

        /// <summary>
        /// A pure lookup with no side effects. It groups the five listed component families by
        /// their trailing digit, so the component family never affects the slot.
        /// </summary>
        private static SCAIP_TX_ENUM GetMappedTxFromDeviceComponent(SCAIP_DEVICE_COMPONENT deviceComponent)
        {
            switch (deviceComponent)
            {
                // Number 1 in each family maps to TX1. The next four groups repeat the same
                // pattern for 2 to 5.
                case SCAIP_DEVICE_COMPONENT.Button1:
                case SCAIP_DEVICE_COMPONENT.Switch1:
                case SCAIP_DEVICE_COMPONENT.Output1:
                case SCAIP_DEVICE_COMPONENT.AutomaticCircuit1:
                case SCAIP_DEVICE_COMPONENT.Module1:
                    return SCAIP_TX_ENUM.TX1;
                // Example: Output2 and Module2 both return TX2, so a detector reporting through
                // either of them gets the same TX2 event code.
                case SCAIP_DEVICE_COMPONENT.Button2:
                case SCAIP_DEVICE_COMPONENT.Switch2:
                case SCAIP_DEVICE_COMPONENT.Output2:
                case SCAIP_DEVICE_COMPONENT.AutomaticCircuit2:
                case SCAIP_DEVICE_COMPONENT.Module2:
                    return SCAIP_TX_ENUM.TX2;
                // Number 3 of each family maps to TX3.
                case SCAIP_DEVICE_COMPONENT.Button3:
                case SCAIP_DEVICE_COMPONENT.Switch3:
                case SCAIP_DEVICE_COMPONENT.Output3:
                case SCAIP_DEVICE_COMPONENT.AutomaticCircuit3:
                case SCAIP_DEVICE_COMPONENT.Module3:
                    return SCAIP_TX_ENUM.TX3;
                // Number 4 of each family maps to TX4.
                case SCAIP_DEVICE_COMPONENT.Button4:
                case SCAIP_DEVICE_COMPONENT.Switch4:
                case SCAIP_DEVICE_COMPONENT.Output4:
                case SCAIP_DEVICE_COMPONENT.AutomaticCircuit4:
                case SCAIP_DEVICE_COMPONENT.Module4:
                    return SCAIP_TX_ENUM.TX4;
                // Number 5 of each family maps to TX5.
                case SCAIP_DEVICE_COMPONENT.Button5:
                case SCAIP_DEVICE_COMPONENT.Switch5:
                case SCAIP_DEVICE_COMPONENT.Output5:
                case SCAIP_DEVICE_COMPONENT.AutomaticCircuit5:
                case SCAIP_DEVICE_COMPONENT.Module5:
                    return SCAIP_TX_ENUM.TX5;
                // Any component not listed above returns GENERAL_TX. Every caller treats
                // GENERAL_TX the same as its default arm, which gives the unnumbered code.
                default:
                    return SCAIP_TX_ENUM.GENERAL_TX;
            }
        }
    }
}
