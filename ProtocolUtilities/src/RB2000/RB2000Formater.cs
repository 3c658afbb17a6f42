/*
 * Turns step/sub-step settings into request text for a device. Add and DefineType collect values
 * and their parse types, and the values are kept sorted by step and sub-step. Every output method
 * starts from CreateXMLData, which filters and rewrites the entries into value elements. ToRB2000
 * returns that XML unchanged, or turns it into a stream of 4-bit digits, packs two digits per
 * byte, splits the bytes into packets at step-group boundaries, and wraps each packet in a record
 * header and a checksummed frame written as spaced hex. ToXmlRB2000LimitedPackets and ToTAFPPRaw
 * cut the same XML into size-limited chunks without splitting a step. Collected values and types
 * persist between calls until Clear.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using ProtocolUtilities.common;

namespace ProtocolUtilities.RB2000
{
    /// <summary>
    /// RB2000Formater formats given values into RB2000 device compatible format. 
    /// </summary>
    public class RB2000Formater : ProtocolTool
    {
        /// <summary>
        /// When true, ToRB2000 returns the XML from CreateXMLData as one string and skips all byte
        /// packing; only the bool constructors set it.
        /// </summary>
        private bool m_xmlBased;
        /// <summary>
        /// When true, CreateXMLData formats every value as PT_TEXT, including values that have no
        /// type from DefineType and would otherwise be left out.
        /// </summary>
        private bool m_forceTypeAsItIs;
        /// <summary>
        /// Parse type for each step/sub-step as given to DefineType; a value without an entry here
        /// is dropped from the request unless types are forced.
        /// </summary>
        private Dictionary<StepSubStepPair, int> m_Types = new Dictionary<StepSubStepPair, int>();
        /// <summary>
        /// Values kept in step/sub-step order by the comparer; this order is the output order, and
        /// CreateXMLData relies on it to look at the following entry and to meet sub-step 0 before
        /// the other sub-steps of a step.
        /// </summary>
        private SortedList<StepSubStepPair, string> m_Values = new SortedList<StepSubStepPair, string>(new StepSubStepPairComparer<StepSubStepPair>());
        /// <summary>
        /// Selects the 0x80/0x81 record types and enables the compatibility record; only the byte
        /// constructors set it, and they also force binary output.
        /// </summary>
        private bool m_forSDCardOutputOfHTS62_2AndAbove;
        /// <summary>
        /// FinalizeOutputFormat sends this in a leading record only when it is above 0 and the
        /// SD-card mode is on.
        /// </summary>
        private byte m_compatibilityModeIdentifier;
        /// <summary>
        /// When false, which is the default, CreateXMLData leaves out empty analog entries of steps
        /// 90-99 and 130-139.
        /// </summary>
        private bool m_allowRFPendantsDeletion;

        /// <summary>
        /// Constructor for RB2000Formater. 
        /// </summary>
        /// <param name="xmlBased"></param>
        public RB2000Formater(bool xmlBased)
        {
            m_xmlBased = xmlBased;
            m_compatibilityModeIdentifier = 0;
            m_forSDCardOutputOfHTS62_2AndAbove = false;
        }

        /// <summary>
        /// Constructor for RB2000Formater. 
        /// </summary>
        /// <param name="xmlBased"></param>
        /// <param name="allowRFPendantsDeletion">Deletion defines if RF pendant deletion requests are created.</param>
        public RB2000Formater(bool xmlBased, bool allowRFPendantsDeletion) : this(xmlBased)
        {
            m_allowRFPendantsDeletion = allowRFPendantsDeletion;
        }

        /// <summary>
        /// Builds a binary formatter in SD-card mode; a nonzero identifier makes every ToRB2000
        /// result start with the compatibility record, and 0 leaves that record out.
        /// </summary>
        public RB2000Formater(byte compatibilityModeIdentifier)
        {
            m_xmlBased = false;
            m_forSDCardOutputOfHTS62_2AndAbove = true;
            m_compatibilityModeIdentifier = compatibilityModeIdentifier;
        }

        public RB2000Formater(byte compatibilityModeIdentifier, bool allowRFPendantsDeletion) : this(compatibilityModeIdentifier)
        {
            m_allowRFPendantsDeletion = allowRFPendantsDeletion;
        }
        /// <summary>
        /// Used to reserve all RB2000 message.
        /// </summary>
        /// <param name="val"></param>
        public void ForceTypeAsItIs(bool val)
        {
            m_forceTypeAsItIs = val;
        }

        /// <summary>
        /// Adds step&sub-step with value.
        /// </summary>
        /// <param name="step"></param>
        /// <param name="subStep"></param>
        /// <param name="value"></param>
        public void Add(int step, int subStep, string value)
        {
            StepSubStepPair key = new StepSubStepPair(step, subStep);

            // A repeated step/sub-step replaces the earlier value, so the last Add wins.
            if (m_Values.ContainsKey(key))
            {
                m_Values[key] = value;
            }
            else
            {
                m_Values.Add(key, value);
            }
        }

        /// <summary>
        /// Defines step&sub-step with given type.
        /// </summary>
        /// <param name="step"></param>
        /// <param name="subStep"></param>
        /// <param name="type"></param>
        public void DefineType(int step, int subStep, int type)
        {
            StepSubStepPair key = new StepSubStepPair(step, subStep);

            // Redefining a pair replaces its type; types and values are keyed separately, so a
            // type may be defined before or after its value is added.
            if (m_Types.ContainsKey(key))
            {
                m_Types[key] = type;
            }
            else
            {
                m_Types.Add(key, type);
            }
        }

        /// <summary>
        /// Cleares all stepsubsteps and types from the request message. 
        /// </summary>
        public void Clear()
        {
            // Only the collected data is removed; constructor settings such as the output mode and
            // the compatibility identifier stay.
            m_Values.Clear();
            m_Types.Clear();
        }

        /// <summary>
        /// Sets total values of stepsubstep request message. 
        /// </summary>
        /// <param name="values"></param>
        public void SetValues(SortedList<StepSubStepPair, string> values)
        {
            // Stores the caller's list instance itself, so its comparer decides the order and
            // later Add calls write into that same list; types in m_Types are kept.
            m_Values = values;
        }

        /// <summary>
        /// Formats messages to XML or RB2000.
        /// </summary>
        /// <returns></returns>
        public string[] ToRB2000()
        {
            // Every output path begins here, so the filtering in CreateXMLData also applies to the
            // binary packets.
            string xml = CreateXMLData();

            if (m_xmlBased)
            {
                return new string[] { xml };
            }

            // Each entry of arr is one 4-bit digit from 0 to 15, not a full byte; 12 and 14 act as
            // separators.
            List<byte> arr = ToByteArray(xml);

            List<List<byte>> packets = new List<List<byte>>();

            List<byte> curPacket = new List<byte>();

            // odd is true when the next digit goes into the low half of a new byte; cache starts
            // at 0xFF so a byte left with one digit has F in its unused half.
            bool odd = true;

            byte cache = 255;

            for (int i = 0; i < arr.Count; i++)
            {
                // A 12 followed by 14 ends a step group, so position i starts a new group; the
                // split check runs only at these points, which keeps each group inside one packet
                // where it fits.
                if (i > 2 && arr[i - 2] == 12 && arr[i - 1] == 14)
                {
                    int ce = GetNextCE(arr, i);
                    // (ce - i + 2) / 2 estimates the bytes from i through the group's closing 12;
                    // e.g. 100 bytes already packed and ce - i = 16 gives 100 + 9 = 109, which
                    // reaches 108, so the current packet is closed first. With no later 12/14
                    // pair, GetNextCE gives -1, the estimate is negative and no split happens.
                    if ((curPacket.Count + (ce - i + 2) / 2) >= 108)
                    {
                        // A half-filled byte is flushed into the old packet with F in its high
                        // half, so the new packet starts on a fresh byte.
                        if (!odd)
                        {
                            curPacket.Add(cache);
                            cache = 255;
                            odd = true;
                        }
                        packets.Add(curPacket);
                        curPacket = new List<byte>();
                    }
                }

                byte val = arr[i];

                // Idea here is that we put every INdex of the byte into the 8 first bits separately
                // for example     00000000 11010010  = if we combined with previous value with has 1011 ending.
                // The cache value would result to forexample 10110000 11010010
                if (odd)
                {
                    // First digit of a pair goes to the low half, e.g. digit 1 with cache 0xFF
                    // gives 0xF1.
                    cache = (byte)((cache & 0xF0) | (val & 0x0F));
                }
                else
                {
                    // Second digit goes to the high half: digit 2 turns 0xF1 into 0x21, which is
                    // stored, and cache resets to 0xFF.
                    cache = (byte)((cache & 0x0F) | ((val & 0x0F) << 4));
                    curPacket.Add(cache);
                    cache = 255;
                }
                odd = !odd;
            }

            // An odd digit count leaves one digit pending; it is stored as F plus that digit, e.g.
            // 0xFE for a final 14.
            if (!odd)
            {
                curPacket.Add(cache);
            }

            // The packet being filled is always added, so there is at least one data packet.
            packets.Add(curPacket);

            // Packets are made, now lets finalize format
            return FinalizeOutputFormat(packets).ToArray();
        }

        /// <summary>
        /// Returns one hex string per packet, in order, preceded by the compatibility record when
        /// that applies; only the final data packet gets the last-record type.
        /// </summary>
        private List<string> FinalizeOutputFormat(List<List<byte>> packets)
        {
            List<string> outputPackets = new List<string>();

            // The CMI record is one extra framed string placed before the first data packet; it is
            // not passed to AddRecordHeader, so it never carries the last-record mark.
            if (this.m_forSDCardOutputOfHTS62_2AndAbove == true && this.m_compatibilityModeIdentifier > 0)
            {
                // add CMI. it is only sent before first packet
                List<byte> cmiPacket = CreateRB2000CMIRecord(this.m_compatibilityModeIdentifier);
                AddRB2000HeaderAndFooter(cmiPacket);
                outputPackets.Add(ByteArrayToString(cmiPacket));
            }

            for (int i = 0; i < packets.Count; i++)
            {
                List<byte> packet = packets[i];

                // The record header goes inside the frame: it is inserted first, then the frame
                // bytes and checksum are put around it.
                AddRecordHeader(packet, i == packets.Count - 1);
                AddRB2000HeaderAndFooter(packet);

                outputPackets.Add(ByteArrayToString(packet));
            }

            return outputPackets;
        }

        /// <summary>
        /// Prepends three bytes, giving [count + 1, type, 01, payload...]; count is taken before
        /// any insertion, so 50 payload bytes give a first byte of 0x33. The type is 0x80/0x81 in
        /// SD-card mode and 0x70/0x71 otherwise, the value ending in 1 marking the last packet.
        /// </summary>
        private void AddRecordHeader(List<byte> packet, bool lastPacket)
        {
            int count = packet.Count;
            packet.Insert(0, (byte)(count + 1));

            if (this.m_forSDCardOutputOfHTS62_2AndAbove)
            {
                if (lastPacket)
                {
                    packet.Insert(1, (byte)(0x81));
                }
                else
                {
                    packet.Insert(1, (byte)(0x80));
                }
            }
            else
            {
                if (lastPacket)
                {
                    packet.Insert(1, (byte)(0x71));
                }
                else
                {
                    packet.Insert(1, (byte)(0x70));
                }
            }

            packet.Insert(2, (byte)1);
        }

        /// <summary>
        /// sends compatibility mode identifier
        /// </summary>
        private List<byte> CreateRB2000CMIRecord(byte compatibilityModeIdentifier)
        {
            // Returns the three bytes 01, 85 and the identifier; the caller adds only the frame,
            // with no record header.
            List<byte> cmiPacket = new List<byte>();

            cmiPacket.Insert(0, (byte)(1));

            cmiPacket.Insert(1, (byte)(0x85));

            cmiPacket.Insert(2, compatibilityModeIdentifier);

            return cmiPacket;
        }

        /// <summary>
        /// Turns the XML value elements into the digit stream that ToRB2000 packs: AddValue turns
        /// each character into one digit, 12 ends a value, 12 followed by 14 ends a step group, and
        /// one more 14 ends the stream. A step's digits are written only before its sub-step 00
        /// value, so later sub-steps are known by position; e.g. 0x0500 = 7 then 0x0501 = 3,
        /// followed by another step, give 0 5 7 12 3 12 14.
        /// </summary>
        private List<byte> ToByteArray(string xmlData)
        {
            List<byte> byteArray = new List<byte>();

            XmlDocument doc = new XmlDocument();
            // Wrapping the fragment in root turns a sequence of value elements into one
            // well-formed document; malformed XML throws an XmlException here.
            doc.InnerXml = "<root>" + xmlData + "</root>";

            XmlNodeList nodes = doc.SelectNodes("root/value");

            foreach (XmlNode node in nodes)
            {
                string address = node.Attributes["addr"].Value;
                string value = node.InnerText;

                string step = "";
                string subStep = "";

                ExtractStepSubStep(address, ref step, ref subStep);

                bool nextHasSameStep = false;

                if (node.NextSibling != null)
                {
                    string nextAddress = node.NextSibling.Attributes["addr"].Value;

                    string nextStep = "";
                    string nextSubStep = "";

                    ExtractStepSubStep(nextAddress, ref nextStep, ref nextSubStep);

                    // The next node continues this group only if it has the same step and does not
                    // start a new sub-step 00.
                    if (nextStep == step && nextSubStep != "00")
                    {
                        nextHasSameStep = true;
                    }
                }

                // Address 0x0400 is written as the single digit 4 instead of the two step digits 0
                // and 4, and its value follows.
                if (address == "0x0400")
                {
                    byteArray.Add((byte)0x04);
                }
                else
                {
                    // Add step first and sub step than. 
                    if (subStep == "00")
                    {
                        AddValue(byteArray, step);
                    }
                }

                AddValue(byteArray, value);

                if (nextHasSameStep)
                {
                    byteArray.Add((byte)12);
                }
                else
                {
                    byteArray.Add((byte)12);
                    byteArray.Add((byte)14);
                }
            }

            // The last value of every packet must be EE
            byteArray.Add((byte)14);

            return byteArray;
        }

        /// <summary>
        /// Method extracts value XML nodes address attribute to step and sub step attributes. 
        /// </summary>
        /// <param name="address"></param>
        /// <param name="step"></param>
        /// <param name="subStep"></param>
        protected static void ExtractStepSubStep(string address, ref string step, ref string subStep)
        {
            // Any address containing 0xA or 0xa gets a four-character step from index 2 and the
            // sub-step at indexes 6-7, e.g. 0xA00102 gives A001 and 02; other addresses use two
            // characters each, so 0x0401 gives 04 and 01. An address too short for these positions
            // throws.
            if (address.Contains("0xA") || address.Contains("0xa"))
            {
                step = address.Substring(2, 4);
                subStep = address[6] + "" + address[7];
            }
            else
            {
                step = address[2] + "" + address[3];
                subStep = address[4] + "" + address[5];
            }
        }

        /// <summary>
        /// Frames content as 68 L L 68 08 04 content checksum 16, where L = content length + 2
        /// counts the 08 and 04 bytes. The checksum is the byte sum from 08 to the end, wrapping at
        /// 256: content 01 85 03 gives 08+04+01+85+03 = 0x95.
        /// </summary>
        private void AddRB2000HeaderAndFooter(List<byte> packet)
        {
            int count = packet.Count;
            packet.Insert(0, (byte)0x68);
            packet.Insert(1, (byte)(count + 2));
            packet.Insert(2, (byte)(count + 2));
            packet.Insert(3, (byte)0x68);
            packet.Insert(4, (byte)0x08);
            packet.Insert(5, (byte)0x04);

            byte checksum = 0x00;

            for (int i = 4; i < packet.Count; i++)
            {
                checksum += packet[i];
            }

            packet.Add(checksum);
            packet.Add((byte)0x16);
        }

        /// <summary>
        /// Returns the index of the first 12 at or after pos that is directly followed by 14, or -1
        /// if there is none.
        /// </summary>
        private int GetNextCE(List<byte> byteArray, int pos)
        {
            for (int i = pos; i < byteArray.Count - 1; i++)
            {
                if (byteArray[i] == 12 && byteArray[i + 1] == 14)
                {
                    return i;
                }
            }

            return -1;
        }
        /// <summary>
        /// Walks m_Values in key order, formats each kept entry with RB2000Data.Format by its type
        /// and appends it through Tools.AddXmlValue. The rules below drop or rewrite entries by
        /// step; needFT0, ft0sent and previousStep carry over to later entries in the same pass,
        /// which works because the sorted order puts sub-step 0 before the other sub-steps of a
        /// step.
        /// </summary>
        private string CreateXMLData()
        {
            StringBuilder sb = new StringBuilder();

            int numOfEmptiedSteps = 0;
            bool needFT0 = false;
            bool ft0sent = false;
            int previousStep = -1;

            foreach (KeyValuePair<StepSubStepPair, string> de in m_Values)
            {
                int step = de.Key.Step;
                int subStep = de.Key.SubStep;
                string value = de.Value.Trim();

                int nextStep = -1;
                int nextSubStep = -1;
                int nextType = -1;
                string nextValue = "";

                // IndexOfKey finds the following entry; its step, sub-step, trimmed value and type
                // (or -1 when it has no type) feed the step 80-89/150-159 merge below.
                int pos = m_Values.IndexOfKey(de.Key);

                if (m_Values.Count > pos + 1)
                {
                    StepSubStepPair nextPair = m_Values.Keys[pos + 1];
                    nextStep = nextPair.Step;
                    nextSubStep = nextPair.SubStep;
                    nextValue = m_Values[nextPair].Trim();

                    if (m_Types.ContainsKey(nextPair))
                    {
                        nextType = m_Types[nextPair];
                    }
                }

                try
                {
                    int type = 0;

                    if (m_forceTypeAsItIs)
                    {
                        type = (int)eParseType.PT_TEXT;
                    }
                    else
                    {
                        // Entries without a defined type are left out; continue inside the try
                        // just moves on to the next entry.
                        if (!m_Types.ContainsKey(de.Key))
                        {
                            continue;
                        }
                        type = m_Types[de.Key];
                    }

                    // check, if we should add FT=0 HTS01_02
                    if (step == 4 && subStep == 0 && type == (int)eParseType.PT_FORMAT_08 && value != "99")
                    {
                        // Once set, needFT0 stays on for the rest of the pass, so sub-steps 2 to 5
                        // of step 4 are left out.
                        needFT0 = true;
                    }

                    // check if FT=99 has been given in s4 or s40
                    if ((step == 4 && subStep == 0 && type == (int)eParseType.PT_FORMAT_08 && value == "99")
                        || (step == 40 && subStep == 0 && type == (int)eParseType.PT_FORMAT_08 && value == "99"))
                    {
                        // Like needFT0, this flag is not reset within the pass.
                        ft0sent = true;
                    }

                    if (needFT0 == true && step == 4)
                    {
                        if (subStep == 2 || subStep == 3 || subStep == 4 || subStep == 5)
                        {
                            continue;
                        }
                    }

                    if ((ft0sent == true && step == 4 && subStep == 1) || (ft0sent == true && step == 40 && subStep == 1))
                    {
                        // If FT=99 was found from s4 or 40
                        // then change next message to have FT=0
                        // (when RF-pendant has function key FT=99 must be right after FT=0 message)
                        value = "0";
                    }

                    // An empty sub-step 0 in steps 10-19 is still sent with its empty value
                    // formatted as usual, but it marks the step so that its other sub-steps are
                    // dropped below; numOfEmptiedSteps counts these.
                    if (step >= 10 && step <= 19)
                    {
                        if (subStep == 0 && value == "")
                        {
                            previousStep = step;
                            numOfEmptiedSteps++;
                        } // count how many emptied steps 10-19 are stored
                    }

                    if (step >= 10 && step <= 19 && subStep > 0)
                    {
                        // previousStep holds only the last emptied step; in sorted order the
                        // sub-steps of an emptied step come straight after its sub-step 0, so they
                        // are still matched.
                        if (previousStep == step)
                        {
                            continue; // remove the stepsub from xml request
                        }
                    }

                    if (step == 75 && value == "") // if stepsub has no value i.e. it is deleted from request, remove it from XML
                    {
                        continue;
                    }

                    // A sub-step 0 of value 7 with type PT_IP_ADDRESS absorbs its sub-step 1: e.g.
                    // 80/0 = 7 and 80/1 = x give one entry at 80/0 whose value is 7A followed by x
                    // formatted with sub-step 1's type. This check must come before the removal
                    // below, because sub-step 1 of these steps is never sent by itself.
                    if ((step >= 80 && step <= 89 && subStep == 0 && type == (int)eParseType.PT_IP_ADDRESS && value == "7")
                        || (step >= 150 && step <= 159 && subStep == 0 && type == (int)eParseType.PT_IP_ADDRESS && value == "7")) // if step has value 7 the value of its sub step 1 is sent with it
                    {
                        if (nextStep == step && nextSubStep == 1)
                        {
                            string val = RB2000Data.Format(nextValue, nextType);
                            Tools.AddXmlValue(step, subStep, "7A" + val, sb);
                            continue;
                        }
                    }

                    if ((step >= 80 && step <= 89 && subStep == 1)
                           || (step >= 150 && step <= 159 && subStep == 1)) // remove sub step 1 of steps 80-89 and 150-159 from xml request
                    {
                        continue;
                    }

                    if (!m_allowRFPendantsDeletion)
                    {
                        if ((step >= 90 && step <= 99 && (type == (int)eParseType.PT_ANALOG || type == (int)eParseType.PT_ANALOG_EX) && value == "")
                           || (step >= 130 && step <= 139 && (type == (int)eParseType.PT_ANALOG || type == (int)eParseType.PT_ANALOG_EX) && value == "")) // if RF pendant will be deleted from the device, remove key functions from request
                        {
                            continue;
                        }
                    }

                    // Every entry that passes the rules is formatted by its type and appended in
                    // key order.
                    string finalValue = RB2000Data.Format(value, type);

                    Tools.AddXmlValue(step, subStep, finalValue, sb);
                }
                catch (Exception ex)
                {
                    // A value that can't be formatted stops the request instead of leaving its step out.
                    throw new FormatException(String.Format("Step {0}, sub step {1}: {2}", step, subStep, ex.Message), ex);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Writes each byte as two uppercase hex digits separated by single spaces, e.g. 68 05 05
        /// 68; Trim drops the trailing space, and an empty list gives an empty string.
        /// </summary>
        private string ByteArrayToString(List<byte> byteArray)
        {
            StringBuilder output = new StringBuilder();

            foreach (byte val in byteArray)
            {
                output.Append(val.ToString("X2"));
                output.Append(" ");
            }

            return output.ToString().Trim();
        }

        /// <summary>
        /// Appends one digit per character: 0-9 stay 0-9, and A-F in either case become 10-15, so
        /// 3A gives 3 and 10.
        /// </summary>
        private void AddValue(List<byte> byteArray, string value)
        {
            foreach (char c in value)
            {
                switch (c)
                {
                    case 'A':
                    case 'a':
                        byteArray.Add(0x0A);
                        break;
                    case 'B':
                    case 'b':
                        byteArray.Add(0x0B);
                        break;
                    case 'C':
                    case 'c':
                        byteArray.Add(0x0C);
                        break;
                    case 'D':
                    case 'd':
                        byteArray.Add(0x0D);
                        break;
                    case 'E':
                    case 'e':
                        byteArray.Add(0x0E);
                        break;
                    case 'F':
                    case 'f':
                        byteArray.Add(0x0F);
                        break;
                    default:
                        byteArray.Add((byte)(c - '0'));
                        break;
                }
            }
        }

        /// <summary>
        /// This method creates XML string from the given values and returns them in once with a given recommended packet size.
        /// The packet size can be overed if add is not adding values in small steps. Methods avoids adding props of the same step to
        /// another packet. Beverage this the reason why recommended packet size can be overrided at some points. 
        /// </summary>
        /// <param name="recommendedPacketSize">recommended packet size prior to ...</param>
        /// <returns></returns>
        public String[] ToXmlRB2000LimitedPackets(int recommendedPacketSize)
        {
            // Chunks hold consecutive value elements copied as XML, and their size counts only the
            // value text, not the markup. A new chunk starts only when the running size has
            // reached recommendedPacketSize and the current element's step differs from the
            // previous one's, so a chunk can pass the limit but never splits a step. E.g. with
            // limit 4 and 04/00 = 12, 04/01 = 345, 05/00 = 6, the first chunk holds both step 04
            // entries (size 5) and step 05 starts the second.
            string xml = CreateXMLData();

            List<String> outputValues = new List<string>();

            StringBuilder outputValue = new StringBuilder();

            int outputSize = 0;

            XmlDocument doc = new XmlDocument();
            doc.InnerXml = "<root>" + xml + "</root>";

            XmlNodeList nodes = doc.SelectNodes("root/value");

            foreach (XmlNode node in nodes)
            {
                string address = node.Attributes["addr"].Value;
                string value = node.InnerText;

                string step = "";
                string subStep = "";

                ExtractStepSubStep(address, ref step, ref subStep);

                // Find out if the previous prop had the same step
                bool prevHasSameStep = false;
                if (node.PreviousSibling != null)
                {
                    string prevAddress = node.PreviousSibling.Attributes["addr"].Value;

                    string prevStep = "";
                    string prevSubStep = "";

                    ExtractStepSubStep(prevAddress, ref prevStep, ref prevSubStep);

                    if (prevStep == step)
                    {
                        prevHasSameStep = true;
                    }
                }

                // if step is bigger than given packet size and the current prop step is different than the previous one --> break the loop
                if (outputSize >= recommendedPacketSize && prevHasSameStep == false)
                {
                    outputValues.Add(outputValue.ToString());
                    outputValue.Length = 0;
                    outputSize = 0;
                }

                outputValue.Append(node.OuterXml);

                outputSize += node.InnerText.Length;
            }

            // The last chunk is always added, so input with no values gives one empty string.
            outputValues.Add(outputValue.ToString());

            return outputValues.ToArray();
        }

        /// <summary>
        /// Returns values in TAFPP Raw format.
        /// </summary>
        /// <param name="recommendedMessageSize">Recommended size of one request</param>
        /// <returns></returns>
        public String[] ToTAFPPRaw(int recommendedMessageSize)
        {
            // Builds raw text in which each step group is the step digits, then each value
            // followed by C, then E; e.g. 04/00 = 1, 04/01 = 5, 05/00 = 2 gives 041C5CE then
            // 052CE. Only sub-step 00 elements start a group, and the inner walk pulls in the
            // following siblings of the same step, so the sub-steps of a step without a 00 element
            // are not output.
            string xml = CreateXMLData();

            List<String> outputValues = new List<string>();

            StringBuilder outputValue = new StringBuilder();

            XmlDocument doc = new XmlDocument();
            doc.InnerXml = "<root>" + xml + "</root>";

            XmlNodeList nodes = doc.SelectNodes("root/value");

            foreach (XmlNode node in nodes)
            {
                string address = node.Attributes["addr"].Value;
                string value = node.InnerText;

                string step = "";
                string subStep = "";

                ExtractStepSubStep(address, ref step, ref subStep);

                if (subStep == "00")
                {
                    outputValue.Append(step);
                    outputValue.Append(value + "C");

                    string tempStep = step;

                    XmlNode tempNode = node;

                    while (tempStep == step)
                    {
                        if (tempNode.NextSibling != null)
                        {
                            string tempAddress = tempNode.NextSibling.Attributes["addr"].Value;
                            string tempValue = tempNode.NextSibling.InnerText;

                            string tempSubStep = "";

                            ExtractStepSubStep(tempAddress, ref tempStep, ref tempSubStep);

                            if (tempStep == step)
                            {
                                outputValue.Append(tempValue + "C");
                            }
                            else
                            {
                                outputValue.Append("E");
                            }
                            tempNode = tempNode.NextSibling;
                        }
                        else
                        {
                            tempStep = "";
                            outputValue.Append("E");
                        }
                    }

                    // The size is checked only after a whole group, so a message can exceed
                    // recommendedMessageSize; reaching that size closes the message.
                    if (outputValue.Length >= recommendedMessageSize)
                    {
                        outputValues.Add(outputValue.ToString());
                        outputValue.Length = 0;
                    }
                }
            }

            // An empty remainder is not added, so input with no values gives an empty array.
            if (outputValue.Length > 0)
            {
                outputValues.Add(outputValue.ToString());
            }
            return outputValues.ToArray();
        }

        /// <summary>
        /// Creates pin code command for RB3000 and RB4000 devices. 
        /// </summary>
        /// <param name="pin"></param>
        /// <returns></returns>
        public string CreatePinCodeDatagram(string pin)
        {
            // Packs the first six PIN digits into three bytes, with the second digit of each pair
            // in the high half: 123456 gives 21 43 65. The loop below lengthens shorter PINs, e.g.
            // 1234 becomes 123401234, of which 123401 is used. The bytes get only the frame, with
            // no record header, and are returned as spaced hex.
            List<byte> datagram = new List<byte>();

            while (pin.Length < 6)
            {
                pin = pin + "0" + pin;
            }

            char[] arr = pin.ToCharArray();

            for (int i = 0; i < 6; i += 2)
            {
                byte b = (byte)((((arr[i + 1] - 0x30) << 4)) | ((arr[i] - 0x30)));

                datagram.Add(b);
            }

            AddRB2000HeaderAndFooter(datagram);

            return ByteArrayToString(datagram);
        }
    }
  
}
