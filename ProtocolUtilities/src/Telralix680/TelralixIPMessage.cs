/*
 * Holds the data of one Telralix IP message with its alarms in a list, and GetMostRecentGPSData
 * picks the newest GPS position among those alarms.
 */
using System.Collections.Generic;
using ProtocolUtilities.common;

namespace ProtocolUtilities.Telralix680
{
    public class TelralixIPMessage
    {
        public TelralixIPMessage()
        {
            // Every text field starts empty and Alarms starts as an empty list, so callers can add
            // alarms directly.
            DeviceID = string.Empty;
            SimPhone = string.Empty;
            GSMCellId = string.Empty;
            Loc = string.Empty;
            IMEI = string.Empty;
            SWVersion = string.Empty;
            BatteryLevel = string.Empty;
            Alarms = new List<TelralixAlarm>();
        }

        public string DeviceID { get; set; }

        public string SimPhone { get; set; }

        public string GSMCellId { get; set; }

        public string Loc { get; set; }

        public string IMEI { get; set; }

        public string SWVersion { get; set; }

        public string BatteryLevel { get; set; }

        public List<TelralixAlarm> Alarms { get; set; }

        /// <summary>
        /// Method searches the most recent <see cref="ProtocolUtilities.common.GPSData"/> from the
        /// <see cref="ProtocolUtilities.Telralix680.TelralixAlarm"/> list contained in the <see cref="ProtocolUtilities.Telralix680.TelralixIPMessage"/>.
        /// </summary>
        /// <returns>
        /// <see cref="ProtocolUtilities.common.GPSData"/>
        /// </returns>
        public GPSData GetMostRecentGPSData()
        {
            // Keeps the position with the greatest Time; the strict comparison keeps the first of
            // several equal times, and an empty Alarms list returns null.
            GPSData bestGPSData = null;

            foreach (TelralixAlarm a in Alarms)
            {
                if (bestGPSData == null || a.gpsData.Time > bestGPSData.Time)
                {
                    bestGPSData = a.gpsData;
                }
            }

            return bestGPSData;
        }
    }
}
