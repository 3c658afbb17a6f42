/*
 * Decodes one SMS text of underscore-separated fields into an event code, a behaviour type, a
 * speak-listen flag, a battery level and GPS data, which the getters then return. The constructor
 * that takes content parses at once, so a message with an unrecognized prefix makes construction
 * throw; the parameterless constructor parses nothing and leaves the defaults. ParseSMS chooses a
 * branch by the message prefix, handling each "!" prefix and its "E" counterpart the same. The
 * branches share ExtractGPSDataFromSMS, which reads fixed field positions. Only the emergency
 * prefix sets a reply text and reads its event code from the message.
 */
using System;
using ProtocolUtilities;
using ProtocolUtilities.common;
using LMSCore;

namespace ProtocolUtilities.Twig
{
    public class NeatNemoSMS : ISMSProtocol
    {
        #region " Members "
        private string m_smsContent;
        /// <summary>
        /// These defaults come back unchanged for the car messages and for an object built with the
        /// parameterless constructor.
        /// </summary>
        private E_SYSTEM_EVENT_CODE m_eventCode = E_SYSTEM_EVENT_CODE.CODE_100_AGSOS_ROUTINE;
        private bool m_isWithSpeakListen = true;
        /// <summary>
        /// Stays null until a message with GPS fields is parsed.
        /// </summary>
        private GPSData m_gpsData;
        private string m_locationInformation = String.Empty;
        private string m_batteryLevel = String.Empty;
        private DateTime m_smsDateTime;
        /// <summary>
        /// Left at the enum's default (zero) value when no branch sets it.
        /// </summary>
        private E_SMS_BEHAVIOR_TYPE m_smsBehaviorType;
        private int m_triggerDevice = 0;
        private string m_smsResponse = String.Empty;
        #endregion

        #region " Constructors "
        public NeatNemoSMS()
        {

        }

        public NeatNemoSMS(string smsContent, DateTime smsDateTime)
        {
            this.m_smsContent = smsContent;
            this.m_smsDateTime = smsDateTime;
            ParseSMS();
        }
        #endregion

