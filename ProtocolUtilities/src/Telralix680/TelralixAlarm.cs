/*
 * Holds one alarm of a Telralix message: its event code, its Q qualifier, its device type and its
 * GPS position. ToString turns the event code, and for some codes the Q value, into a readable
 * alarm name.
 */
using System;
using ProtocolUtilities.common;

namespace ProtocolUtilities.Telralix680
{
    public class TelralixAlarm
    {
        /// <summary>
        /// Constructor of <see cref="TelralixAlarm"/>.
        /// </summary>
        public TelralixAlarm() 
        {
            // int.MinValue marks Q and EventCode as not set; an alarm left this way matches no
            // case in ToString and reads as Unknown alarm.
            Q = int.MinValue;
            EventCode = int.MinValue;
            TypeOfDevice = string.Empty;
            // gpsData starts as a new GPSData object, so GetMostRecentGPSData in TelralixIPMessage
            // can read its Time even for alarms that keep this default.
            gpsData = new GPSData();
        }

        /// <summary>
        /// Gets or sets the Q value of SCAIP protocol data.
        /// </summary>
        public int Q { get; set; }

        /// <summary>
        /// Gets or sets the event code.
        /// </summary>
        public int EventCode { get; set; }

        /// <summary>
        /// <see cref="System.String"/> indicating the device type.
        /// </summary>
        public String TypeOfDevice { get; set; }

        /// <summary>
        /// <see cref="ProtocolUtilities.common.GPSData"/> class that contains gps position data.
        /// </summary>
        public GPSData gpsData { get; set; }

        /// <summary>
        /// Method for getting user-friendly alarm string.
        /// </summary>
        /// <returns>
        /// Alarm string.
        /// </returns>
        public override string ToString()
        {
            // Only device type 01 has names; any other type, including the empty default, gives
            // Unknown alarm.
            if (TypeOfDevice == "01")
            {
                switch (EventCode)
                {
                    case 100:
                        return "Alert button";
                    case 104:
                        return "Fall detection";
                    case 105:
                        return "Amber Alert";
                    // Codes 106, 305 and 316 also depend on Q, where 1 and 3 select the two names;
                    // e.g. 305 with Q 3 gives Switch OFF, and any other Q breaks out to Unknown
                    // alarm.
                    case 106:
                        {
                            if (Q == 1)
                            {
                                return "Zone Alarm Out";
                            }
                            else if (Q == 3)
                            {
                                return "Zone Alarm In";
                            }
                            break;
                        }
                    case 107:
                        return "Are you ok";
                    case 108:
                        return "Periodical call";
                    case 109:
                        return "SIM Swap";
                    case 305:
                        {
                            if (Q == 1)
                            {
                                return "Switch ON";
                            }
                            else if (Q == 3)
                            {
                                return "Switch OFF";
                            }
                            break;
                        }
                    case 308:
                        return "Low battery";
                    case 316:
                        {
                            if (Q == 1)
                            {
                                return "Battery over";
                            }
                            else if (Q == 3)
                            {
                                return "Battery loaded";
                            }
                            break;
                        }
                    case 411:
                        return "Setting remote";
                    case 412:
                        return "Update firmware";
                    case 413:
                        return "Update firmware failure";
                    case 414:
                        return "SMS request error";
                    case 416:
                        return "Alarm including data";
                    case 417:
                        return "Data transmission";
                    case 418:
                        return "Factory settings";
                    case 602:
                        return "Periodical test";
                    case 605:
                        return "Read event log";
                    default:
                        break;
                }
            }

            // Reached for codes not listed, for Q values that match neither name and for device
            // types other than 01.
            return "Unknown alarm";
        }
    }
}
