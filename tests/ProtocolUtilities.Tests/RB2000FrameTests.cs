/*
 * Round-trips RB2000 programming settings through RB2000Formater and RB2000Parser in framed, XML
 * and TAFPP forms, and checks frame checksums, CMI compatibility, deletion rules and the PIN code
 * datagram. The shared Settings table is loaded by Define: types and values go into the formatter,
 * but only types go into the parser. AssertSameValues then compares what the parser decoded
 * against the table. A parser must receive the same DefineType calls as the formatter before Parse
 * or ParseTAFPP, or it has no type to read each step with.
 */
using System.Collections.Generic;
using System.Linq;
using ProtocolUtilities.common;
using ProtocolUtilities.RB2000;
using Xunit;

public class RB2000FrameTests
{
    // step, sub step, type, value (in the form the parser gives back)
    private static readonly object[][] Settings =
    {
        new object[] { 12, 0, eParseType.PT_RELAY, "515" },          // lines 1, 2 and 10
        new object[] { 12, 1, eParseType.PT_NUMERIC, "0612#34" },
        new object[] { 20, 0, eParseType.PT_FORMAT_02, "5" },
        new object[] { 21, 0, eParseType.PT_COUNTER, "000042" },
        new object[] { 30, 0, eParseType.PT_ANALOG, "" },
        new object[] { 81, 0, eParseType.PT_IP_ADDRESS, "7" },        // carries sub step 1
        new object[] { 81, 1, eParseType.PT_TEXT, "1921680001" },
        new object[] { 123, 0, eParseType.PT_ASC_ENCODED, new string('x', 60) },
        new object[] { 124, 0, eParseType.PT_ASC_ENCODED, "Hi there!" },
    };

    /// <summary>
    /// DefineType takes an int, so each table type is unboxed as eParseType and then cast. The
    /// parser side passes withValues false so that it starts with no values.
    /// </summary>
    private static void Define(ProtocolTool tool, bool withValues)
    {
        foreach (object[] s in Settings)
        {
            tool.DefineType((int)s[0], (int)s[1], (int)(eParseType)s[2]);
            if (withValues) tool.Add((int)s[0], (int)s[1], (string)s[3]);
        }
    }

    private static void AssertSameValues(RB2000Parser parser)
    {
        SortedList<StepSubStepPair, string> values = parser.GetValues();
        // Comparing the count catches extra or lost pairs, including step 30 whose value is empty.
        Assert.Equal(Settings.Length, values.Count);
        foreach (object[] s in Settings)
            Assert.Equal((string)s[3], values[new StepSubStepPair((int)s[0], (int)s[1])]);
    }

    [Fact]
    public void FramesFormattedWithCmiParseBackToTheSameValues()
    {
        // The CMI level 10 given here is written into the frames and read back by GetCMI.
        RB2000Formater formater = new RB2000Formater((byte)10, true);
        Define(formater, true);
        string[] frames = formater.ToRB2000();

        Assert.True(frames.Length >= 3);  // CMI record, then the steps split over packets
        // Every frame, including the CMI record, must pass the same frame check the parser
        // applies.
        Assert.All(frames, f => Assert.True(RB2000Parser.IsValidRB2000Frame(f)));
        // Frames are space-separated hex text, and the 81/1 text setting ends up in the final
        // packet.
        Assert.Contains(" 81 01 ", frames.Last());
        byte cmi = RB2000Parser.GetCMI(frames.ToList());
        Assert.Equal(10, cmi);

        RB2000Parser parser = new RB2000Parser(cmi);
        Define(parser, false);
        // The parser is built with the CMI found in the frames, so the level check passes.
        parser.Parse(frames, true, true);
        AssertSameValues(parser);
    }

    [Fact]
    public void XmlAndTafppFormsParseBackAndPinDatagramIsFramed()
    {
        // Without a CMI the formatter produces XML, and all settings fit in a single string.
        RB2000Formater formater = new RB2000Formater(true);
        Define(formater, true);
        string[] xml = formater.ToRB2000();
        Assert.Single(xml);
        // Text is written as three decimal digits per ASCII code, H i space t h e r e ! becoming
        // 072 105 032 116 104 101 114 101 033. The three-digit step 124 appears as A124 followed
        // by sub step 00, while two-digit steps appear as, for example, 0x1500.
        Assert.Contains("<value addr=\"0xA12400\">072105032116104101114101033</value>", xml[0]);

        RB2000Parser parser = new RB2000Parser(true);
        Define(parser, false);
        parser.Parse(xml, true, true);
        AssertSameValues(parser);

        formater.Add(12, 1, "0612");  // '#' is written as E, which ends a TAFPP step
        // Define runs again after Clear so the TAFPP parse starts with no values and the same
        // types.
        parser.Clear();
        Define(parser, false);
        parser.ParseTAFPP(formater.ToTAFPPRaw(40).ToList());
        Assert.Equal("0612", parser.GetValues()[new StepSubStepPair(12, 1)]);
        Assert.Equal("Hi there!", parser.GetValues()[new StepSubStepPair(124, 0)]);
        Assert.Equal("1921680001", parser.GetValues()[new StepSubStepPair(81, 1)]);
        parser.ParseTAFPP(new List<string> { "E207CE" });  // a factory line that starts with E
        Assert.Equal("7", parser.GetValues()[new StepSubStepPair(20, 0)]);

        // The digit pairs of 123456 are nibble-swapped into 21 43 65. Both 05s count the five
        // bytes 08 04 21 43 65, and D5 is their sum: 0x08+0x04+0x21+0x43+0x65 = 0xD5.
        Assert.Equal("68 05 05 68 08 04 21 43 65 D5 16", formater.CreatePinCodeDatagram("123456"));
    }

