/*
 * Turns a raw parameter string into the text sent to the RB2000 and checks raw values, with an
 * integer type code choosing the rule both ways. An instance holds one value and its type, and
 * Format and IsValid each switch on that type. The static overloads build a one-off instance for a
 * single call. Format first strips angle brackets, then filters, pads, re-encodes or swaps empty
 * input for placeholders such as "A" or "0". IsValid works on the unstripped string, and Format
 * never calls it, so a caller that wants checking must call IsValid itself.
 */
using System;
using ProtocolUtilities.common;
using LMSCore;

namespace ProtocolUtilities.RB2000
{
    /// <summary>
    /// Class used to format message to be sent to the RB2000
    /// </summary>
    public class RB2000Data
    {

        /// <summary>
        /// Raw value exactly as given, set only in the constructor. Format strips '&lt;' and '&gt;'
        /// from a copy, but IsValid checks this string as is, so for digit-only types a bracketed
        /// value fails IsValid yet still formats.
        /// </summary>
        private string m_value;
        public string Value
        {
            get { return m_value; }
        }

        /// <summary>
        /// Type code that picks the rule in both Format and IsValid. Codes with no case, such as 9
        /// and 10, fall to the default branch: Format passes the value through and IsValid accepts
        /// it.
        /// </summary>
        private int m_type;
        public int Type
        {
            get { return m_type; }
        }

        /// <summary>
        /// Stores both arguments without checks; a null value makes Format throw on its first
        /// Replace call.
        /// </summary>
        public RB2000Data(string value, int type)
        {
            m_value = value;
            m_type = type;
        }

