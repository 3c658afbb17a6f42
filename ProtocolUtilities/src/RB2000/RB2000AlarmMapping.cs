/*
 * Maps a device alarm, given as alarm type, address and additional bytes, to a system event code,
 * and reports a withSL flag alongside it. The alarm type picks the case. For several types the
 * address picks a variant and the additional byte adds an offset to a base code. The result is
 * whatever integer that arithmetic yields, cast to the enum whether or not a named member has that
 * value. withSL starts true and only some cases clear it, and an unrecognized alarm type returns
 * CODE_100 with withSL true.
 */
namespace ProtocolUtilities.RB2000
{
    public class RB2000AlarmMapping
    {
        /// <summary>
        /// For callers that need only the code; the withSL result is discarded.
        /// </summary>
        public static LMSCore.E_SYSTEM_EVENT_CODE ConvertToSEC(byte alarmType, byte address, byte additional)
        {
            bool withSL = false;
            return ConvertToSEC(alarmType, address, additional, out withSL);
        }

        public static LMSCore.E_SYSTEM_EVENT_CODE ConvertToSEC(byte alarmType, byte address, byte additional, out bool withSL)
        {
            // This is the fallback for alarm types with no case, and for 0x80 events whose address
            // or additional byte matches no rule.
            LMSCore.E_SYSTEM_EVENT_CODE ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_100_AGSOS_ROUTINE;

            // Only the cases that assign it false clear it; every other path returns true.
            withSL = true;

            switch (alarmType)
            {
                // Key press keeps withSL true, like every case that never assigns it.
                case 0x32: // 50 Key Press Alarm
                    ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_900_AGSOS_ROUTINE;
                    break;
                case 0x33: //  51 Intruder Alarm \\
                    ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_922_AGPERIMETER_BREACH;
                    withSL = false;
                    // Only address 2 changes the code; any other address keeps CODE_922 with
                    // withSL false.
                    switch (address)
                    {
                        case 2:
                            // The low nibble is 1 to 15 here, so the upper bound of 25 holds
                            // whenever the lower one does; a nibble of 0 falls to CODE_130 and
                            // turns withSL back on.
                            if (((additional & 0x0F) > 0) && ((additional & 0x0F) <= 25))
                            {
                                // The address is 2 on this path, so 10 * (address & 1) adds 0:
                                // additional 0x03 gives 850 + 3 = 853.
                                int sec = 850 + (additional & 0x0F) + (10 * ((address & 0x03) & 0x01));
                                ret = (LMSCore.E_SYSTEM_EVENT_CODE)sec;
                            }
                            else
                            {
                                ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_130_BZ_GEOFENCE_BREACH;
                                withSL = true;
                            }
                            break;
                    }
                    break;
                // These fixed mappings ignore address and additional entirely, and each one clears
                // withSL.
                case 0x35: // 53　Device Alarm Disabled VoiceAlert
                    ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_940_WARD_ALARM_DISABLED_VA;
                    withSL = false;
                    break;
                case 0x36: // 54 IntruderAlarm Disabled VoiceAlert  
                    ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_941_INTRUDER_ALARM_DISABLED_VA;
                    withSL = false;
                    break;
                case 0x37: // 55 Free play Message not installed.
                    ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_930_SYS_FREE_PLAY_MESSAGE_NOT_INSTALLED;
                    withSL = false;
                    break;
                case 0x39: // 57 Bracket removed
                    ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_931_BRACKET_REMOVED;
                    break;
                case 0x4A: // 74 Car Lock Violation
                    ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_600_CAR_LOCK_VIOLATION_TRACKER;
                    break;
                case 0x4B: // 75 Power Failure 
                    // Address 1 selects the ABP variant; address 0 and every other address give
                    // CODE_220.
                    switch (address)
                    {
                        case 0:
                            ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_220_APF_POWER_FAILURE_BS;
                            break;
                        case 1:
                            ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_221_APF_POWER_FAILURE_ABP_BS;
                            break;
                        default:
                            ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_220_APF_POWER_FAILURE_BS;
                            break;
                    }
                    break;
                case 0x4C: // 76 Additional Events
                    switch (address)
                    {
                        case 1:
                            ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_320_HTE_HELP_CALL;
                            break;
                        // The result is CODE_280 plus the low nibble of additional, so 0x15 gives
                        // CODE_280 plus 5 and the offset can only be 0 to 15.
                        case 2:
                            //Alcohol level
                            //Protocol number 0x4C
                            ret = (LMSCore.E_SYSTEM_EVENT_CODE)((int)LMSCore.E_SYSTEM_EVENT_CODE.CODE_280_HBT_ADDITIONALEVENTS + (additional & 0x0F));
                            break;
                        // The base here is the literal 290 rather than an enum member: additional
                        // 0x07 gives 297.
                        case 3:
                            //Breath count
                            ret = (LMSCore.E_SYSTEM_EVENT_CODE)(290 + (additional & 0x0F));
                            break;
                        // Address 0 and any other unlisted address give the plain CODE_280.
                        default:
                            ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_280_HBT_ADDITIONALEVENTS;
                            break;
                    }
                    break;
                // This case never clears withSL, so every High Alert result comes with withSL
                // true.
                case 0x49: // 73 High Alert
                    {
                        // Set before the address switch so that addresses above 3 keep CODE_101.
                        ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_101_AGSOS_ROUTINE;
                        switch (address)
                        {
                            case 0:
                                ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_101_AGSOS_ROUTINE;
                                break;
                            case 1: // High Alert Navigation Timeout.
                                ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_190_NAVIGATION_TIMEOUT;
                                break;
                            // For addresses 2 and 3, the high nibble of additional selects the
                            // base code and the low nibble adds an offset.
                            case 2:
                            case 3:
                                // 0x20 shares the default label, so every high nibble other than
                                // 0x40, 0x80 and 0xC0 uses the CODE_130 base.
                                switch (additional & 0xF0)
                                {
                                    case 0x20: //Low Tracking Alert
                                    default:
                                        if (((additional & 0x0F) > 0) && ((additional & 0x0F) <= 25))
                                        {
                                            // (address & 0x03) & 0x01 equals address & 1, so
                                            // address 3 adds 10 and address 2 adds nothing:
                                            // address 3 with additional 0x24 gives CODE_130 plus 4
                                            // plus 10, that is CODE_130 plus 14.
                                            int sec = (int)LMSCore.E_SYSTEM_EVENT_CODE.CODE_130_BZ_GEOFENCE_BREACH + (additional & 0x0F) + (10 * ((address & 0x03) & 0x01));
                                            ret = (LMSCore.E_SYSTEM_EVENT_CODE)sec;
                                        }
                                        else
                                            ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_130_BZ_GEOFENCE_BREACH;
                                        break;
                                    case 0x40: //Speed Alert
                                        if (((additional & 0x0F) > 0) && ((additional & 0x0F) <= 25))
                                        {
                                            // The same arithmetic on the CODE_230 base: address 2
                                            // with additional 0x47 gives CODE_230 plus 7, and a
                                            // low nibble of 0 gives the base itself.
                                            int sec = (int)LMSCore.E_SYSTEM_EVENT_CODE.CODE_230_SPEED_GEOFENCE_BREATC_NEW + (additional & 0x0F) + (10 * ((address & 0x03) & 0x01));
                                            ret = (LMSCore.E_SYSTEM_EVENT_CODE)sec;
                                        }
                                        else
                                            ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_230_SPEED_GEOFENCE_BREATC_NEW;
                                        break;
                                    case 0x80: //Domestic Alert
                                        if (((additional & 0x0F) > 0) && ((additional & 0x0F) <= 25))
                                        {
                                            int sec = (int)LMSCore.E_SYSTEM_EVENT_CODE.CODE_460_DOMESTIC_GEOFENCE_BREACH_ENTERING_P1 + (additional & 0x0F) + (10 * ((address & 0x03) & 0x01));
                                            ret = (LMSCore.E_SYSTEM_EVENT_CODE)sec;
                                        }
                                        else
                                            ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_460_DOMESTIC_GEOFENCE_BREACH_ENTERING_P1;
                                        break;
                                    case 0xC0: //Hazard Alert
                                        if (((additional & 0x0F) > 0) && ((additional & 0x0F) <= 25))
                                        {
                                            // Address 3 with additional 0xC1 gives CODE_330 plus 1
                                            // plus 10, that is CODE_330 plus 11.
                                            int sec = (int)LMSCore.E_SYSTEM_EVENT_CODE.CODE_330_HAZARD_GEOFENCE_BREACH_ENTERING_P1 + (additional & 0x0F) + (10 * ((address & 0x03) & 0x01));
                                            ret = (LMSCore.E_SYSTEM_EVENT_CODE)sec;
                                        }
                                        else
                                            ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_330_HAZARD_GEOFENCE_BREACH_ENTERING_P1;
                                        break;
                                }
                                break;
                        }
                    }
                    break;
                case 0x62: // 98 Energizer Network Low Bat alarm
                    ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_210_TPSTANDALONE_EVENT;
                    break;
                case 0x63: // 99 Bat Recoverd alarm
                    ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_211_TPSTANDALONE_EVENT;
                    break;
                case 0x67: // 103 Ward Engage 
                    ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_108_FRONTENDEVENT_BASEUNIT_RECONNECTED_OR_MOVED;
                    break;
                case 0x68: // 104 Ward Disengage
                    ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_109_FRONTENDEVENT_BASEUNIT_DISCONNECTED;
                    break;
                case 0x69: // 105 Intruder Disarmed.
                    ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_955_INTRUDER_DISABLED_VA;
                    withSL = false;
                    break;
                case 0x70: // 112 NFC
                    ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_390_NFC_TRACER_TRACKER;
                    break;
                case 0x71: // 113 UnAuthorised Head Unit    
                    ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_201_UNAUTHORISED_HEAD_UNIT;
                    break;
                case 0x72: // 114 OffBody/TamperAlarm
                    ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_170_OFFBODY_TAMPER_TRACKER_PERSONAL_TRACKER;
                    break;
                case 0x74: // 116 Ward Disengaged Disarmed
                    ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_956_WARD_DISENGAGED_DISARMED_VA;
                    withSL = false;
                    break;
                case 0x73: // 115 Ward Timeout Standalone
                    ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_102_FRONTENDEVENT_UNMANNED_TIMEOUT;
                    break;
                case 0x76: // 118 Ward missing at time time off activation
                    ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_1200_FRONTEND_EVENTS_WARD_MISSING;
                    break;
                case 0x78: // 120 Date & Time Updated SL
                    {
                        ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_1010_TPSTANDALONE_EVENT;     
                        // This tests the whole additional byte, not its low nibble: address 2 with
                        // additional 4 gives CODE_1010 plus 4, while additional 11 or any other
                        // address leaves CODE_1010.
                        if (address == 2 && additional > 0 && additional <= 10)
                        {
                            int sec = (int)LMSCore.E_SYSTEM_EVENT_CODE.CODE_1010_TPSTANDALONE_EVENT + additional;
                            ret = (LMSCore.E_SYSTEM_EVENT_CODE)sec;
                        }
                    }
                    break;
                case 0x79: // 121 App Message SL
                    ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_500_TPSTANDALONE_EVENT;
                    withSL = false;
                    break;
                case 0x7A: // 122 Navigation Timeout SL
                    ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_800_TP_NAVIGATION_TIMEOUT;
                    withSL = false;
                    break;
                case 0x7B: // 123 Geo-Fence Active From History
                    ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_810_TPSTANDALONE_EVENT;
                    withSL = false;
                    // The range test covers the whole byte, but the offset uses only the low
                    // nibble plus 10 for an odd address: additional 5 at address 1 gives CODE_810
                    // plus 15; additional 0 or above 25 gives CODE_810.
                    if (additional > 0 && additional <= 25)
                    {
                        int sec = (int)LMSCore.E_SYSTEM_EVENT_CODE.CODE_810_TPSTANDALONE_EVENT + (additional & 0x0F) + (10 * ((address & 0x03) & 0x01));
                        ret = (LMSCore.E_SYSTEM_EVENT_CODE)sec;
                    }
                    else
                        ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_810_TPSTANDALONE_EVENT;
                    break;
                case 0x7D: // 125 Tracking Point Event
                    ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_700_TPENTERED_TRACKINGPOINT;
                    withSL = false;
                    break;
                case 0x80: // 128 Event History Snapshot Event
                    {
                        ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_100_AGSOS_ROUTINE;
                        // Reset here so that a snapshot at an address other than 2 returns
                        // CODE_100 with withSL true.
                        withSL = true;
                        if (address != 2)
                        {
                            // This break leaves the outer switch on alarmType, so the method
                            // returns the defaults just set.
                            break;
                        }

                        // The high nibble picks a base number and the low nibble, 1 to 10, an
                        // index counted from 1: additional 0x13 gives 1300 + 3 - 1 = 1302, and
                        // 0x11 gives 1300 itself. A low nibble of 0 or above 10, or a high nibble
                        // of 0xB0 or more, leaves CODE_100.
                        switch (additional & 0xF0)
                        {
                            case 0x00: //Test Mode ON
                                if (((additional & 0x0F) > 0) && ((additional & 0x0F) <= 10))
                                {
                                    int sec = 1460 + (additional & 0x0F) - 1;
                                    ret = (LMSCore.E_SYSTEM_EVENT_CODE)sec;
                                }
                                break;
                            case 0x10: //Battery Charging Start
                                if (((additional & 0x0F) > 0) && ((additional & 0x0F) <= 10))
                                {
                                    int sec = 1300 + (additional & 0x0F) - 1;
                                    ret = (LMSCore.E_SYSTEM_EVENT_CODE)sec;
                                }
                                break;
                            case 0x20: //Battery Charging End
                                if (((additional & 0x0F) > 0) && ((additional & 0x0F) <= 10))
                                {
                                    int sec = 1320 + (additional & 0x0F) - 1;
                                    ret = (LMSCore.E_SYSTEM_EVENT_CODE)sec;
                                }
                                break;
                            case 0x30: //Battery Health ON
                                if (((additional & 0x0F) > 0) && ((additional & 0x0F) <= 10))
                                {
                                    int sec = 1340 + (additional & 0x0F) - 1;
                                    ret = (LMSCore.E_SYSTEM_EVENT_CODE)sec;
                                }
                                break;
                            case 0x40: //Power ON
                                if (((additional & 0x0F) > 0) && ((additional & 0x0F) <= 10))
                                {
                                    // Power ON uses base 403, so it spans 403 to 412 instead of a
                                    // 13xx or 14xx block.
                                    int sec = 403 + (additional & 0x0F) - 1;
                                    ret = (LMSCore.E_SYSTEM_EVENT_CODE)sec;
                                }
                                break;
                            case 0x50: //Power Off
                                if (((additional & 0x0F) > 0) && ((additional & 0x0F) <= 10))
                                {
                                    int sec = 1360 + (additional & 0x0F) - 1;
                                    ret = (LMSCore.E_SYSTEM_EVENT_CODE)sec;
                                }
                                break;
                            case 0x60: //Protection On
                                if (((additional & 0x0F) > 0) && ((additional & 0x0F) <= 10))
                                {
                                    int sec = 1380 + (additional & 0x0F) - 1;
                                    ret = (LMSCore.E_SYSTEM_EVENT_CODE)sec;
                                }
                                break;
                            case 0x70: //Protection Off
                                if (((additional & 0x0F) > 0) && ((additional & 0x0F) <= 10))
                                {
                                    int sec = 1400 + (additional & 0x0F) - 1;
                                    ret = (LMSCore.E_SYSTEM_EVENT_CODE)sec;
                                }
                                break;
                            case 0x80: //GEO-Fence Set
                                if (((additional & 0x0F) > 0) && ((additional & 0x0F) <= 10))
                                {
                                    int sec = 1420 + (additional & 0x0F) - 1;
                                    ret = (LMSCore.E_SYSTEM_EVENT_CODE)sec;
                                }
                                break;
                            case 0x90: //GEO-Fence Set
                                if (((additional & 0x0F) > 0) && ((additional & 0x0F) <= 10))
                                {
                                    int sec = 1440 + (additional & 0x0F) - 1;
                                    ret = (LMSCore.E_SYSTEM_EVENT_CODE)sec;
                                }
                                break;
                            case 0xA0: //BH Percent 
                                if (((additional & 0x0F) > 0) && ((additional & 0x0F) <= 10))
                                {
                                    // BH Percent uses base 116, so it spans 116 to 125.
                                    int sec = 116 + (additional & 0x0F) - 1;
                                    ret = (LMSCore.E_SYSTEM_EVENT_CODE)sec;
                                }
                                break;
                        }//switch (additional & 0xF0)
                    }
                    break;
                // Types 0x90, 0x91 and 0xB2 clear withSL; 0xF1 and 0xF3 keep it true.
                case 0x90: // 144
                    ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_950_TPSTANDALONE_EVENT;
                    withSL = false;
                    break;
                case 0x91: // 145
                    ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_951_TPSTANDALONE_EVENT;
                    withSL = false;
                    break;
                case 0xB2: // 178
                    ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_910_TPSTANDALONE_EVENT;
                    withSL = false;
                    break;
                case 0xF1: // 241
                    ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_200_TPSTANDALONE_EVENT;
                    break;
                case 0xF3: // 243
                    ret = LMSCore.E_SYSTEM_EVENT_CODE.CODE_720_TPSTANDALONE_EVENT;
                    break;
                // Unknown alarm types return the initial CODE_100 with withSL true.
                default:

                    break;
            }
            return ret;
        }
    }
}
