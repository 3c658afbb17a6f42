/*
 * Decodes a Twig text message into the event code, behavior type, battery level and GPS fix
 * exposed through ISMSProtocol. The content constructor parses at once: the prefix, with either
 * '!' or 'E' before the keyword, selects the event, and the body is split on '_' into positional
 * fields. Battery comes from field 3 and the GPS fix from fields 6 to 10 for every handled prefix
 * except CIN and CND, which leave the defaults in place. An unrecognized prefix or too few fields
 * make the constructor throw, while GPS errors are swallowed and leave a partly filled GPSData.
 */
using System;
using ProtocolUtilities.common;
using LMSCore;
using System.Security.Cryptography;
using System.Globalization;

namespace ProtocolUtilities.Twig
{
    public class TwigSMS : ISMSProtocol
    {
        private string m_smsContent;
        private GPSData m_gpsData;
        private DateTime m_smsDateTime;
        private E_SMS_BEHAVIOR_TYPE m_smsBehaviorType;
        /// <summary>
        /// Defaults used when the message does not set them, including for CIN/CND messages and the
        /// parameterless constructor.
        /// </summary>
        private E_SYSTEM_EVENT_CODE m_eventCode = E_SYSTEM_EVENT_CODE.CODE_100_AGSOS_ROUTINE;
        private bool m_isWithSpeakListen = true;
        private string m_locationInformation = string.Empty;
        private string m_batteryLevel = string.Empty;
        private string m_smsResponse = string.Empty;

        /// <summary>
        /// Leaves every field at its initial value; nothing is parsed, so the getters return
        /// defaults and GetGPSData returns null.
        /// </summary>
        public TwigSMS()
        {
        }

        public TwigSMS(string smsContent, DateTime smsDateTime)
        {
            m_smsContent = smsContent;
            m_smsDateTime = smsDateTime;
            ParseSMS();
        }

        private void ParseSMS()
        {
            // Fields are split on every underscore and each branch reads them by position, so a
            // handled message with fewer than four fields throws IndexOutOfRangeException at the
            // battery line.
            string[] smsProtocolFields = m_smsContent.Split(new char[] { '_' });

            if (m_smsContent.StartsWith("!EMG") || m_smsContent.StartsWith("EEMG"))
            {
                // * 1.1.1: "EMG_[Numéro de série][FirmwareVersion]_[%charge batterie]_[force réseau]_[Localisation]"
                m_isWithSpeakListen = true;
                m_eventCode = E_SYSTEM_EVENT_CODE.CODE_1001_CONTACT_FWCC_VM;
                m_smsBehaviorType = E_SMS_BEHAVIOR_TYPE.STANDALONE_EVENT;
                // Only emergency messages set a reply text; every other type leaves GetSMSResponse
                // empty.
                m_smsResponse = "?EMG";
                // "045%" becomes "45". An all-zero field such as "000%" gives "0".
                m_batteryLevel = smsProtocolFields[3].Trim('%').TrimStart('0').PadLeft(1, '0');
                ExtractGPSDataFromSMS(smsProtocolFields);
            }
            else
                if (m_smsContent.StartsWith("!ASS") || m_smsContent.StartsWith("EASS"))
                {
                    // * 1.1.2. Alarme: 220% sur 1mn: "ASS_[Numéro de série][FirmwareVersion]_[%charge batteries]_[force réseau]_[Localisation]"
                    m_isWithSpeakListen = true;
                    m_eventCode = E_SYSTEM_EVENT_CODE.CODE_1005_FRONTEND_VIOLENT_MONITORING;
                    m_smsBehaviorType = E_SMS_BEHAVIOR_TYPE.STANDALONE_EVENT;
                    m_batteryLevel = smsProtocolFields[3].Trim('%').TrimStart('0').PadLeft(1, '0');
                    ExtractGPSDataFromSMS(smsProtocolFields);
                }
                else
                        if (m_smsContent.StartsWith("!LOC") || m_smsContent.StartsWith("ELOC"))
                        {
                            // * 1.3. Localisation: "!LOC_[Numéro de série][FirmwareVersion]_[%charge batteries]_[force réseau]_[Location]"
                            m_isWithSpeakListen = false;
                            m_eventCode = E_SYSTEM_EVENT_CODE.CODE_1269_TP_POSITION_REQUESTED;
                            m_smsBehaviorType = E_SMS_BEHAVIOR_TYPE.GPS_COORDINATES_ONLY;
                            m_batteryLevel = smsProtocolFields[3].Trim('%').TrimStart('0').PadLeft(1, '0');
                            ExtractGPSDataFromSMS(smsProtocolFields);
                        }
                        else
                            if (m_smsContent.StartsWith("!CIN") || m_smsContent.StartsWith("ECIN")
                                || m_smsContent.StartsWith("!CND") || m_smsContent.StartsWith("ECND"))
                            {
                            }
                            else
                                if (m_smsContent.StartsWith("!INF") || m_smsContent.StartsWith("EINF"))
                                {
                                    // * 1.3.X: Infos: "!INF_IMEI%BATT%NW%DATE%TIME%BATERR%HERTSER%CPU%NRJ%INFO1%INFO2%INFO3
                                    m_isWithSpeakListen = false;
                                    m_smsBehaviorType = E_SMS_BEHAVIOR_TYPE.STANDALONE_EVENT;
                                    m_batteryLevel = smsProtocolFields[3].Trim('%').TrimStart('0').PadLeft(1, '0');
                                    ExtractGPSDataFromSMS(smsProtocolFields);
                                    // Field 12 holds a three-digit error code; codes without a
                                    // case, such as "004", map to SMS_OTHER_ERROR_TWIG_FRAME, and
                                    // a message with fewer than 13 fields throws here.
                                    switch (smsProtocolFields[12])
                                    {
                                        case "001":
                                            m_eventCode = E_SYSTEM_EVENT_CODE.SMS_GSM_SIM_ERROR_TWIG_FRAME;
                                            break;
                                        case "002":
                                            m_eventCode = E_SYSTEM_EVENT_CODE.SMS_GSM_SIM_CARD_DRAWER_OPEN_TWIG_FRAME;
                                            break;
                                        case "003":
                                            m_eventCode = E_SYSTEM_EVENT_CODE.SMS_GSM_SIM_CARD_NOT_FOUND_TWIG_FRAME;
                                            break;
                                        case "007":
                                            m_eventCode = E_SYSTEM_EVENT_CODE.SMS_MAXIMUM_TEMPERATURE_EXCEEDED_TWIG_FRAME;
                                            break;
                                        case "008":
                                            m_eventCode = E_SYSTEM_EVENT_CODE.SMS_MINIMUM_TEMPERATURE_EXCEEDED_TWIG_FRAME;
                                            break;
                                        case "012":
                                            m_eventCode = E_SYSTEM_EVENT_CODE.SMS_GPS_ERROR_TWIG_FRAME;
                                            break;
                                        case "013":
                                            m_eventCode = E_SYSTEM_EVENT_CODE.SMS_REBOOT_TWIG_FRAME;
                                            break;
                                        default:
                                            m_eventCode = E_SYSTEM_EVENT_CODE.SMS_OTHER_ERROR_TWIG_FRAME;
                                            break;
                                    }
                                }
                                else
                                    throw new Exception("SMS content is not recognized as Twig SMS protocol.");
        }