    [Fact]
    public void BadChecksumAndIncompatibleCmiAreRejected()
    {
        RB2000Formater formater = new RB2000Formater((byte)10);
        formater.DefineType(20, 0, (int)eParseType.PT_FORMAT_02);
        formater.Add(20, 0, "7");
        string[] frames = formater.ToRB2000();

        // The frames are cloned so the intact array stays available for the CMI checks below.
        string[] bad = (string[])frames.Clone();
        string[] bytes = bad[1].Split(' ');
        // Flipping the low bit of the byte before the last is enough for the frame check to fail.
        bytes[bytes.Length - 2] = (System.Convert.ToByte(bytes[bytes.Length - 2], 16) ^ 1).ToString("X2");
        bad[1] = string.Join(" ", bytes);
        Assert.False(RB2000Parser.IsValidRB2000Frame(bad[1]));
        // Parse reports the corrupted frame with IncorrectRB2000FormatException instead of
        // skipping it.
        Assert.Throws<IncorrectRB2000FormatException>(() => new RB2000Parser((byte)10).Parse(bad, true, true));

        // a newer CMI than the parser's level, the CMIs level 11 refuses, and ACK records below 10
        Assert.Throws<IncorrectRB2000FormatException>(() => new RB2000Parser((byte)9).Parse(frames, true, true));
        Assert.Throws<IncorrectRB2000FormatException>(() => new RB2000Parser((byte)11).Parse(frames, true, true));
        // Only the second frame is passed, without the CMI record that precedes it.
        string[] ackOnly = { frames[1] };
        Assert.Throws<IncorrectRB2000FormatException>(() => new RB2000Parser((byte)9).Parse(ackOnly, true, true));

        // A parser at level 12 accepts the level-10 frames and decodes step 20 normally.
        RB2000Parser parser = new RB2000Parser((byte)12);
        parser.DefineType(20, 0, (int)eParseType.PT_FORMAT_02);
        parser.Parse(frames, true, true);
        Assert.Equal("7", parser.GetValues()[new StepSubStepPair(20, 0)]);
    }

    [Fact]
    public void FormaterDropsEmptiedStepsAndPendantKeysUnlessDeletionIsAllowed()
    {
        RB2000Formater keep = new RB2000Formater(true);
        // The second flag allows deletions, which is the only difference between the two
        // formatters.
        RB2000Formater delete = new RB2000Formater(true, true);
        foreach (RB2000Formater f in new[] { keep, delete })
        {
            f.DefineType(15, 0, 3); f.Add(15, 0, "");   // emptied step 15 ...
            f.DefineType(15, 1, 3); f.Add(15, 1, "9");  // ... loses its sub steps
            f.DefineType(91, 0, 6); f.Add(91, 0, "");
            f.DefineType(30, 0, 5); f.Add(30, 0, "");   // alarm lines reset
        }
        // For step 15, the emptied step is still written as an empty value but its sub step 15/1
        // is dropped. The emptied step 30 is written as A. The emptied step 91 is left out unless
        // deletion is allowed, as the next assertion shows.
        Assert.Equal("<value addr=\"0x1500\"></value><value addr=\"0x3000\">A</value>", keep.ToRB2000()[0]);
        Assert.Equal("<value addr=\"0x1500\"></value><value addr=\"0x3000\">A</value><value addr=\"0x9100\">A</value>", delete.ToRB2000()[0]);
        Assert.Equal("1234567890", RB2000Data.Format("9999999999", 5));

        keep.DefineType(60, 0, 6); keep.Add(60, 0, "12x");  // a value that doesn't fit its type
        // The FormatException message names the step, so a bad value can be traced back to its
        // setting.
        Assert.Contains("Step 60", Assert.Throws<System.FormatException>(() => keep.ToRB2000()).Message);
    }
}
