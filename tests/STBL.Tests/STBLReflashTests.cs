/*
 * Runs STBLReflash against COM91.flash, a file that holds the chip's flash. Each test opens port
 * 91, sends a Motorola S-record image, then checks the flash bytes, the stages reported through
 * the status callback and the progress values. The constructor removes any old flash file and
 * writes the image to a temporary file. Dispose closes the port, clears the read-protection
 * variable and deletes both files. OpenCOMPort must come before SendFile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// Runs against the bootloader stand-in: the chip's flash is COM91.flash in the working folder,
// 256 KB by default (map STM32F10xxCxx: 2 KB pages, user settings page 126 at 0x0803F000).
public class STBLReflashTests : IDisposable
{
    const string Flash = "COM91.flash";
    // Four bytes at the start of the flash, two in the user settings page, and the end record.
    static readonly string[] Image = { "S3090800000001020304E4", "S3070803F0001122CA", "S70508000000F2" };
    readonly string m_image = Path.GetTempFileName();
    readonly List<STBL_STATUS> m_stages = new List<STBL_STATUS>();
    readonly List<int> m_progress = new List<int>();
    readonly STBLReflash m_reflash;
    readonly STBLChipInfo m_info = new STBLChipInfo();

    public STBLReflashTests()
    {
        // Deleting the flash file makes each test start from an unwritten chip unless it writes
        // the file itself.
        File.Delete(Flash);
        File.WriteAllLines(m_image, Image);
        // Progress values and stages are collected by passing the two lists' Add methods as the
        // callbacks, progress first.
        m_reflash = new STBLReflash(m_progress.Add, m_stages.Add);
    }

    public void Dispose()
    {
        m_reflash.CloseCOMPort();
        // The variable is cleared so read protection set by one test does not carry into the next.
        Environment.SetEnvironmentVariable("STBL_READ_PROTECTED", null);
        File.Delete(Flash);
        File.Delete(m_image);
    }

    [Fact]
    public void SendFileWritesTheImageThroughTheStages()
    {
        Assert.Equal(STBL_RETURN.SUCCESS, m_reflash.OpenCOMPort(91, 38400, 1000, m_info));
        Assert.Equal(STBL_RETURN.SUCCESS, m_reflash.SendFile(m_image, false, false));

        byte[] flash = File.ReadAllBytes(Flash);
        // The fifth byte reads 0xFF: it lies past the image data in an erased page.
        Assert.Equal(new byte[] { 1, 2, 3, 4, 0xFF }, flash.Take(5));
        // Offset 0x3F000 is address 0x0803F000 minus the flash base 0x08000000, the start of the
        // user settings page.
        Assert.Equal(new byte[] { 0x11, 0x22 }, flash.Skip(0x3F000).Take(2));
        Assert.Equal(new[] { STBL_STATUS.INITIALIZING, STBL_STATUS.LOADING_MAP_FILE, STBL_STATUS.LOAD_IMAGE_FILE,
            STBL_STATUS.ERASING, STBL_STATUS.DOWNLOADING, STBL_STATUS.VERIFYING, STBL_STATUS.DONE_STATUS }, m_stages.ToArray());
        Assert.Equal(100, m_progress.Last());
    }

    [Fact]
    public void KeepUserSettingsLeavesTheUserSettingsPage()
    {
        // The whole 256 KB is filled with 0xAA so any page left unerased is easy to spot.
        File.WriteAllBytes(Flash, Enumerable.Repeat((byte)0xAA, 256 * 1024).ToArray());
        m_reflash.OpenCOMPort(91, 38400, 1000, m_info);

        Assert.Equal(STBL_RETURN.SUCCESS, m_reflash.SendFile(m_image, true, false));

        byte[] flash = File.ReadAllBytes(Flash);
        Assert.Equal(new byte[] { 1, 2, 3, 4, 0xFF }, flash.Take(5));
        // With keepUserSettings set, the settings page keeps its 0xAA bytes while the first page
        // is still erased and written.
        Assert.Equal(new byte[] { 0xAA, 0xAA }, flash.Skip(0x3F000).Take(2));
    }

    [Fact]
    public void BadChecksumIsBadFormat()
    {
        // Changing the checksum from E4 to E5 makes the only record invalid.
        File.WriteAllLines(m_image, new[] { "S3090800000001020304E5" });
        m_reflash.OpenCOMPort(91, 38400, 1000, m_info);

        Assert.Equal(STBL_RETURN.FILES_BADFORMAT, m_reflash.SendFile(m_image, false, false));
        // A failed send ends with the error stage as its final reported status.
        Assert.Equal(STBL_STATUS.ERROR_STATUS, m_stages.Last());
    }

    [Fact]
    public void MissingMapFileIsReported()
    {
        string map = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "maps", "STM32F10xxCxx.STmap");
        // The map is moved away and always restored in finally, so later tests still find it.
        File.Move(map, map + ".away");
        try
        {
            m_reflash.OpenCOMPort(91, 38400, 1000, m_info);
            Assert.Equal(STBL_RETURN.CUST_MAP_FILE_NOT_FOUND, m_reflash.SendFile(m_image, false, false));
        }
        finally
        {
            File.Move(map + ".away", map);
        }
    }

    [Fact]
    public void ReadProtectedChipIsReportedAndStillFlashed()
    {
        // Setting this variable before opening makes the chip report itself as read-protected.
        Environment.SetEnvironmentVariable("STBL_READ_PROTECTED", "1");

        Assert.Equal(STBL_RETURN.SUCCESS, m_reflash.OpenCOMPort(91, 38400, 1000, m_info));
        Assert.True(m_info.isReadProtected);
        Assert.Equal(STBL_RETURN.SUCCESS, m_reflash.SendFile(m_image, false, false));
        // The image is still written after read protection is detected.
        Assert.Equal(new byte[] { 1, 2, 3, 4 }, File.ReadAllBytes(Flash).Take(4));
    }
}
