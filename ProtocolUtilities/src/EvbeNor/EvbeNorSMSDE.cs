using System;
using System.Globalization;
using ProtocolUtilities.common;
using LMSCore;


namespace ProtocolUtilities.EvbeNor
{
    /// <summary>
    /// Represents a SMS protocol sent by a EvbeNor-like device in Germany A.K.A. GeoDog
    ///
    /// All expted sms messages start with one of the following commands:
    ///     "SOS - Mit Tracking"
    ///     "Kein GPS-Fix"
    ///     
    /// More to come in a later, unsupported phase...
    /// </summary>
    public class EvbeNorSMSDE : ISMSProtocol
    {
        # region Class Members

        private string m_smsContent;
        private string[] m_smsLines;
        private GPSData m_gpsData;
        private DateTime m_smsDateTime;
        private E_SMS_BEHAVIOR_TYPE m_smsBehaviorType;
        private E_SYSTEM_EVENT_CODE m_eventCode = E_SYSTEM_EVENT_CODE.UNKNOWN_SYSTEM_EVENT;
        private bool m_isWithSpeakListen = true;
        private string m_locationInformation = string.Empty;
        private string m_batteryLevel = string.Empty;

        # endregion

        #region Ctors

        /// <summary>
        /// With this constructor nothing is parsed; the getters return the field defaults,
        /// including speak-listen true and null GPS data.
        /// </summary>
        public EvbeNorSMSDE()
        {
        }

        public EvbeNorSMSDE(string smsContent, DateTime smsDateTime)
        {
            this.m_smsContent = smsContent;
            this.m_smsDateTime = smsDateTime;
            // Split only on '\n', so with CRLF endings each line keeps a trailing '\r'; StartsWith
            // checks still match, but EndsWith("ist") on line 0 fails and values taken from lines
            // keep the '\r' unless trimmed.
            this.m_smsLines = smsContent.Split('\n');

            // Parsing runs in the constructor, so unrecognised or too-short content throws here
            // and no object is created.
            ParseSMS();
        }

        

        #endregion

        #region Private Methods

