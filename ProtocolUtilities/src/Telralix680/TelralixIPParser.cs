/*
 * Parses one message framed by "<Body&>" and "<\Body&>" into a TelralixIPMessage that the parser
 * holds. ParseIPMessage checks and strips the frame. ParseTags then walks the tags left to right
 * with ReadNextTag and GetTagContent, recursing into content that starts with '<' and handing each
 * tag to SaveTagContent. SaveTagContent writes header fields on the message and position fields on
 * the most recently added alarm. A position tag therefore lands only on an alarm that comes before
 * it.
 */
using System;
using System.Globalization;
namespace ProtocolUtilities.Telralix680
{
    /// <summary>
    /// Parses one tagged alarm message into a TelralixIPMessage. Tags close with a backslash, as in
    /// &lt;tag&gt; ... &lt;\tag&gt;, not a forward slash.
    /// </summary>
    public class TelralixIPParser
{
        /// <summary>
        /// This one message object lasts for the parser's whole lifetime and is never reset.
        /// Parsing a second message with the same parser adds to the first message's alarm list and
        /// overwrites its header fields.
        /// </summary>
        TelralixIPMessage m_telralixIPMessage = new TelralixIPMessage();

        /// <summary>
        /// Returns the live object, not a copy, so later parse calls change what the caller holds.
        /// </summary>
        public TelralixIPMessage GetTelralixIPMessage()
        {
            return m_telralixIPMessage;
        }

        public bool ParseIPMessage(string message)
        {
            // Whitespace is trimmed before the case-insensitive frame check. A missing frame
            // returns false without throwing.
            message = message.Trim();
            if(!message.StartsWith("<Body&>", StringComparison.InvariantCultureIgnoreCase) ||
               !message.EndsWith("<\\Body&>", StringComparison.InvariantCultureIgnoreCase))
                return false;
            try
            {
                // Cuts the 7-character opening and 8-character closing markers, leaving only the
                // tag list.
                message = message.Substring("<Body&>".Length, message.Length - "<Body&>".Length - "<\\Body&>".Length);
                ParseTags(message);
            }
            catch (Exception e)
            {
                // Only the caught exception's message is kept, together with the stripped body.
                // Errors inside SaveTagContent never reach this point, because that method catches
                // its own.
                throw new Exception("Error while parsing XML message: \r\n\t" + message + "\n" + e.Message);
            }
            return true;
        }

        /// <summary>
        /// Each pass reads one tag and its content, recurses when the content starts with '&lt;',
        /// then saves the tag. Nested tags are therefore saved before their parent, and all tags
        /// share one flat name switch. The loop stops at the first empty name, normally when no
        /// '&gt;' remains; that empty name reaches SaveTagContent, which ignores it.
        /// </summary>
        private bool ParseTags(string message, int startIndex = 0)
        {
            string tag = string.Empty;
            do
            {
                tag = ReadNextTag(message, ref startIndex);
                string tagContent = GetTagContent(message, tag, ref startIndex);
                if (!string.IsNullOrEmpty(tagContent))
                {
                    if (tagContent[0] == '<')
                    {
                        int subStartIndex = 0;
                        ParseTags(tagContent, subStartIndex);
                    }                    
                }
                SaveTagContent(tag, tagContent);                
            }
            while (tag != string.Empty);
            return true;
        }

        /// <summary>
        /// The name is everything between the next '&lt;' and the following '&gt;'.
        /// </summary>
        private string ReadNextTag(string message, ref int startIndex)
        {
            // Takes the text from startIndex up to the next '>', so any text before the '<' stays
            // in the name, and a '>' at index 0 is treated as none. For example, "<trx>123<\trx>"
            // read from 0 gives "trx" and moves startIndex to 5.
            int nextTag = message.IndexOf('>', startIndex);
            if (nextTag <= 0) return string.Empty;
            // Whitespace or line breaks between sibling tags are skipped.
            string currentTag = message.Substring(startIndex, nextTag - startIndex).Trim().TrimStart('<');
            startIndex = nextTag + 1;
            return currentTag;
        }