        /// <summary>
        /// Formats data to send it to the device
        /// </summary>
        public string Format()
        {
            string toSend = m_value;

            // don't support < and >
            toSend = toSend.Replace("<", "");
            toSend = toSend.Replace(">", "");

            // Each branch below either sets or appends to this, starting from empty.
            string localAllow = "";
            int tmpIntValue = 0;

            switch (Type)
            {
                case 1: // This is for ALLOW 
                    // Empty becomes "0"; anything else is sent unchanged.
                    localAllow = (toSend == "") ? "0" : toSend;
                    break;

                case 2: // Authorised SMS number
                    // use only digits, 'b', 'd' and character '#'
                    {
                        // Keeps digits and b/B/d/D, turns each '#' into 'E' and drops every other
                        // character, so "#12x3" gives "E123".
                        int length = toSend.Length;
                        for (int loop = 0; loop < length; loop++)
                        {
                            switch (toSend[loop])
                            {
                                case '0':
                                case '1':
                                case '2':
                                case '3':
                                case '4':
                                case '5':
                                case '6':
                                case '7':
                                case '8':
                                case '9':
                                case 'B':
                                case 'D':
                                case 'b':
                                case 'd':
                                    localAllow += toSend[loop];
                                    break;
                                case '#':
                                    localAllow += "E";
                                    break;
                                default:
                                    break;
                            }
                        }
                        localAllow = Tools.StringMaxSize(localAllow, 22);
                        // Input with no kept characters, such as "x-", is sent as "A" rather than
                        // as an empty string.
                        localAllow = ((localAllow == "") ? "A" : localAllow);
                    }
                    break;

                case 3: // Authorised voice number
                    localAllow = toSend;
                    break;

                case 4: // Automatic message reception delay
                    {
                        Int16 tmpDelay = 0;
                        // A failed parse, including any value above 32767, leaves tmpDelay at 0.
                        Int16.TryParse(toSend, out tmpDelay);
                        // Gives a two-digit form and keeps only the first two characters: "7"
                        // gives "07", but "123" gives "12".
                        localAllow = tmpDelay.ToString("00").Substring(0,2);
                    }
                    break;

                case 5: // Alarms to use
                    {
                        // Empty (a reset) gives 0, and a 10-digit value fits a long.
                        long tmpAlarm = 0;
                        long.TryParse(toSend, out tmpAlarm);
                        // yes 0
                        if (tmpAlarm == 0)
                        {
                            localAllow = "A";
                        }
                        else
                        {
                            // define active line's numbers
                            for (int loop = 0; loop <= 9; loop++)
                            {
                                // Each set bit from 0 to 9 adds its line number, with bit 9
                                // written as '0'. So 5 (binary 101) gives "13" and 1023 gives
                                // "1234567890". Higher bits are ignored, so 1024 alone gives an
                                // empty string.
                                if ((tmpAlarm & (1 << loop)) != 0)
                                {
                                    if (10 == (loop + 1))
                                        localAllow += "0";
                                    else
                                        localAllow += (loop + 1).ToString();
                                }
                            }
                        }
                    }
                    break;

                case 6: // ALARM/RETURN triggers - 1&2
                    {
                        // These all-zero strings are sent as typed, which keeps their 5- or
                        // 8-digit width.
                        if (toSend == "00000" || toSend == "00000000")
                        {
                            localAllow = toSend;
                        }
                        else if (toSend == string.Empty)
                        {
                            localAllow = "A";
                        }
                        else
                        {
                            toSend = Tools.StringMaxSize(toSend, 8);
                            // Int32.Parse throws FormatException on non-numeric text, and that
                            // exception propagates out of Format.
                            Int32 triggers = Int32.Parse(toSend, System.Globalization.NumberStyles.AllowLeadingWhite);

                            localAllow = toSend;
                            // A non-zero value is zero-padded to 5 digits, or to 8 when it is
                            // longer than 5: "101" gives "00101" and "110000" gives "00110000". A
                            // zero such as "0" is kept as typed.
                            if (triggers != 0)
                            {
                                if (localAllow.Length > 5)
                                {
                                   localAllow = localAllow.PadLeft(8, '0');
                                }
                                else
                                {
                                   localAllow = localAllow.PadLeft(5, '0');
                                }
                            }
                            localAllow = Tools.StringMaxSize(localAllow, 8);
                        }
                    }
                    break;

                case 7: // Max cycles of 15 sec
                    toSend = Tools.StringMaxSize(toSend, 6);
                    int TestPeriod = 0;
                    int.TryParse(toSend, out TestPeriod);
                    // Gives six zero-padded digits, so "42" becomes "000042"; unparseable text
                    // gives "000000".
                    localAllow = TestPeriod.ToString("000000");
                    break;

                case 8: // Remaining balance
                    // max possible value of Int64 = 9223372036854775807
                    toSend = Tools.StringMaxSize(toSend, 12);
                    Int64 bal = 0;
                    Int64.TryParse(toSend, out bal);
                    // The number is not padded, so "007" gives "7" and unparseable text gives "0".
                    localAllow = bal.ToString();
                    break;

                case 11: // No. of ring after a 2 way call
                    if (int.TryParse(toSend, out tmpIntValue) == false)
                    {
                        tmpIntValue = 0;
                    }
                    // Same two-character rule as type 4 but parsed as int: "3" gives "03" and a
                    // failed parse gives "00".
                    localAllow = tmpIntValue.ToString("00").Substring(0,2);
                    break;

                case 12: // Relay operations
                    // xy
                    // x is ALL/ RL1 / RL2 / RL3 / RL4
                    // y is A / T / R / I / d / b / RL1 / RL2 / RL3 / RL4 / RL5
                    localAllow = (toSend == "") ? "0" : toSend;
                    break;

                case 13: // Prohibited Caller-ids
                    // use only digits, 'b', 'd' and character '#'
                    for (int loop = 0; loop < toSend.Length; loop++)
                    {
                        switch (toSend[loop])
                        {
                            case '0':
                            case '1':
                            case '2':
                            case '3':
                            case '4':
                            case '5':
                            case '6':
                            case '7':
                            case '8':
                            case '9':
                            case 'B':
                            case 'D':
                            case 'b':
                            case 'd':
                                localAllow += toSend[loop];
                                break;
                            case '#':
                                localAllow += "E";
                                break;
                            default:
                                break;
                        }
                    }
                    // Same filter as type 2, but an empty result is not replaced by "A" here.
                    localAllow = Tools.StringMaxSize(localAllow, 22);
                    break;
                case 14: // Speaker and Microphone Volume
                    // volume range 0-20
                    if (toSend == "00000")
                    {
                        localAllow = toSend;
                    }
                    else if (toSend == string.Empty)
                    {
                        localAllow = "A";
                    }
                    else
                    {
                        toSend = Tools.StringMaxSize(toSend, 5);
                        // Int16.Parse throws on non-numeric text or on values beyond the Int16
                        // range, ending Format with that exception.
                        Int16 volume = Int16.Parse(toSend, System.Globalization.NumberStyles.AllowLeadingWhite);

                        localAllow = toSend;
                        // Non-zero volumes are padded to five digits, so "12" gives "00012". Zero
                        // forms other than "00000", such as "0", stay as typed.
                        if (volume != 0)
                        {
                            localAllow = localAllow.PadLeft(5, '0');
                        }
                        localAllow = Tools.StringMaxSize(localAllow, 5);
                    }
                    break;
                case 15: // Monitoring and Voice audiozone, 8bits = 0xFF, 1=on, 0=off
                    toSend = Tools.StringMaxSize(toSend, 6);
                    Int32 audioZones = 0;
                    // Unlike most types, text that fails to parse gives an empty string rather
                    // than zeros. A parsed value gives six digits, so "255" becomes "000255".
                    if (int.TryParse(toSend, out audioZones))
                    {
                        localAllow = audioZones.ToString("000000");
                    }
                    else
                    {
                        localAllow = string.Empty;
                    }
                    break;
                case 16: // Activity House codes
                    toSend = Tools.StringMaxSize(toSend, 12);
                    Int64 houseCodes = 0;
                    Int64.TryParse(toSend, out houseCodes);
                    // Gives twelve zero-padded digits; unparseable text gives twelve zeros.
                    localAllow = houseCodes.ToString("000000000000");
                    break;
                case 17: // ILP 3.6.8.22, delay in second [0..599]
                    toSend = Tools.StringMaxSize(toSend, 3);
                    int tmpInt = 0;
                    int.TryParse(toSend, out tmpInt);
                    // Gives a three-digit form, so "45" becomes "045".
                    localAllow = tmpInt.ToString("000");

                    break;
                case 18: // HF1020 devices IMEI
                    localAllow = Tools.keepOnlyDigits(toSend);
                    localAllow = Tools.StringMaxSize(localAllow, 8);

                    // A non-empty result is zero-padded to at least four digits, so "12" gives
                    // "0012". An empty one is sent as "A".
                    if (localAllow != string.Empty)
                    {
                        localAllow = localAllow.PadLeft(4, '0');
                    }

                    localAllow = (localAllow == string.Empty) ? "A" : localAllow;
                    break;
                case 19: // HF1020 SMS number
                    // Same digit handling as type 18, with 22 in place of 8 and no padding.
                    localAllow = Tools.keepOnlyDigits(toSend);
                    localAllow = Tools.StringMaxSize(localAllow, 22);

                    localAllow = (localAllow == string.Empty) ? "A" : localAllow;
                    break;
                case 20: // CDSE Concentrator port
                    localAllow = Tools.keepOnlyDigits(toSend);
                    localAllow = Tools.StringMaxSize(localAllow, 2);

                    int tmpInt2 = 0;
                    int.TryParse(localAllow, out tmpInt2);

                    // Gives a two-digit port, so "5" becomes "05"; no digits or a failed parse
                    // gives "00".
                    localAllow = tmpInt2.ToString("00");

                    break;

                case 21:
                    // Jabra BT8040 LCD
                    // Maximun 70 char, ASCII 0x20 to 0x7E (space to ~)
                    if (toSend.Length > 70)
                        toSend = toSend.Substring(0, 70);

                    foreach (char currentChar in toSend)
                    {
                        if ((currentChar >= 0x20) && (currentChar <= 0x7E))   //limit to printable ASCII
                        {
                            int asciiVal = currentChar;
                            // Each kept character becomes its three-digit decimal code, so "Hi"
                            // gives "072105" and 70 characters yield up to 210 digits. Characters
                            // outside the range are dropped with no placeholder.
                            localAllow += asciiVal.ToString("000");
                        }
                    }
                    // If no printable character is left, "A" is sent.
                    localAllow = (localAllow == "") ? "A" : localAllow;

                    break;

                case 22:
                case 23:
                    // Empty maps to "0", and anything else passes as typed; the 0 to 255 range is
                    // checked only in IsValid.
                    localAllow = (toSend == "") ? "0" : toSend;
                    break;
                case 24:
                    // Out-of-range or unparseable values become "0", so 1441 is sent as "0". The
                    // accepted range of 0 to 1440 matches IsValid.
                    localAllow = int.TryParse(toSend, out tmpIntValue) == false || tmpIntValue > 1440 || tmpIntValue < 0 ? "0" : tmpIntValue.ToString();
                    break;
                case 25:
                    // Ports outside 1 to 65535, or text that fails to parse, give an empty string;
                    // for example "0" gives "".
                    localAllow = int.TryParse(toSend, out tmpIntValue) == false || tmpIntValue > 65535 || tmpIntValue < 1 ? "" : tmpIntValue.ToString();
                    break;
                case 26: //Minimum periodicity of reporting period
                    // Values outside 10 to 7200 give an empty string, so "5" is sent as "".
                    localAllow = int.TryParse(toSend, out tmpIntValue) == false || tmpIntValue > 7200 || tmpIntValue < 10 ? "" : tmpIntValue.ToString();
                    break;
                default:
                    // Types without a case, such as 9 and 10, are sent as the stripped input.
                    localAllow = toSend;
                    break;
            }

            return (localAllow);

        }

