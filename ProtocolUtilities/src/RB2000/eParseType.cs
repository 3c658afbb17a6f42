namespace ProtocolUtilities.RB2000
{
    /// <summary>
    /// Step value types. Each value is the type number that RB2000Data.Format writes, paired with
    /// the RB2000Parser case that reads that text back, so a value parsed and formatted again is
    /// unchanged, except type 13: RB2000Data writes it as prohibited caller IDs, with '#' as 'E',
    /// and its parser case keeps the 'E'. Types with no member here are read as they are.
    /// </summary>
    public enum eParseType
    {
        PT_XYZ = 1,                 // allow: empty written as "0", read as it is
        PT_NUMERIC = 2,             // number: '#' written as 'E', empty as "A"; read back to '#' and empty
        PT_TEXT = 3,                // written and read as it is (both sides' "as it is" type)
        PT_FORMAT_02 = 4,           // two digits "05", read as 5
        PT_RELAY = 5,               // bit mask written as line digits, read back to the mask
        PT_ANALOG = 6,              // 5 or 8 digits, empty written as "A" and read as empty
        PT_COUNTER = 7,             // 6 digits, read cut to 6
        PT_SERIE_NUMBER = 8,        // up to 12 digits, read cut to 12
        PT_FORMAT_08 = 11,          // two digits, read as a number
        PT_IP_ADDRESS = 12,         // value 7 written as "7A" + sub step 1, read back into both
        PT_GPS_COORDINATES = 13,    // read as it is, so a written 'E' stays 'E'
        PT_ANALOG_EX = 14,          // 5 digits, empty written as "A" and read as empty
        PT_DATE_TIME = 15,          // 6 digits, read as it is
        PT_DIFF_ENCODED = 16,       // 12 digits, read as it is
        PT_ANALOG_EX2 = 18,         // 4 to 8 digits, empty written as "A" and read as empty
        PT_FORMATED_ID_LIST = 20,   // two digits, read as a number (0 when not one)
        PT_ASC_ENCODED = 21,        // each character written as 3 decimal digits, read back
        PT_FREQUENCY_DIVISOR = 22,  // 0..255, read as it is
        PT_MODULE_CONFIGURATION = 23 // 0..255, read as it is
    }
}