        /// <summary>
        /// Parses the content of the SMS received and sets relevant class members.
        /// </summary>
        private void ParseSMS()
        {
            # region message to control panel which is not a cancellation

            // Order matters: this check comes before "12FM" and "12CM", so a battery message
            // holding those texts is still read as battery status.
            if (this.m_smsContent.StartsWith("Akkukapazitaet"))
            {
                this.m_eventCode = E_SYSTEM_EVENT_CODE.BATTERY_LEVEL_STATUS;
                this.m_smsBehaviorType = E_SMS_BEHAVIOR_TYPE.STANDALONE_EVENT;
                this.m_isWithSpeakListen = false;

                // Only a message mentioning "Letzte" carries a position, expected on line 2;
                // otherwise the GPS data stays null.
                if (this.m_smsContent.Contains("Letzte"))
                {
                    string gMapsURL = this.m_smsLines[2];
                    this.m_gpsData = GetGPSDataFromEvbeNorSMS(gMapsURL, this.m_smsDateTime);
                }

                // Runs after the GPS step so both come from the same message; a first line with
                // fewer than three words throws and stops construction.
                this.m_batteryLevel = ExtractBatteryLevel(this.m_smsLines[0]);

                return; // no further parsing needed
            }

            // Contains, not StartsWith, so these markers are found anywhere in the text of any
            // message that got past the battery check.
            if (this.m_smsContent.Contains("12FM"))
            {
                this.m_isWithSpeakListen = false;
                this.m_eventCode = E_SYSTEM_EVENT_CODE.GEODOG_ONOFFMODE_MANUEL_FM;
                this.m_smsBehaviorType = E_SMS_BEHAVIOR_TYPE.STANDALONE_EVENT;

                return; // no further parsing needed
            }

            if (this.m_smsContent.Contains("12CM"))
            {
                this.m_isWithSpeakListen = false;
                this.m_eventCode = E_SYSTEM_EVENT_CODE.GEODOG_ONOFFMODE_MANUEL_CM;
                this.m_smsBehaviorType = E_SMS_BEHAVIOR_TYPE.STANDALONE_EVENT;

                return; // no further parsing needed
            }

            # endregion

            # region SOS Standard SMS messages

            if (this.m_smsContent.StartsWith("SOS - Aktualisierte"))
            {
                this.m_isWithSpeakListen = false;
                this.m_eventCode = E_SYSTEM_EVENT_CODE.GEODOG_SOS_UPDATE;
                this.m_smsBehaviorType = E_SMS_BEHAVIOR_TYPE.GPS_COORDINATES_ONLY;

                string gMapsURL = this.m_smsLines[2]; 
                this.m_gpsData = GetGPSDataFromEvbeNorSMS(gMapsURL, this.m_smsDateTime);
                return; // no further parsing needed
            }

            if (this.m_smsContent.StartsWith("SOS - Ende"))
            {
                this.m_isWithSpeakListen = false;
                this.m_eventCode = E_SYSTEM_EVENT_CODE.GEODOG_SOS_END;
                this.m_smsBehaviorType = E_SMS_BEHAVIOR_TYPE.REATTACH_TO_EXISTING_EVENT;

                return; // no further parsing needed
            }

            if (this.m_smsContent.StartsWith("SOS - Abbruch"))
            {
                this.m_isWithSpeakListen = false;
                this.m_eventCode = E_SYSTEM_EVENT_CODE.GEODOG_SOS_ABORT;
                this.m_smsBehaviorType = E_SMS_BEHAVIOR_TYPE.REATTACH_TO_EXISTING_EVENT;

                return; // no further parsing needed
            }

            if (this.m_smsContent.StartsWith("SOS - Status"))
            {
                this.m_isWithSpeakListen = false;
                this.m_eventCode = E_SYSTEM_EVENT_CODE.GEODOG_SOSSTATUS;
                this.m_smsBehaviorType = E_SMS_BEHAVIOR_TYPE.STANDALONE_EVENT;

                return; // no further parsing needed
            }

            // Must stay after the "SOS - Aktualisierte", "Ende", "Abbruch" and "Status" checks,
            // since those texts also start with "SOS -" and would be taken as a new emergency with
            // speak-listen.
            if (this.m_smsContent.StartsWith("SOS -"))
            {
                this.m_isWithSpeakListen = true;
                this.m_eventCode = E_SYSTEM_EVENT_CODE.EMERGENCY_BUTTON_PUSHED_MAX_LEVEL;
                this.m_smsBehaviorType = E_SMS_BEHAVIOR_TYPE.STANDALONE_EVENT;

                string setOrUpdateLine = string.Empty;
                if (this.m_smsContent.Contains("Letzte"))
                {
                    // With "Letzte" the last-position block comes first, so the set/update flags
                    // sit on line 7, not line 3; the message needs at least eight lines or an
                    // IndexOutOfRangeException leaves the constructor.
                    setOrUpdateLine = this.m_smsLines[7];

                    // lastPositionLine contains GPS coordinates, if a position package is reported
                    string lastPositionLine = this.m_smsLines[3];

                    string lastPositionTimeStamp = string.Empty;

                    lastPositionTimeStamp = this.m_smsLines[6];

                    this.m_gpsData = GetGPSDataFromEvbeNorSMS(lastPositionLine, lastPositionTimeStamp, this.m_smsDateTime);
                }
                else
                {
                    setOrUpdateLine = this.m_smsLines[3];
                }

                // Plain substring test on the whole line, so any capital C anywhere in it marks
                // the device as in the cradle.
                if (setOrUpdateLine.Contains("C"))
                    this.m_locationInformation = "In Cradle";

                // Replaces the emergency code set above while speak-listen stays on; both flags
                // can apply to one message.
                if (setOrUpdateLine.Contains("R"))
                    this.m_eventCode = E_SYSTEM_EVENT_CODE.GEODOG_SOS_WITHOUT_PANIC_DEACTIVATED;
            }

            # endregion

            # region Normal messages for "position" request to GeoDog device

            else if ((this.m_smsLines[0].EndsWith("ist")))
            // response to "position" sms
            {
                this.m_isWithSpeakListen = false;
                this.m_eventCode = E_SYSTEM_EVENT_CODE.GEODOG_SOS_UPDATE;
                this.m_smsBehaviorType = E_SMS_BEHAVIOR_TYPE.GPS_COORDINATES_ONLY;

                // In a position reply the map link is on line 1, one line earlier than in the
                // "Kein GPS" and "Aktualisierte" messages.
                string gMapsURL = this.m_smsLines[1];
                this.m_gpsData = GetGPSDataFromEvbeNorSMS(gMapsURL, this.m_smsDateTime);

                return;
                // no further parsing needed
            }
            else if (this.m_smsContent.StartsWith("Kein GPS"))
            {
                this.m_isWithSpeakListen = false;
                this.m_eventCode = E_SYSTEM_EVENT_CODE.GEODOG_SOS_UPDATE;
                this.m_smsBehaviorType = E_SMS_BEHAVIOR_TYPE.GPS_COORDINATES_ONLY;

                string gMapsURL = this.m_smsLines[2];
                this.m_gpsData = GetGPSDataFromEvbeNorSMS(gMapsURL, this.m_smsDateTime);
                return; // no further parsing needed
            }
            else if (this.m_smsContent.StartsWith("Alive"))
            {
                this.m_isWithSpeakListen = false;
                this.m_eventCode = E_SYSTEM_EVENT_CODE.GEODOG_ALIVE;
                this.m_smsBehaviorType = E_SMS_BEHAVIOR_TYPE.STANDALONE_EVENT;

                // no GPS coordinates are sent with this message
                return;  // no further parsing needed
            }

            // parsing has gone wrong - no valid message provided
                else throw new Exception("SMS content is not recognized as EvbeNor protocol.");

            # endregion
        }