        /// <summary>
        /// Formats data to send it to the device
        /// </summary>
        public static string Format(string value, int type)
        {
            // Builds a one-off instance so callers can format without keeping one.
            RB2000Data dataToFormat = new RB2000Data(value, type);
            return dataToFormat.Format();
        }

        /// <summary>
        /// Validate if the data is correct
        /// </summary>
        public bool IsValid()
        {
            // Checks the raw value, before the bracket stripping Format applies. Most numeric
            // types accept an empty value through IsValueComposedOfDigits.
            switch (Type)
            {
                case 1: // use for ALLOW, ENABLE/DISABLE, YES/NO
                    return IsValueComposedOfDigits(1);
                case 2: // Authorised SMS number
                case 13: // Prohibited Caller-ids
                    {
                        // Allows up to 22 characters from digits, b, B, d, D and '#', and empty
                        // passes. Char.IsDigit also accepts non-ASCII decimal digits, which Format
                        // then drops.
                        if (m_value.Length > 22) return false;
                        foreach (char currentChar in m_value)
                        {
                            if (!Char.IsDigit(currentChar)
                                && (currentChar != 'b')
                                && (currentChar != 'B')
                                && (currentChar != 'd')
                                && (currentChar != 'D')
                                && (currentChar != '#')
                                ) return (false);
                        }
                        return true;
                    }
                case 3: // Authorised voice number
                    // Any voice number passes, including an empty one.
                    return true;
                case 4: // Automatic message reception delay
                    return IsValueComposedOfDigits(2);
                case 5: // Alarms to use
                    return IsValueComposedOfDigits(10);
                case 6: // ALARM/RETURN triggers - 1&2
                    return IsValueComposedOfDigits(8);
                case 7: // Max cycles of 15 sec
                    return IsValueComposedOfDigits(6);
                case 8: // Remaining balance
                    return IsValueComposedOfDigits(12);
                case 11: // No. of ring after a 2 way call
                    return IsValueComposedOfDigits(2);
                case 12: // Relay operations
                    // Accepts one digit, an empty value, or exactly one of d, D, b or B.
                    return IsValueComposedOfDigits(1)
                        || (m_value == "d")
                        || (m_value == "D")
                        || (m_value == "b")
                        || (m_value == "B");
                case 14: //Speaker and Microphone Volume
                    return IsValueComposedOfDigits(5);
                case 15: //Monitoring and Voice AudioZone control
                    return IsValueComposedOfDigits(6);
                case 16: //Activity House codes
                    return IsValueComposedOfDigits(12);
                case 17: //ILP 3.6.8.22
                    return IsValueComposedOfDigits(3);
                case 18: // HF1020 devices IMEI
                    return IsValueComposedOfDigits(8);
                case 19: // HF1020 SMS number
                    {
                        if (m_value.Length > 22) return false;
                        foreach (char currentChar in m_value)
                        {
                            // Digits only, up to 22; '#' and letters fail here, though types 2 and
                            // 13 accept them.
                            if (!Char.IsDigit(currentChar)) return (false);
                        }
                        return true;
                    }
                case 20: //CDSE Concentrator port
                    return IsValueComposedOfDigits(2);
                case 21:
                    // Jabra BT8040 LCD
                    // ASCII 0x20 to 0x7E (space to ~)
                    bool retVal;
                    retVal = true;

                    // Every character must be printable ASCII. Length is not limited here, while
                    // Format cuts the value to 70.
                    foreach (char currentChar in m_value)
                    {
                        // is the char printable?
                        retVal = (retVal && (currentChar >= 0x20) && (currentChar <= 0x7E));
                    }

                    return retVal;
                case 22:
                    int localAudioZone = -1;

                    try
                    {
                        // A parse failure, including empty input, leaves -1 and so fails the 0 to
                        // 255 check. Unlike the digit types, empty is rejected.
                        localAudioZone = int.Parse(m_value);
                    }
                    catch
                    {
                    }

                    return ((localAudioZone >= 0) && (localAudioZone <= 255));

                case 23:
                    int localVoiceZone = -1;

                    try
                    {
                        // Same 0 to 255 rule as type 22.
                        localVoiceZone = int.Parse(m_value);
                    }
                    catch
                    {
                    }

                    return ((localVoiceZone >= 0) && (localVoiceZone <= 255));

                case 24:
                     int lNbrOfInfoInMemory = -1;

                    try
                    {
                        // Accepts 0 to 1440; unparseable or empty input keeps -1 and fails.
                        lNbrOfInfoInMemory= int.Parse(m_value);
                    }
                    catch
                    {
                    }

                    return ((lNbrOfInfoInMemory <= 1440) && (lNbrOfInfoInMemory >= 0));

                case 25:
                    int scaipPort = -1;

                    try
                    {
                        // The -1 left by a failed parse also fails, since the range starts at 1.
                        scaipPort = int.Parse(m_value);
                    }
                    catch
                    {
                    }

                    return ((scaipPort <= 65535) && (scaipPort >=1));
                    
                case 26:
                    int tmpValue = -1;

                    try
                    {
                        // Accepts 10 to 7200, the same range Format keeps for type 26.
                        tmpValue = int.Parse(m_value);
                    }
                    catch
                    {
                    }

                    return ((tmpValue <= 7200) && (tmpValue >= 10));

                default:
                    // Types without a case are always valid.
                    return (true);
            }
        }

        /// <summary>
        /// Validate if the data is correct
        /// </summary>
        public static bool IsValid(string value, int type)
        {
            // Builds a one-off instance so callers can validate without keeping one.
            RB2000Data dataToValidate = new RB2000Data(value, type);
            return dataToValidate.IsValid();
        }

        /// <summary>
        /// Accepts empty, or up to maxNumberOfDigits characters that are all digits with no sign or
        /// spaces: "042" passes for 3, but "+5" and " 5" fail. long.TryParse rejects non-ASCII
        /// digits that Char.IsDigit would let through. The IsDigit loop then rejects the sign and
        /// whitespace that TryParse allows.
        /// </summary>
        public bool IsValueComposedOfDigits(int maxNumberOfDigits)
        {
            // empty value is ok, for managing RAZ
            if (m_value == string.Empty) return true;
            if (m_value.Length > maxNumberOfDigits) return false;
            long val;
            if (long.TryParse(m_value, out val))
            {
                // don't accept negative values
                if (val < 0) return false;
            }
            else
            {
                return false;
            }
            foreach (char currentChar in m_value)
            {
                if (!Char.IsDigit(currentChar)) return (false);
            }
            return true;
        }
    }
}