        #region " Methods "
        private void ParseSMS()
        {
            // Field positions used below: 3 battery, 6 latitude, 7 longitude, 8 date, 9 time, 10
            // speed and 12 info code; the emergency event code is the second-to-last field.
            string[] protocolFields = this.m_smsContent.Split(new char[] { '_' });

            if (m_smsContent.StartsWith("!EMG") || m_smsContent.StartsWith("EEMG"))
            {
                //SEC 100  Emergency SMS button press
                //SEC 1005 ASSAILANT button press
                //SEC 1004 Duress button press
                //SEC 1002 SCARM button press
                //SEC 1003 RECCON button press
                //SEC 105 Lone Worker Checkin button press
                //SEC 106 Lone Worker checkout button press
                //SEC 360 NFC button press
                m_isWithSpeakListen = true;
                // Runs before the battery is read, so a message too short to have field 3 still
                // gets an event code but then throws IndexOutOfRangeException out of the
                // constructor.
                m_eventCode = ExtractEventCode(protocolFields);
                m_smsBehaviorType = E_SMS_BEHAVIOR_TYPE.STANDALONE_EVENT;
                // Only this branch sets a reply; every other message leaves GetSMSResponse
                // returning an empty string.
                m_smsResponse = "?EMG";
                // Battery text loses its percent sign and leading zeros: "085%" gives "85", and
                // "000%" gives "0".
                this.m_batteryLevel = protocolFields[3].Trim('%').TrimStart('0').PadLeft(1, '0');
                ExtractGPSDataFromSMS(protocolFields);
                return;
            }

            if (m_smsContent.StartsWith("!ASS") || m_smsContent.StartsWith("EASS"))
            {
                //SEC 1005 ASSAILANT button press
                m_isWithSpeakListen = true;
                // The code is fixed here instead of being read from the fields.
                m_eventCode = E_SYSTEM_EVENT_CODE.CODE_1005_FRONTEND_VIOLENT_MONITORING;
                m_smsBehaviorType = E_SMS_BEHAVIOR_TYPE.STANDALONE_EVENT;
                this.m_batteryLevel = protocolFields[3].Trim('%').TrimStart('0').PadLeft(1, '0');
                ExtractGPSDataFromSMS(protocolFields);
                return;
            }

            if (m_smsContent.StartsWith("!LOC") || m_smsContent.StartsWith("ELOC"))
            {
                //SEC 1269 POSITION REQUESTED
                m_isWithSpeakListen = false;
                m_eventCode = E_SYSTEM_EVENT_CODE.CODE_1269_TP_POSITION_REQUESTED;
                m_smsBehaviorType = E_SMS_BEHAVIOR_TYPE.GPS_COORDINATES_ONLY;
                this.m_batteryLevel = protocolFields[3].Trim('%').TrimStart('0').PadLeft(1, '0');
                ExtractGPSDataFromSMS(protocolFields);
                return;
            }

            // The car messages return straight away with every field at its default: CODE_100,
            // speak-listen true, no GPS data and an empty battery level.
            if (m_smsContent.StartsWith("!CIN"))
            {
                //Car In
                return;
            }

            if (m_smsContent.StartsWith("ECIN"))
            {
                //Car In in Hungarian
                return;
            }

            if (m_smsContent.StartsWith("!CND"))
            {
                //Car Not in Dock
                return;
            }

            if (m_smsContent.StartsWith("ECND"))
            {
                //Car Not in Dock in Hungarian
                return;
            }

            if (m_smsContent.StartsWith("!INF") || m_smsContent.StartsWith("EINF"))
            {
                m_isWithSpeakListen = false;
                m_smsBehaviorType = E_SMS_BEHAVIOR_TYPE.STANDALONE_EVENT;
                this.m_batteryLevel = protocolFields[3].Trim('%').TrimStart('0').PadLeft(1, '0');
                ExtractGPSDataFromSMS(protocolFields);
                // Battery and GPS are already stored when this index is read, so a message without
                // field 12 throws after partly filling the object.
                string smsDefinedInfo = protocolFields[12];
                switch (smsDefinedInfo)
                {
                    case "001": //Tracker Located and Battery Good
                        m_eventCode = E_SYSTEM_EVENT_CODE.CODE_1261_TP_LOCATED_AND_BATTERY_GOOD;
                        break;
                    case "002": //Tracker Located and Battery Low
                        m_eventCode = E_SYSTEM_EVENT_CODE.CODE_1273_TP_LOCATED_AND_BATTERY_LOW;
                        break;
                    case "003": //Tracker Located and Battery Dead
                        m_eventCode = E_SYSTEM_EVENT_CODE.CODE_1274_TP_LOCATED_AND_BATTERY_DEAD;
                        break;
                    case "007": //Tracker Not Located and Battery Good
                        m_eventCode = E_SYSTEM_EVENT_CODE.CODE_1263_TP_NOT_LOCATED_AND_BATTERY_GOOD;
                        break;
                    case "008": //Tracker Not Located and Battery Low
                        m_eventCode = E_SYSTEM_EVENT_CODE.CODE_1264_TP_NOT_LOCATED_AND_BATTERY_LOW;
                        break;
                    case "012": //Tracker Location Timeout and Battery Dead
                        m_eventCode = E_SYSTEM_EVENT_CODE.CODE_1275_TP_NOT_LOCATED_AND_BATTERY_DEAD;
                        break;
                    case "013": //Tracker Manually Located
                        m_eventCode = E_SYSTEM_EVENT_CODE.CODE_1267_TP_MANUALLY_LOCATED;
                        break;
                    // Any other info code, including unlisted ones such as "004", maps to
                    // CODE_1276.
                    default:
                        m_eventCode = E_SYSTEM_EVENT_CODE.CODE_1276_TP_MAASS_VALIDATION_MESSAGE;
                        break;
                }
                return;
            }

            // Reached only when no prefix matched; the exception escapes the constructor.
            throw new Exception("SMS content is not recognized as Twig SMS protocol.");
        }

