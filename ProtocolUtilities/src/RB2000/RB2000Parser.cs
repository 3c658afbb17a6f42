/*
 * Turns RB2000 device data into a sorted table of formatted values keyed by step and substep, read
 * from XML value nodes, raw hex frames or factory test lines. Parse sends each message to ParseXML
 * or ParseRB2000 according to the mode chosen in the constructor. The raw path validates the
 * frame, splits every byte into two nibbles, reads the record type from byte 7 and hands the
 * nibbles to a record-specific reader. Parameter records run through the ParseByte state machine,
 * whose fields carry step, substep and partial digits from one nibble to the next. Every path ends
 * in AddValue, which formats a value by the type registered with DefineType, so types must be
 * defined before parsing unless ForceTypeAsItIs(true) makes everything plain text. Results
 * accumulate across calls until Clear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Collections;
using System.Globalization;
using LMSCore;
using ProtocolUtilities.common;

namespace ProtocolUtilities.RB2000
{
    public class RB2000Parser : ProtocolTool
    {
        #region "Declaration"
        // true if built on XML parsing
        bool m_xmlBased;
        /// <summary>
        /// When true, every parsed value is stored as PT_TEXT and m_Types is not consulted, so
        /// values for steps with no defined type are kept instead of dropped.
        /// </summary>
        bool m_forceTypeAsItIs;
        /// <summary>
        /// Stays 0 unless the byte constructor sets it; ParseRecord compares it with a device CMI
        /// record and requires it to be at least 10 before ACK records are parsed.
        /// </summary>
        byte m_compatibilityModeIdentifier = 0;

        /// <summary>
        /// States of the nibble reader in ParseByte: IDLE only at the start of a frame, then
        /// alternating between reading a step number and reading its values.
        /// </summary>
        enum PARSESTATE { ST_IDLE, ST_READ_STEP, ST_READ_VALUE };

        // Types[address of the parameter in the final output][parameter type]
        private Dictionary<StepSubStepPair, Int32> m_Types = new Dictionary<StepSubStepPair, int>();
        // Values[address of the parameter][value]
        private SortedList<StepSubStepPair, String> m_Values = new SortedList<StepSubStepPair, String>(new StepSubStepPairComparer<StepSubStepPair>());

        /// <summary>
        /// Parser state carried from one ParseByte call to the next within a frame; ParseRB2000
        /// resets it to ST_IDLE for each frame, and ST_IDLE in turn resets step and substep.
        /// </summary>
        private PARSESTATE m_eParseState;
        /// <summary>
        /// Step number as the hex digit characters read from the frame, for example "42" or "A123";
        /// ParseByte later strips the A and parses the rest as a decimal integer.
        /// </summary>
        private String m_step;
        /// <summary>
        /// Index of the next value within the current step; starts at 0 and increases at each 0xC
        /// separator.
        /// </summary>
        private Int32 m_subStep;
        /// <summary>
        /// Digits gathered so far for the step number or the current value, one hex character per
        /// nibble.
        /// </summary>
        private String m_sParseTemp;

        /// <summary>
        /// True when the step's first nibble was 0xA, in which case the step takes four digits
        /// instead of two.
        /// </summary>
        private bool m_extendedStep;
        #endregion

        /// <summary>
        /// With xmlBased false this constructor gives the raw frame path with a compatibility
        /// identifier of 0, so ACK records make ParseRecord throw.
        /// </summary>
        public RB2000Parser(bool xmlBased) : base()
        {
            m_xmlBased = xmlBased;
        }

        /// <summary>
        /// Specific for RB2000:
        /// Constructor for compatibility mode 11
        /// </summary>
        /// <param name="compatibilityModeIdentifier">compatibility mode identifier used to check the device CMI</param>
        public RB2000Parser(byte compatibilityModeIdentifier)
            : base()
        {
            // The CMI constructor always uses the raw frame path.
            m_xmlBased = false;

            m_compatibilityModeIdentifier = compatibilityModeIdentifier;
        }

        public void ForceTypeAsItIs(bool val)
        {
            // Takes effect on the next parse call; values already stored are not reformatted.
            this.m_forceTypeAsItIs = val;
        }

        // Used only when not xml based
        public void DefineType(Int32 step, Int32 subStep, Int32 type)
        {
            // Registers or replaces the eParseType code that AddValue will use for this step and
            // substep. ParseXML, ParseByte and ParseTAFPP look it up unless forcing is on; a
            // missing entry makes ParseByte drop the value, and makes ParseXML and ParseTAFPP
            // throw KeyNotFoundException, caught per node and per line respectively.
            StepSubStepPair key = new StepSubStepPair(step, subStep);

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
        /// Empties both the stored values and the type definitions, so DefineType must be called
        /// again before parsing typed data.
        /// </summary>
        public void Clear()
        {
            this.m_Values.Clear();
            this.m_Types.Clear();
        }

        /// <summary>
        /// Checks a frame written as space-separated hex bytes: at least 7 bytes, 0x68 at positions
        /// 0 and 3, 0x16 at the end, equal length bytes at 1 and 2 matching the byte count minus 6,
        /// and a matching checksum byte. For example 68 01 01 68 05 05 16 passes, since 7 - 6 = 1
        /// and the single data byte 05 sums to 05.
        /// </summary>
        public static bool IsValidRB2000Frame(string strValidate)
        {
            bool bCheckValid = true;

            List<byte> byteArray = new List<byte>();

            // control r0
            try
            {
                string[] cAr = strValidate.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string str in cAr)
                {
                    byte bWorkByte = byte.Parse(str, System.Globalization.NumberStyles.HexNumber);
                    byteArray.Add(bWorkByte);
                }
            }
            catch
            {
                // Parsing stops at the first bad token, or at once for a null string; the flag
                // stays false, so every later return yields false even if the bytes read so far
                // look well formed.
                bCheckValid = false;
            }

            // frame must contain a least 7 bytes
            // point 3.2
            if (7 > byteArray.Count)
            {
                bCheckValid = false;
                return bCheckValid;
            }

            // security conditions
            // point 3.1
            if (byteArray[0] != 0x68 || byteArray[3] != 0x68 || byteArray[byteArray.Count - 1] != 0x16)
            {
                bCheckValid = false;
                return bCheckValid;
            }

            // point 3.2
            if (byteArray[1] != byteArray[2] ||
                    byteArray[1] != byteArray.Count - 6)
            {
                bCheckValid = false;
                return bCheckValid;
            }

            // checksum
            // point 3.2
            Byte checksum = 0;
            Int32 i;

            // Sums bytes from index 4 up to but not including the checksum byte, in a Byte that
            // wraps modulo 256; for data bytes F0 20 the sum is 0x10.
            for (i = 4; i < byteArray.Count - 2; i++)
            {
                checksum += byteArray[i];
            }

            if (checksum != byteArray[byteArray.Count - 2])
            {
                bCheckValid = false;
                return bCheckValid;
            }

            return bCheckValid;
        }

        /// <summary>
        /// Messages are handled in order and values accumulate in m_Values; hasStep40 and RPFormat
        /// matter only for raw frames. A raw frame that fails validation throws
        /// IncorrectRB2000FormatException and the remaining messages are not processed.
        /// </summary>
        public void Parse(string[] RB2000Messages, bool hasStep40, bool RPFormat)
        {
            // process array index by index :
            // if builded on XML parser => pass to xml parser
            // else compute RB200 message
            foreach (String message in RB2000Messages)
            {
                if (m_xmlBased)
                {
                    // from reporting, reporting data frames (<value addr="01E0 1">...)
                    ParseXML(message);
                }
                else
                {
                    // from BluetoohService, A5 frame
                    ParseRB2000(message, hasStep40, RPFormat);
                }
            }
        }

        #region xml oriented methods
        /// <summary>
        /// Wraps the fragment in a root element so several sibling value nodes parse as one
        /// document; malformed XML throws from the InnerXml setter, which is outside the per-node
        /// try.
        /// </summary>
        private void ParseXML(string xmlData)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.InnerXml = "<root>" + xmlData + "</root>";

            // each node is formed like this:
            // <value addr=8000>42</value>
            XmlNodeList nodeList = xmlDoc.SelectNodes("root/value");

            foreach (XmlNode node in nodeList)
            {
                // An error inside one node, such as a missing addr attribute, a non-numeric
                // address or an undefined type, drops only that node.
                try
                {
                    // get its index
                    string valAddress = node.Attributes["addr"].Value;
                    int valStep = ParseStepNumber(valAddress);
                    int valSubStep = ParseSubStepNumber(valAddress);


                    // get its value
                    string value = node.InnerText;

                    // get its type
                    StepSubStepPair key = new StepSubStepPair(valStep, valSubStep);

                    // add it to the list
                    int type = (int)eParseType.PT_TEXT;
                    if (!m_forceTypeAsItIs)
                    {
                        // Throws KeyNotFoundException when no type was defined for this address,
                        // which discards the node.
                        type = this.m_Types[key];
                    }

                    AddValue(valStep, valSubStep, type, value);
                }
                catch (Exception)
                {
                    // other errors, parsing errors
                }
            }
        }

        /// <summary>
        /// Reads the step as decimal digits at fixed positions: an address containing "0xEE" gives
        /// 238 (0xEE), one containing "0xA" takes characters 3 to 5 ("0xA12301" gives 123), and any
        /// other takes characters 2 and 3 ("0x4201" gives 42). A too short or non-numeric address
        /// throws.
        /// </summary>
        protected static int ParseStepNumber(string address)
        {
            // hex 2-digit fixed step
            if (address.Contains("0xEE"))
            {
                return 0xEE;
            }

            // hex 3-digit step
            if (address.Contains("0xA") || address.Contains("0xa"))
            {
                return System.Int32.Parse(address.Substring(3, 3));
            }

            // hex 2-digit step
            return System.Int32.Parse(address.Substring(2, 2));
        }

        /// <summary>
        /// The substep is the last two characters parsed as decimal, so "0x4201" gives 1; an
        /// address shorter than two characters throws.
        /// </summary>
        protected static int ParseSubStepNumber(string address)
        {
            // read substep;
            string number;
            number = (address[address.Length - 2]).ToString() + address[address.Length - 1];
            return System.Int32.Parse(number);
        }
        #endregion


        #region user oriented methods to add arbitrary parameters
        // add a value to current RP2000 data, used by api when reporting or reading a device eeprom parameter
        // or global device parameters (device_info...)
        // This method formats each received parameter value
        void AddValue(Int32 step, Int32 substep, Int32 type, String value)
        {
            // Converts the raw digit string according to the type code, then inserts or overwrites
            // the entry for (step, substep). Parse failures in the numeric cases throw to the
            // caller, and every parsing path here catches them.
            String formatedValue = "";

            switch (type)
            {
                case (Int32)eParseType.PT_TEXT:
                    formatedValue = value;
                    break;
                case (Int32)eParseType.PT_NUMERIC:
                    formatedValue = value;
                    // Both cases of exponent marker become '#', so "1.5E3" is stored as "1.5#3"; a
                    // lone "A" means no value and becomes empty.
                    formatedValue = formatedValue.Replace("e", "#");
                    formatedValue = formatedValue.Replace("E", "#");
                    if (formatedValue == "A") formatedValue = "";
                    break;
                case (Int32)eParseType.PT_XYZ:
                    formatedValue = value;
                    break;
                case (Int32)eParseType.PT_FORMAT_02:
                    // Parsing and printing drop leading zeros, so "007" becomes "7"; non-numeric
                    // text throws.
                    formatedValue = Int32.Parse(value).ToString();
                    break;
                case (Int32)eParseType.PT_RELAY:
                    // Each digit names one relay and sets one bit: '1' to '9' set bits 0 to 8 and
                    // '0' sets bit 9, while other characters are ignored and repeats have no
                    // effect. For example "135" gives 1 + 4 + 16 = 21.
                    if (value!=string.Empty)
                    {
                        UInt64 iRelays = 0;
                        for (Byte digitIndex = 0; digitIndex < value.Length; digitIndex++)
                        {
                            char relayDigit = value[digitIndex];
                            switch (relayDigit)
                            {
                                case '1':
                                    iRelays |= 1;
                                    break;
                                case '2':
                                    iRelays |= 1 << 1;
                                    break;
                                case '3':
                                    iRelays |= 1 << 2;
                                    break;
                                case '4':
                                    iRelays |= 1 << 3;
                                    break;
                                case '5':
                                    iRelays |= 1 << 4;
                                    break;
                                case '6':
                                    iRelays |= 1 << 5;
                                    break;
                                case '7':
                                    iRelays |= 1 << 6;
                                    break;
                                case '8':
                                    iRelays |= 1 << 7;
                                    break;
                                case '9':
                                    iRelays |= 1 << 8;
                                    break;
                                case '0':
                                    iRelays |= 1 << 9;
                                    break;
                                default:
                                    break;
                            }
                        }
                        formatedValue = iRelays.ToString();
                    }
                    else
                    {
                        // An empty relay list is stored as 1023, all ten relay bits set.
                        formatedValue = "1023";
                    }
                    break;
                case (Int32)eParseType.PT_ANALOG:
                    formatedValue = value;
                    if (formatedValue == "A") formatedValue = "";
                    break;
                case (Int32)eParseType.PT_COUNTER:
                    formatedValue = Tools.StringMaxSize(value, 6);
                    break;
                case (Int32)eParseType.PT_SERIE_NUMBER:
                    formatedValue = Tools.StringMaxSize(value, 12);
                    break;
                case (Int32)eParseType.PT_FORMAT_08:
                    formatedValue = Int32.Parse(value).ToString();
                    break;
                case (Int32)eParseType.PT_IP_ADDRESS:
                    // refer to Pink-2.9_AT-Commands-for-PM.pdf, DEVICE_CONNECTION_REQUEST 0x7A
                    if (value.StartsWith("7A"))
                    {
                        // A value starting with "7A" stores "7" here and sends the rest to substep
                        // 1 of the same step with that substep's registered type, so "7A1234" puts
                        // "1234" at (step, 1). The recursive call stores first, so when this key
                        // is itself substep 1 the "7" overwrites it; an undefined type for substep
                        // 1 throws before anything is stored.
                        formatedValue = "7";
                        if (value.Length > 2)
                        {
                            StepSubStepPair key = new StepSubStepPair(step, 1);
                            AddValue(step, 1, m_Types[key], value.Substring(2, value.Length-2));
                        }
                    }
                    else
                    {
                        formatedValue = value;
                    }
                    break;
                case (Int32)eParseType.PT_GPS_COORDINATES:
                    formatedValue = value;
                    break;
                case (Int32)eParseType.PT_DATE_TIME:
                    formatedValue = value;
                    break;
                case (Int32)eParseType.PT_DIFF_ENCODED:
                    formatedValue = value;
                    break;
                case (Int32)eParseType.PT_ANALOG_EX:
                    formatedValue = value;
                    if (formatedValue == "A") formatedValue = "";
                    break;
                case (Int32)eParseType.PT_ANALOG_EX2:
                    formatedValue = value;
                    if (formatedValue == "A") formatedValue = "";
                    break;
                case (Int32)eParseType.PT_FORMATED_ID_LIST:
                    int si;
                    // A value that is not an integer becomes "0" because TryParse leaves the
                    // output at 0.
                    int.TryParse(value, out si);
                    formatedValue = si.ToString();
                    break;
                case (Int32)eParseType.PT_ASC_ENCODED:
                    // Each group of three decimal digits is one character code, so "072105"
                    // becomes "Hi"; one or two leftover digits are ignored and a group that does
                    // not parse is skipped.
                    for (int k = 0; k <= value.Length - 3; k = k + 3)
                    {
                        string sSubString = value.Substring(k, 3);
                        try
                        {
                            formatedValue += (char)int.Parse(sSubString);
                        }
                        catch
                        { }
                    }
                    break;
                case (Int32)eParseType.PT_FREQUENCY_DIVISOR:
                    formatedValue = value;
                    break;
                case (Int32)eParseType.PT_MODULE_CONFIGURATION:
                    formatedValue = value;
                    break;
                default:
                    formatedValue = value;
                    break;
            }

            // using substepPair object as key index
            StepSubStepPair sssp = new StepSubStepPair(step, substep);

            if (this.m_Values.ContainsKey(sssp))
            {
                this.m_Values[sssp] = formatedValue;
            }
            else
            {
                this.m_Values.Add(sssp, formatedValue);
            }
        }

        // add a value to current RP2000 data, used by api when reporting or reading a device eeprom parameter
        // or global device parameters (device_info...)
        public void Add(Int32 step, Int32 subStep, String value)
        {
            // Stores the string as given, with no type lookup or formatting, replacing any earlier
            // value for the same key.
            StepSubStepPair sssp = new StepSubStepPair(step, subStep);

            // key already defined ?
            if (this.m_Values.ContainsKey(sssp))
            {
                this.m_Values[sssp] = value;
            }
            else
            {
                this.m_Values.Add(sssp, value);
            }
        }
        #endregion


        /// <summary>
        /// Returns the parser's own list rather than a copy, so later parsing, Add or Clear calls
        /// change what the caller holds; entries are ordered by StepSubStepPairComparer.
        /// </summary>
        public SortedList<StepSubStepPair, String> GetValues()
        {
            return m_Values;
        }

        #region RB2000 oriented methods
        /// <summary>
        /// Strings of 12 characters or fewer, such as "68 01 01 68", are skipped without error;
        /// anything longer must pass IsValidRB2000Frame or an IncorrectRB2000FormatException is
        /// thrown.
        /// </summary>
        private void ParseRB2000(string RB2000Message, bool hasStep40, bool RPFormat)
        {
            // no value
            if (RB2000Message.Length <= 12)
            {
                // E.g.: 68 0B 0B 68 81 01 00 00 DE E0 16
                return;
            }

            // check if this is a valid RB2000 frame
            if (!IsValidRB2000Frame(RB2000Message))
            {
                throw new IncorrectRB2000FormatException();
            }

            // build RB2000 array
            List<byte> compressedByteArray = StringToByteArray(RB2000Message);

            // decompress RB2000 array
            List<byte> byteArray = new List<byte>();
            // Every byte becomes two nibbles, low nibble first, so nibble 2k is the low half of
            // byte k and nibble 2k+1 its high half; byte 0x4B gives B then 4. The record readers
            // index this list, where nibble 16 is the low half of byte 8, the first byte after the
            // record type.
            foreach (byte bCompressedByte in compressedByteArray)
            {
                byteArray.Add((byte)(bCompressedByte & 0xF));
                byteArray.Add((byte)(bCompressedByte >> 4));
            }

            // get RB2000 array fields

            if (compressedByteArray.Count > 7)
            {
                // checksum
                // point 3.2
                Byte checksum = 0;
                // Reached only for frames longer than seven bytes, since byte 7 holds the record
                // type; the checksum test repeats the one in IsValidRB2000Frame.
                for (Int32 i = 4; i < compressedByteArray.Count - 2; i++)
                {
                    checksum += compressedByteArray[i];
                }
                if (checksum != compressedByteArray[compressedByteArray.Count - 2])
                {
                    throw new IncorrectRB2000FormatException();
                }

                // Each frame starts the nibble state machine from ST_IDLE, so a step left open at
                // the end of the previous frame does not carry over.
                m_eParseState = PARSESTATE.ST_IDLE;
                m_sParseTemp = "";

                byte recordType = compressedByteArray[7];

                ParseRecord(hasStep40, RPFormat, byteArray, compressedByteArray, recordType);
            }
        }

        /// <summary>
        /// Unlike IsValidRB2000Frame, a token that is not a hex byte throws FormatException here,
        /// so callers validate first.
        /// </summary>
        private static List<byte> StringToByteArray(string RB2000Message)
        {
            List<byte> compressedByteArray = new List<byte>();

            string[] cAr = RB2000Message.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string str in cAr)
            {
                byte bWorkByte = byte.Parse(str, System.Globalization.NumberStyles.HexNumber);
                compressedByteArray.Add(bWorkByte);
            }

            return compressedByteArray;
        }

        /// <summary>
        /// Dispatches on the record type byte; types other than those listed are ignored and add no
        /// values.
        /// </summary>
        private void ParseRecord(bool hasStep40, bool RPFormat, List<byte> byteArray, List<byte> compressedByteArray, byte recordType)
        {
            switch (recordType)
            {
                case 0x51: // 0xB2000_MESSAGE_DEVICE_ADDRESS
                    ParseDeviceData(byteArray);
                    break;
                case 0x52: // 0xB2000_MESSAGE_DEVICE_ADDRESS_USER
                    ParseDeviceDataEx(byteArray);
                    break;
                case 0x70: // 0xB2000_MESSAGE_DEVICE_CONFIG
                case 0x71: // 0xB2000_MESSAGE_GET_PARAM
                    ParseDeviceParameters(hasStep40, RPFormat, byteArray);
                    break;
                case 0x85: // 0xB2000_MESSAGE_CMI
                    // A CMI record carries the device identifier in byte 8; an incompatible one
                    // aborts the parse with an exception and adds no values.
                    byte cmi = compressedByteArray[8];
                    if (!CheckCMICompatibility(cmi, m_compatibilityModeIdentifier))
                    {
                        throw new IncorrectRB2000FormatException();
                    }
                    break;
                case 0x80: // 0xB2000_MESSAGE_ACK
                case 0x81: // 0xB2000_MESSAGE_ACK_EX
                    // Acknowledgement records are read like parameter records, but only when the
                    // parser was built with an identifier of 10 or more; otherwise they are
                    // rejected.
                    if (m_compatibilityModeIdentifier >= 10)
                    {
                        ParseDeviceParameters(hasStep40, RPFormat, byteArray);
                    }
                    else
                    {
                        throw new IncorrectRB2000FormatException();
                    }
                    break;
            }
        }

        /// <summary>
        /// Decides whether a device CMI is usable: 0 always passes, 1 to 8 always fail, and from 9
        /// upward the value must not exceed the parser's identifier, except that with identifier 11
        /// the values 9 and 10 fail. With 11, CMI 11 passes while 10 and 12 fail; with 10, CMI 9
        /// passes.
        /// </summary>
        private bool CheckCMICompatibility(byte cmi, byte compatibilityModeIdentifier)
        {
            // A pure ACK (0x85 0x00) is OK with any version of CMI (>=8)
            if (cmi == 0)
            {
                return true;
            }
            else if (cmi <= 8)
            {
                return false;
            }
            else
            {
                // Piunix doesn't support this
                if (compatibilityModeIdentifier == 11)
                {
                    if (cmi == 9 || cmi == 10)
                    {
                        return false;
                    }
                }
                //Compatibility mode is newer or same compared to CMI, that's OK
                if (cmi <= compatibilityModeIdentifier)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads versions and an identifier from nibbles starting at byte 8. Each version joins two
        /// bytes as two-digit hex with a dot, so bytes 0x12 and 0x34 give "12.34"; firmware uses
        /// bytes 8 and 9, hardware bytes 10 and 11. The identifier concatenates the ten nibbles of
        /// bytes 13 to 17 in decimal, low nibble first, so a nibble 0xB adds "11".
        /// </summary>
        private void ParseDeviceData(List<byte> byteArray)
        {
            const Int32 index = 16;

            String fwVersion = (byteArray[index + 1]).ToString("X") + byteArray[index].ToString("X") + "." +
                byteArray[index + 3].ToString("X") + byteArray[index + 2].ToString("X");

            String hwVersion = byteArray[index + 5].ToString("X") + byteArray[index + 4].ToString("X") + "." +
                byteArray[index + 7].ToString("X") + byteArray[index + 6].ToString("X");

            String cID = "";

            for (Int32 i = 10; i < 20; i++)
            {
                cID += byteArray[index + i].ToString();
            }

            // A second device record parsed without Clear overwrites these values.
            m_Values[new StepSubStepPair(0xEE, 1)] = fwVersion;
            m_Values[new StepSubStepPair(0xEE, 2)] = hwVersion;
            m_Values[new StepSubStepPair(0xEE, 4)] = cID;
        }

        /// <summary>
        /// Same idea with more fields, but every nibble is written in decimal, so byte 0x1A gives
        /// "110" rather than "1A". Firmware, hardware, mount and user versions come from byte pairs
        /// 8–9, 10–11, 12–13 and 14–15, and the identifier from the eighteen nibbles of bytes 17 to
        /// 25.
        /// </summary>
        private void ParseDeviceDataEx(List<byte> byteArray)
        {
            const Int32 index = 16;

            String fwVersion = byteArray[index + 1].ToString() + byteArray[index].ToString() + "." +
                byteArray[index + 3].ToString() + byteArray[index + 2].ToString();

            String hwVersion = byteArray[index + 5].ToString() + byteArray[index + 4].ToString() + "." +
                byteArray[index + 7].ToString() + byteArray[index + 6].ToString();

            String mountVersion = byteArray[index + 9].ToString() + byteArray[index + 8].ToString() + "." +
                byteArray[index + 11].ToString() + byteArray[index + 10].ToString();

            String cID = "";

            for (Int32 i = 18; i < 36; i++)
            {
                cID += byteArray[index + i].ToString();
            }

            String userVersion = byteArray[index + 13].ToString() + byteArray[index + 12].ToString() + "." +
                                      byteArray[index + 15].ToString() + byteArray[index + 14].ToString();

            m_Values[new StepSubStepPair(0xEE, 1)] = fwVersion;
            m_Values[new StepSubStepPair(0xEE, 2)] = hwVersion;
            m_Values[new StepSubStepPair(0xEE, 4)] = cID;
            m_Values[new StepSubStepPair(0xEE, 5)] = mountVersion;
            m_Values[new StepSubStepPair(0xEE, 6)] = userVersion;
        }

        /// <summary>
        /// Feeds data nibbles to ParseByte from byte 8, or byte 9 when RPFormat is set, up to but
        /// excluding the last two bytes (checksum and 0x16). previousValue is always the nibble
        /// just before in the frame, even one that was skipped, and ParseByte uses it to spot the C
        /// E step terminator.
        /// </summary>
        private void ParseDeviceParameters(bool hasStep40, bool RPFormat, List<byte> byteArray)
        {
            const Int32 cOffset = 16;
            Int32 offset = cOffset;

            if (RPFormat)
            {
                offset += 2;
            }

            Int32 finalOffset = byteArray.Count - 4;

            for (Int32 i = offset; i < finalOffset; i++)
            {
                Byte value = byteArray[i];

                Int32 previousValue = -1;
                if (i > 0)
                {
                    previousValue = byteArray[i - 1];
                }

                // ignore last nibble
                if (!(value == 0xF && i == finalOffset - 1))
                {
                    // An F in the high half of the last data byte is padding for an odd nibble
                    // count and is not parsed; an F anywhere else is data.
                    ParseByte(value, previousValue, hasStep40);
                }

            }
        }

        /// <summary>
        /// Nibble state machine that rebuilds step numbers and values. For nibbles 4 2 1 5 C 3 C E
        /// with hasStep40 true: "42" is the step, the first C stores "15" at (42,0), the second C
        /// stores "3" at (42,1), and E after C ends the step so the next nibble starts a new step
        /// number.
        /// </summary>
        private void ParseByte(Byte bNibble, Int32 previous, bool hasStep40)
        {
            switch (m_eParseState)
            {
                case PARSESTATE.ST_IDLE:

                    m_sParseTemp = "";

                    m_eParseState = PARSESTATE.ST_READ_STEP;

                    m_step = "0";
                    m_subStep = 0;

                    // ST_IDLE only initializes, then handles the same nibble as the first step
                    // digit.
                    ParseByte(bNibble,previous, hasStep40);
                    break;

                case PARSESTATE.ST_READ_STEP:

                    // The extended flag is decided only on the first step nibble: 0xA means a
                    // four-digit step such as A123, anything else a two-digit one.
                    if ((bNibble == 10) && (m_sParseTemp == string.Empty))
                    {
                        m_extendedStep = true;
                    }
                    else
                    {
                        if (m_sParseTemp == string.Empty)
                            m_extendedStep = false;
                    }

                    // When hasStep40 is false, a lone 4 is a complete step and values follow
                    // directly, so it is never combined with a second nibble.
                    if (!hasStep40 && (bNibble == 4) && (m_sParseTemp == string.Empty))
                    {
                        m_step = "4";
                        m_subStep = 0;
                        m_sParseTemp = "";
                        m_eParseState = PARSESTATE.ST_READ_VALUE;
                    }
                    else
                        m_sParseTemp += bNibble.ToString("X");

                    // 2) * existing range : 
                    if (!m_extendedStep && m_sParseTemp.Length == 2 || (m_extendedStep && m_sParseTemp.Length == 4))
                    {
                        // The step is complete after two digits, or four when extended; the A
                        // stays in the string and is removed when values are stored.
                        m_step = m_sParseTemp;
                        m_subStep = 0;
                        m_sParseTemp = "";
                        m_eParseState = PARSESTATE.ST_READ_VALUE;
                    }
                    break;

                case PARSESTATE.ST_READ_VALUE:

                    switch (bNibble)
                    {

                        case 14:
                            // 0E
                            if (previous != 12)
                            {
                                // An E not preceded by C is ordinary value content.
                                m_sParseTemp += bNibble.ToString("X");
                                break;
                            }
                            else
                            {
                                // C followed by E closes the step; the C has already stored its
                                // value, so only the state is reset.
                                m_step = "0";
                                m_subStep = 0;
                                m_sParseTemp = "";
                                m_eParseState = PARSESTATE.ST_READ_STEP;
                            }
                            break;

                        case 12:
                            // 0C

                            // special case for RF/GPRS state
                            Int32 step = int.Parse(m_step.Replace("A", ""));
                            // The step digits are read as decimal after removing the A, so "A123"
                            // becomes 123 and "42" becomes 42.
                            StepSubStepPair key = new StepSubStepPair(step, m_subStep);
                            try
                            {
                                // Without forcing, a value whose step and substep have no defined
                                // type is dropped silently, and any formatting exception from
                                // AddValue is swallowed.
                                if (m_forceTypeAsItIs)
                                {
                                    AddValue(step, m_subStep, (int)eParseType.PT_TEXT, m_sParseTemp);
                                }
                                else if (this.m_Types.ContainsKey(key))
                                {
                                    Int32 type = this.m_Types[key];
                                    AddValue(step, m_subStep, type, m_sParseTemp);
                                }
                                else
                                {
                                    // Unknown type because step is unknown !!
                                }
                            }
                            catch (System.Exception)
                            {
                            }
                            // The substep advances even when the value was dropped, so the
                            // following values keep their positions.
                            m_subStep++;
                            m_sParseTemp = "";
                            break;

                        case 13:
                            // 0D
                        default:
                            // standard range
                            m_sParseTemp += bNibble.ToString("X");
                            break;
                    }
                    break;

                default:
                    m_eParseState = PARSESTATE.ST_READ_STEP;
                    break;
            }
        }

        /// <summary>
        /// Returns byte 8 of the first valid frame with more than nine bytes whose record type at
        /// byte 7 is 0x85, or 9 when none matches.
        /// </summary>
        public static byte GetCMI(List<string> fileContent)
        {
            foreach (string s in fileContent)
            {
                if (IsValidRB2000Frame(s))
                {
                    byte[] frame = StringToByteArray(s).ToArray();
                    if (frame.Length > 9)
                    {
                        if (frame[7] == 0x85)// CMI
                        {
                            return frame[8];
                        }
                    }
                }
            }
            return 9;
        }
        #endregion

        #region TAFPP oriented methods
        // factory part, only for FW and HW
        public void ParseTAFPP(List<string> data)
        {
            // Each line is split on 'E' into step tokens; a token starting with A has a
            // three-digit step after the A, otherwise its first two characters are the step, both
            // read as decimal. The rest is split on 'C' into values numbered from substep 0, so
            // token "201" stores "1" at (20,0). Any exception abandons the rest of that line but
            // not later lines.
            foreach (string frame in data)
            {
                try
                {
                    if (frame == string.Empty)
                        continue;
                    // Ex: E40353736770010301E40469771061347820E201E203,V26_2_1_R0 (Created on July 29th 2014 - 10:16:58)
                    // Ex: E00353736470010101E00467000403220623E20212,V26_2_1_R0 (Created on July 29th 2014 - 10:16:57)
                    // Ex: A02353736475010101A02430000643370623
                    string[] cAr = frame.Split(new char[] { 'E' }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string str in cAr)
                    {
                        /*
                         *  C0353736470010101
                            C0467000403220623 (SN = 04670004)
                            C2020000000010001 
                            C2030000000000000

                            Sub step
                            E40353736770010301E40469771061347820E201E203 
                            E00353736470010101XEX00467000403220623YEY20212Z => (pass)
                            A02353736475010101A02430000643370623Z => (pass)
                                E14 (only used if more than the 16 bytes)
                         
                            3.3.2.11 Factory Tests Frame (TAFPP) ; End of TAFPP frame = Z
                       
                         */
                        string token = str;
                        string stepDigits = "";
                        if (str.StartsWith("A"))
                        {
                            stepDigits = str.Substring(1, 3);
                            token = token.Substring(4);
                        }
                        else
                        {
                            stepDigits = str.Substring(0, 2);
                            token = token.Substring(2);
                        }

                        int step = int.Parse(stepDigits);

                        String[] cAr1 = token.Split(new Char[] { 'C' }, StringSplitOptions.RemoveEmptyEntries);
                        // substep ar defined only when step in A byte
                        Int32 subStep = 0;

                        foreach (string value in cAr1)
                        {
                            //  create a StepSubStepPair from step and substep
                            StepSubStepPair key = new StepSubStepPair(step, subStep);

                            Int32 type = (int)eParseType.PT_TEXT;
                            if (!m_forceTypeAsItIs)
                            {
                                // Throws for an undefined type, which ends processing of the
                                // current line.
                                type = this.m_Types[key];
                            }

                            AddValue(step, subStep, type, value);

                            subStep++;
                        }
                    }
                }
                catch (System.Exception)
                {
                }
            }
        }
        #endregion
    }
}