        private void ExtractGPSDataFromSMS(string[] smsProtocolFields)
        {
            try
            {
                // A new GPSData is assigned before any field is read, so a failure partway keeps
                // the fields set so far and leaves the rest unset.
                m_gpsData = new GPSData();

                m_gpsData.Latitude = GetCoordinate(smsProtocolFields[6].Trim());
                m_gpsData.Longitude = GetCoordinate(smsProtocolFields[7].Trim());
                // Date and time fields are joined, parsed in invariant culture as dd.MM.yyyy
                // HH:mm:ss, and passed to ToLocalTime, which treats the parsed value, of
                // unspecified kind, as UTC.
                m_gpsData.Time = DateTime.ParseExact(smsProtocolFields[8].Trim() + " " + smsProtocolFields[9].Trim(), "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture).ToLocalTime();
                // The speed field may carry a "km/h" suffix, so "45km/h" gives 45.
                m_gpsData.Speed = Int32.Parse(smsProtocolFields[10].Replace("km/h", "").Trim());
            }
            catch (Exception)
            {
                // We ignore errors
            }
        }

        /// <summary>
        /// rawCoord contains coordinates in this format: [NSWE][DEGREE].[MINUTES].[DECIMAL_SECONDS]
        /// </summary>
        /// <param name="rawCoord"></param>
        private string GetCoordinate(string rawCoord)
        {
            // Only 'S' and 'W' negate the angle, and any other first letter is taken as
            // positive. An empty string throws, and the exception is caught by the caller.
            char letter = rawCoord[0];
            string numbers = rawCoord.Substring(1);
            string[] coordFields = numbers.Split(new char[] { '.' });
            // Degrees and minutes are parsed with the current culture, while the seconds part has
            // any comma turned into a dot and is parsed invariantly. For example "N45.30.15,5"
            // gives 45 + 30/60 + 15.5/3600, printed as "45.50431".
            double degree = Double.Parse(coordFields[0]);
            double minutes = Double.Parse(coordFields[1]);
            double seconds = Double.Parse(coordFields[2].Replace(',', '.'), CultureInfo.InvariantCulture);

            // The sign goes on the whole angle. For example, S45.30.0 gives -(45 + 0.5) = -45.5.
            if (letter == 'S' || letter == 'W')
            {
                degree = -degree;
                minutes = -minutes;
                seconds = -seconds;
            }

            // The result always has five decimals and a dot separator, whatever the current
            // culture.
            return ConvertDegreeAngleToDouble(degree, minutes, seconds).ToString("0.00000", CultureInfo.InvariantCulture);
        }

        #region ISMSProtocol Members

        /// <summary>
        /// These getters return the state fixed at construction; nothing re-parses.
        /// </summary>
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

        /// <summary>
        /// Fixed request text, independent of any parsed message.
        /// </summary>
        public string BuildRequestPositionMessage()
        {
            return "?LOC_2";
        }

        public string GetSMSResponse()
        {
            return this.m_smsResponse;
        }

        public bool SupportVolumeUpDown()
        {
            return false;
        }

        public bool DisplayMissingVoiceAfterTimeout()
        {
            return true;
        }

        #endregion

        /// <summary>
        /// Decimal degrees from degrees, minutes and seconds, so 10, 15 and 36 give 10.26; all
        /// three parts need the same sign, which GetCoordinate ensures, or they would partly
        /// cancel.
        /// </summary>
        private double ConvertDegreeAngleToDouble(double degrees, double minutes, double seconds)
        {
            return degrees +
                (minutes / 60) +
                (seconds / 3600);
        }
    }
}