        private E_SYSTEM_EVENT_CODE ExtractEventCode(string[] smsProtocolFields)
        {
            string eventCode;
            E_SYSTEM_EVENT_CODE ret;

            try
            {
                // Reads the second-to-last field, trimmed, so a message ending "_02_X" yields
                // "02". A message with no underscore gives index -1, which throws and is caught
                // below.
                eventCode = smsProtocolFields[smsProtocolFields.Length - 2].Trim();

                switch (eventCode)
                {
                    case "01": //Panic Button
                        ret = E_SYSTEM_EVENT_CODE.CODE_1004_FRONTEND_VOLUNTARY_MONITORING;
                        break;
                    case "02": //Emergency Button
                        ret = E_SYSTEM_EVENT_CODE.CODE_1001_CONTACT_FWCC_VM;
                        break;
                    case "04": //SCARM Button Press: "04"
                        ret = E_SYSTEM_EVENT_CODE.CODE_1002_FRONTEND_SC_ARM;
                        break;
                    case "05": //Lone Worker Check In Button Press: "05"
                        ret = E_SYSTEM_EVENT_CODE.CODE_106_FRONTEND_CHECK_IN;
                        break;
                    case "06": //Lone Worker Check Out Button Press: "06"
                        ret = E_SYSTEM_EVENT_CODE.CODE_105_FRONTEND_CHECK_OUT;
                        break;
                    case "07": //NFC button Press: "07"
                        ret = E_SYSTEM_EVENT_CODE.CODE_360_NFC_STANDALONE;
                        break;
                    case "10": //SOS
                        ret = E_SYSTEM_EVENT_CODE.CODE_1261_TP_LOCATED_AND_BATTERY_GOOD;
                        break;
                    case "11": //Lone Worker Timeout/manual position request: "11"
                        ret = E_SYSTEM_EVENT_CODE.CODE_1267_TP_MANUALLY_LOCATED;
                        break;
                    case "12": //High Tracking Alert
                        ret = E_SYSTEM_EVENT_CODE.CODE_230_SPEED_GEOFENCE_BREATC_NEW;
                        break;
                    case "13": //Config Download
                        ret = E_SYSTEM_EVENT_CODE.CODE_1279_TP_DL_CONFIG;
                        break;
                    case "18": //Tracker Not Registered
                        ret = E_SYSTEM_EVENT_CODE.CODE_1260_TP_NOT_REGISTERED;
                        break;
                    case "19": //GEO FENCING: "19"
                        ret = E_SYSTEM_EVENT_CODE.CODE_1001_CONTACT_FWCC_VM;
                        break;
                    case "25": //Downloading Historical Event: "25"
                        ret = E_SYSTEM_EVENT_CODE.CODE_1268_TP_DL_HIST;
                        break;
                    case "26": //Config Download Failed: "26"
                        ret = E_SYSTEM_EVENT_CODE.CODE_1281_TP_DL_FAIL;
                        break;
                    case "27": //OffBody: "27"
                        ret = E_SYSTEM_EVENT_CODE.CODE_104_TAMPER_ALARM;
                        break;
                    case "30": //Config Built For Manual Update
                        ret = E_SYSTEM_EVENT_CODE.CODE_1280_TP_CFG_DL_ON_MANUAL;
                        break;
                    case "31": //Change of how GPS fix for Home/Away
                        ret = E_SYSTEM_EVENT_CODE.CODE_1276_TP_MAASS_VALIDATION_MESSAGE;
                        break;
                    case "34": //Rapid Deceleration
                        ret = E_SYSTEM_EVENT_CODE.CODE_280_HBT_ADDITIONALEVENTS;
                        break;
                    case "35": //Rapid Acceleration
                        ret = E_SYSTEM_EVENT_CODE.CODE_1269_TP_POSITION_REQUESTED;
                        break;
                    case "44": //GENION Error: Icom Application Type Unknown
                        ret = E_SYSTEM_EVENT_CODE.CODE_970_WARD_TRIED_BUS_NON_ICOM;
                        break;
                    case "45": //GENION Error: Icom Application OOS (Out Of Service)
                        ret = E_SYSTEM_EVENT_CODE.CODE_972_WARD_TRIED_BUS_NON_ICOM_VEH;
                        break;
                    case "46": //GENION Offload Success
                        ret = E_SYSTEM_EVENT_CODE.CODE_400_TAG_DL_VEHICLE_DATA_SUCCESS;
                        break;
                    case "47": //GENION Error: Icom Application Type Valid
                        ret = E_SYSTEM_EVENT_CODE.CODE_971_WARD_TRIED_BUS_ICOM_VEH;
                        break;
                    case "48": //Tracker Not Located and Battery Good
                        ret = E_SYSTEM_EVENT_CODE.CODE_1263_TP_NOT_LOCATED_AND_BATTERY_GOOD;
                        break;
                    case "49": //Tracker Not Located and Battery Low
                        ret = E_SYSTEM_EVENT_CODE.CODE_1264_TP_NOT_LOCATED_AND_BATTERY_LOW;
                        break;
                    case "50": //Tracker Validation Message
                        ret = E_SYSTEM_EVENT_CODE.CODE_1276_TP_MAASS_VALIDATION_MESSAGE;
                        break;
                    case "51": //Tracker Validation Message Failed
                        ret = E_SYSTEM_EVENT_CODE.CODE_1276_TP_MAASS_VALIDATION_MESSAGE;
                        break;
                    case "52": //Lone Worker SMS Button Press Response: "52"
                        ret = E_SYSTEM_EVENT_CODE.CODE_1005_FRONTEND_VIOLENT_MONITORING;
                        break;
                    case "53": //VM
                        ret = E_SYSTEM_EVENT_CODE.CODE_1000_FRONTEND_VIOLENT_MONITORING;
                        break;

                    // Unlisted codes share the CODE_1001 fallback with the failure path below.
                    default:
                        ret = E_SYSTEM_EVENT_CODE.CODE_1001_CONTACT_FWCC_VM;
                        break;
                }
            }
            catch (Exception)
            {
                ret = E_SYSTEM_EVENT_CODE.CODE_1001_CONTACT_FWCC_VM;
            }

            return ret;
        }