        private string ExtractBatteryLevel(string batteryLevelLine)
        {
            string batteryLevel = string.Empty;
            string[] values = batteryLevelLine.Split(' ');
            // Takes the third space-separated word, e.g. "Akkukapazitaet ist 85%." gives "85%."
            // and then "85" after the trim.
            batteryLevel = values[2];
            batteryLevel = batteryLevel.Trim(' ', '.', '%');

            return batteryLevel;
        }

        /// <summary>
        /// Gets all needed information as a GPSData structure from the EvbeNor SMS content.
        /// 
        /// This method tries to catch two different scenarios
        /// a) GPS data from a device without fix, so a missing GPS fix behaviro is enabled
        /// b) GPS data from a devince with a valid fix, the provided GPS coordinates should be a valid fix
        /// </summary>
        /// <param name="gMapsURL"></param>
        /// <param name="smsGpsDateTime"></param>
        /// <returns></returns>
        private static GPSData GetGPSDataFromEvbeNorSMS(string gMapsURL, string smsGpsDateTime, DateTime smsDateTime)
        {
            DateTime gpsDateTime = smsDateTime;
            try
            {
                // Expects 14 digits, e.g. "20140827124900"; the value is taken as UTC and turned
                // into the server's local time.
                gpsDateTime = DateTime.ParseExact(smsGpsDateTime.Trim(), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
                gpsDateTime = DateTime.SpecifyKind(gpsDateTime, DateTimeKind.Utc);
                gpsDateTime = gpsDateTime.ToLocalTime();
            }
            catch (Exception)
            {
                // no exception here, keep the SMS time if the new one can't be parsed due to errors
            }

            return GetGPSDataFromEvbeNorSMS(gMapsURL, gpsDateTime);
        }


        private static GPSData GetGPSDataFromEvbeNorSMS(string gMapsURL, DateTime gpsDateTime)
        {
            // Latitude and longitude stay unset when the link matches none of the known hosts or
            // its text cannot be cut apart; the time is set either way.
            GPSData gpsData = new GPSData();
            gpsData.Time = gpsDateTime;

            try
            {
                // mobile GeoDog
                if (gMapsURL.Contains("m.geodog.de"))
                {
                    // If "?b=" is missing, IndexOf gives -1 and the cut starts at index 2 instead
                    // of failing; a missing "&z" throws and is caught below.
                    string strLatLng = gMapsURL.Substring(gMapsURL.IndexOf("?b=") + 3);
                    strLatLng = strLatLng.Substring(0, strLatLng.IndexOf("&z"));
                    string[] valuesGeoDog =  (strLatLng.Split(new string[] { "&l=" }, StringSplitOptions.None));
                    gpsData.Latitude = valuesGeoDog[0].Trim();
                    gpsData.Longitude = valuesGeoDog[1].Trim();
                }

                // Blackberry: "http://maps.blackberry.com/?lat=52.66671&lon=13.35198&label=Position_13:18:08/27-08-14"
                else if (gMapsURL.Contains("maps.blackberry.com"))
                {
                    string strLatLon = gMapsURL.Substring(gMapsURL.IndexOf("?lat=") + 5);
                    strLatLon = strLatLon.Substring(0, strLatLon.IndexOf("&label"));
                    string[] values = (strLatLon.Split(new string[] { "&lon=" }, StringSplitOptions.None));
                    gpsData.Latitude = values[0].Trim();
                    gpsData.Longitude = values[1].Trim();
                }
                // iPhone: "http://maps.apple.com/?near=52.585884,13.653. 664&z=15&t=h&q=GPS-Ortung:_27.August_2014-12:49"
                else if (gMapsURL.Contains("maps.apple.com"))
                {
                    string strLatLon = gMapsURL.Substring(gMapsURL.IndexOf("?near=") + 6);
                    strLatLon = strLatLon.Substring(0, strLatLon.IndexOf("&z"));
                    // Each coordinate is trimmed but not checked, so inner spaces as in the sample
                    // above stay in the value.
                    string[] values = (strLatLon.Split(new string[] { "," }, StringSplitOptions.None));
                    gpsData.Latitude = values[0].Trim();
                    gpsData.Longitude = values[1].Trim();
                }
                // Android: "https://maps.google.com/maps?q=loc:52.646668,13.3531&z=17&hl=de&t=m"
                else if (gMapsURL.Contains("maps.google.com"))
                {
                    // Cuts after the first "loc:" up to the next "&", so the text between them
                    // must be "lat,lng"; a link without "loc:" starts from index 3.
                    string strLatLong = gMapsURL.Substring(gMapsURL.IndexOf("loc:") + 4);
                    strLatLong = strLatLong.Substring(0, strLatLong.IndexOf("&"));
                    string[] values = strLatLong.Split(',');
                    gpsData.Latitude = values[0].Trim();
                    gpsData.Longitude = values[1].Trim();
                }
            }
            catch (Exception)
            {
                // in case of any exception all gps values are empty, independent of the provided GPS timestamp
            }

            return gpsData;
        }

        #endregion

        #region ISMSProtocol Members

        public E_SYSTEM_EVENT_CODE GetSystemEventCode()
        {
            return this.m_eventCode;
        }

        public bool IsSpeakListen()
        {
            return this.m_isWithSpeakListen;
        }

        public GPSData GetGPSData()
        {
            return this.m_gpsData;
        }

        public string GetBatteryLevel()
        {
            return this.m_batteryLevel;
        }

        public string GetLocationInformation()
        {
            return this.m_locationInformation;
        }

        public E_SMS_BEHAVIOR_TYPE GetBehaviorType()
        {
            return this.m_smsBehaviorType;
        }

        public string BuildRequestPositionMessage()
        {
            return "position";
        }

        public bool SupportVolumeUpDown()
        {
            return true;
        }

        public bool DisplayMissingVoiceAfterTimeout()
        {
            return true;
        }

        public string GetSMSResponse()
        {
            return string.Empty;
        }


        #endregion
    }
}