        /// <summary>
        /// Finds "&lt;\name&gt;" case-insensitively from startIndex, returns the text before it,
        /// and moves startIndex past it by the name length plus 3. Continuing the example, the
        /// close tag is at 8, the content is "123" and startIndex becomes 14. The first matching
        /// close wins. When none is found, startIndex stays put, so the next read starts inside
        /// this tag's content.
        /// </summary>
        private string GetTagContent(string message, string currentTag, ref int startIndex)
        {
            string endTag = "<\\" + currentTag + ">";
            int indexEndTag = message.IndexOf(endTag, startIndex, StringComparison.InvariantCultureIgnoreCase);
            if (indexEndTag <= 0) return string.Empty;
            string tagContent = message.Substring(startIndex, indexEndTag - startIndex);
            startIndex = indexEndTag + currentTag.Length + 3;
            return tagContent;
        }

        private void SaveTagContent(string tag, string tagContent)
        {
            // Empty names are ignored, and the catch at the end swallows any exception, so bad
            // content just leaves that field unset.
            if (string.IsNullOrEmpty(tag)) return;
            try
            {
                // A tag starting with '&' is a new alarm. The content is one digit Q, a 3-digit
                // event code, then a 2-character device type, e.g. "1130AB" gives Q=1, code 130,
                // type "AB". The alarm is listed first, so content that is too short or not
                // numeric leaves an unknown alarm that still takes the GPS tags after it.
                if (tag[0] == '&')
                {
                    TelralixAlarm alarm = new TelralixAlarm();
                    m_telralixIPMessage.Alarms.Add(alarm);
                    alarm.Q = int.Parse(tagContent[0].ToString());
                    alarm.EventCode = int.Parse((tagContent.Substring(1, 3)));
                    alarm.TypeOfDevice = tagContent.Substring(4, 2);
                    return;
                }
                // Names match case-insensitively, and header fields keep the last value seen. The
                // position tags below go to the most recent alarm and are dropped when no alarm
                // exists yet.
                switch (tag.ToLower())
                {
                    case "trx": m_telralixIPMessage.DeviceID = tagContent; break;
                    case "sim": m_telralixIPMessage.SimPhone = tagContent; break;
                    case "bts": m_telralixIPMessage.GSMCellId = tagContent; break;
                    case "lat": if (m_telralixIPMessage.Alarms.Count > 0) 
                        { 
                            m_telralixIPMessage.Alarms[m_telralixIPMessage.Alarms.Count - 1].gpsData.Latitude = tagContent; 
                        }; break;
                    case "lon": if (m_telralixIPMessage.Alarms.Count > 0) 
                        { 
                            m_telralixIPMessage.Alarms[m_telralixIPMessage.Alarms.Count - 1].gpsData.Longitude = tagContent; 
                        }; break;
                    case "time": if (m_telralixIPMessage.Alarms.Count > 0)
                        {
                            // Reads twelve digits as year, month, day, hour, minute and second
                            // using the current culture. ParseExact gives an unspecified kind,
                            // which ToLocalTime treats as UTC.
                            DateTime gpsTimeUTC = DateTime.ParseExact(tagContent, "yyMMddHHmmss", null);
                            DateTime gpsTimeLocal = gpsTimeUTC.ToLocalTime();
                            m_telralixIPMessage.Alarms[m_telralixIPMessage.Alarms.Count - 1].gpsData.Time = gpsTimeLocal;
                        };break;
                    case "sat": if (m_telralixIPMessage.Alarms.Count > 0) 
                        { 
                            // A non-numeric count throws, the catch below swallows it, and Sat
                            // stays unchanged.
                            m_telralixIPMessage.Alarms[m_telralixIPMessage.Alarms.Count - 1].gpsData.Sat = int.Parse(tagContent);
                        }; 
                        break;
                    case "loc": m_telralixIPMessage.Loc = tagContent; break;
                    case "sw": m_telralixIPMessage.SWVersion = tagContent; break;
                    case "imei": m_telralixIPMessage.IMEI = tagContent; break;
                    case "spe": float speed=0;
                                                // The invariant culture reads '.' as the decimal
                                                // point, whatever the calling thread's culture.
                                                 float.TryParse(tagContent, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out speed);
                                                 if (m_telralixIPMessage.Alarms.Count > 0)
                                                 {
                                                     // The cast drops the fraction, so "12.7" gives 12; a
                                                     // failed parse still writes 0.
                                                     m_telralixIPMessage.Alarms[m_telralixIPMessage.Alarms.Count - 1].gpsData.Speed = (int)speed;
                                                 }; break;
                    // Leading zeros are dropped: "0045" gives "45", and "000" gives an empty
                    // string.
                    case "volt": m_telralixIPMessage.BatteryLevel = tagContent.TrimStart('0'); break;
                    default: break;
                }
            }
            catch (Exception) { }
        }
    }
}