        private void ExtractGPSDataFromSMS(string[] smsProtocolFields)
        {
            try
            {
                // Created before any field is read, so a failure part way leaves a GPSData holding
                // only the fields assigned so far, and no exception reaches the caller.
                this.m_gpsData = new GPSData();
                this.m_gpsData.Latitude = GetCoordinate(smsProtocolFields[6].Trim());
                this.m_gpsData.Longitude = GetCoordinate(smsProtocolFields[7].Trim());
                // The date and time fields are joined and read as "dd.MM.yyyy HH:mm:ss";
                // ParseExact without styles yields an unspecified kind, which ToLocalTime treats
                // as UTC and converts to local time.
                this.m_gpsData.Time = DateTime.ParseExact(smsProtocolFields[8].Trim() + " " + smsProtocolFields[9].Trim(), "dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture).ToLocalTime();
                // Field text such as "45km/h" becomes 45.
                this.m_gpsData.Speed = Int32.Parse(smsProtocolFields[10].Replace("km/h", "").Trim());
            }
            catch (Exception)
            {
                //Do Nothing
            }
        }

        private string GetCoordinate(string rawCoord)
        {
            // The raw form is a hemisphere letter followed by degrees, minutes and seconds
            // separated by dots, with a comma allowed as the decimal mark of the seconds.
            char coordinateType = rawCoord[0];
            string strCoord = rawCoord.Substring(1);

            string[] degreeArray = strCoord.Split(new char[] { '.' });
            double degrees = Double.Parse(degreeArray[0]);
            double minutes = Double.Parse(degreeArray[1]);
            // Replacing the comma lets the invariant culture read "15,6" as 15.6; the degree and
            // minute parts use the current culture.
            double seconds = Double.Parse(degreeArray[2].Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);

            double convertedCoord = ConvertDegreeAngleToDouble(degrees, minutes, seconds);
            // South and west become negative: "W0.7.30,0" gives 0.125 and then "-0.12500".
            if (coordinateType == 'S' || coordinateType == 'W')
                convertedCoord = -convertedCoord;

            // Five decimals with a dot: "N51.30.15,6" gives 51 + 0.5 + 0.00433, so "51.50433".
            return convertedCoord.ToString("0.00000", System.Globalization.CultureInfo.InvariantCulture);
        }

        public E_SYSTEM_EVENT_CODE GetSystemEventCode()
        {
            return this.m_eventCode;
        }

        public bool IsSpeakListen()
        {
            return this.m_isWithSpeakListen;
        }

        /// <summary>
        /// Null for the car messages and for an object built without content.
        /// </summary>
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
            return m_smsBehaviorType;
        }


        /// <summary>
        /// Fixed text, independent of any parsed message.
        /// </summary>
        public string BuildRequestPositionMessage()
        {
            return "?LOC_2";
        }


        public string GetSMSResponse()
        {
            return this.m_smsResponse;
        }
        /// <summary>
        /// This method and the next return fixed answers; neither depends on the parsed message.
        /// </summary>
        public bool SupportVolumeUpDown()
        {
            return false;
        }

        public bool DisplayMissingVoiceAfterTimeout()
        {
            return false;
        }
        #endregion

        #region " Private Methods "
        /// <summary>
        /// Adds minutes and seconds as fractions of a degree: 10, 15 and 36 give 10 + 0.25 + 0.01 =
        /// 10.26.
        /// </summary>
        private double ConvertDegreeAngleToDouble(double degrees, double minutes, double seconds)
        {
            return degrees + (minutes / 60) + (seconds / 3600);
        }
        #endregion
    }
}
