// Stand-in for the STM32 bootloader library (the USART system-memory bootloader calls) and its
// image-file companion, neither of which can be had here; it also stands in for the chip.
// The chip's flash is kept in a file per port (COM<n>.flash in the working folder). S19 images are
// parsed for real, erased pages read 0xFF, programming only clears bits, reads come from the file.
// Set for a run through environment variables, read when the port opens:
//   STBL_FLASH_SIZE      flash size in KB (default 256)
//   STBL_READ_PROTECTED  1 = the chip is read protected (reads, writes and erases are refused)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

/// <summary>
/// One contiguous block of an image, as the image-file calls hand it out.
/// </summary>
internal unsafe struct IMAGEELEMENT
{
    public uint dwAddress;
    public uint dwDataLength;
    public byte* Data;
}

internal static unsafe class Module1
{
    private const uint FLASH_BASE = 0x08000000;
    private const uint FLASH_SIZE_REGISTER = 0x1FFFF7E0;

    private static int s_port;
    private static FileStream s_flash;
    private static long s_flashSize;
    private static bool s_readProtected;
    private static bool s_bootloaderStarted;

    private class Element
    {
        public uint Address;
        public List<byte> Data = new List<byte>();
    }

    public static void* malloc(int size)
    {
        return (void*)Marshal.AllocHGlobal(size);
    }

    public static void free(void* p)
    {
        Marshal.FreeHGlobal((IntPtr)p);
    }

    public static byte SetCOMSettings(int numPort, int speedInBaud, int nbBit, int parity, float nbStopBit)
    {
        s_port = numPort;
        return (byte)STBL_RETURN.SUCCESS;
    }

    public static byte SetTimeOut(uint vms)
    {
        // The flash file answers at once, there is no line to wait on.
        return (byte)STBL_RETURN.SUCCESS;
    }

    public static byte COM_Open()
    {
        if (s_flash != null)
        {
            return (byte)STBL_RETURN.COM_ALREADY_OPENED;
        }
        string size = Environment.GetEnvironmentVariable("STBL_FLASH_SIZE");
        s_flashSize = (string.IsNullOrEmpty(size) ? 256 : int.Parse(size)) * 1024L;
        s_readProtected = Environment.GetEnvironmentVariable("STBL_READ_PROTECTED") == "1";
        s_bootloaderStarted = false;
        try
        {
            s_flash = new FileStream("COM" + s_port + ".flash", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
        }
        catch (Exception)
        {
            return (byte)STBL_RETURN.CANT_OPEN_COM;
        }
        // A new chip, or flash beyond what the file holds, reads erased.
        if (s_flash.Length < s_flashSize)
        {
            Fill(s_flash.Length, s_flashSize - s_flash.Length);
        }
        return (byte)STBL_RETURN.SUCCESS;
    }

    public static byte COM_Close()
    {
        if (s_flash == null)
        {
            return (byte)STBL_RETURN.NO_CON_AVAILABLE;
        }
        s_flash.Dispose();
        s_flash = null;
        return (byte)STBL_RETURN.SUCCESS;
    }

    public static int COM_is_Open()
    {
        return s_flash != null ? 1 : 0;
    }

    public static byte STBL_Init_BL()
    {
        if (s_flash == null)
        {
            return (byte)STBL_RETURN.NO_CON_AVAILABLE;
        }
        s_bootloaderStarted = true;
        return (byte)STBL_RETURN.SUCCESS;
    }

    public static byte STBL_GET_VER_ROPS(byte* version, byte* ropEnabled, byte* ropDisabled)
    {
        byte ret = Ready();
        if (ret == (byte)STBL_RETURN.SUCCESS)
        {
            // Bootloader 2.2; the two option bytes are always 0 on this family.
            *version = 0x22;
            *ropEnabled = 0;
            *ropDisabled = 0;
        }
        return ret;
    }

    public static byte STBL_GET_ID(byte* size, byte* pID)
    {
        byte ret = Ready();
        if (ret == (byte)STBL_RETURN.SUCCESS)
        {
            // Product ID by density: low (up to 32 KB), medium (up to 128 KB), high.
            *size = 2;
            pID[0] = 0x04;
            pID[1] = (byte)(s_flashSize <= 32 * 1024 ? 0x12 : s_flashSize <= 128 * 1024 ? 0x10 : 0x14);
        }
        return ret;
    }

    public static byte STBL_UPLOAD(uint address, byte* pData, uint length)
    {
        byte ret = Ready();
        if (ret != (byte)STBL_RETURN.SUCCESS)
        {
            return ret;
        }
        if (s_readProtected)
        {
            return (byte)STBL_RETURN.CMD_NOT_ALLOWED;
        }
        if (address == FLASH_SIZE_REGISTER && length == 2)
        {
            long kb = s_flashSize / 1024;
            pData[0] = (byte)kb;
            pData[1] = (byte)(kb >> 8);
            return (byte)STBL_RETURN.SUCCESS;
        }
        if (!InFlash(address, length))
        {
            return (byte)STBL_RETURN.CMD_NOT_ALLOWED;
        }
        byte[] data = new byte[length];
        s_flash.Position = address - FLASH_BASE;
        s_flash.Read(data, 0, data.Length);
        Marshal.Copy(data, 0, (IntPtr)pData, data.Length);
        return (byte)STBL_RETURN.SUCCESS;
    }

    public static byte STBL_DNLOAD(uint address, byte* pData, uint length, bool bTruncateLeadFFForDnLoad)
    {
        byte ret = Ready();
        if (ret != (byte)STBL_RETURN.SUCCESS)
        {
            return ret;
        }
        if (s_readProtected || !InFlash(address, length))
        {
            return (byte)STBL_RETURN.CMD_NOT_ALLOWED;
        }
        byte[] data = new byte[length];
        s_flash.Position = address - FLASH_BASE;
        s_flash.Read(data, 0, data.Length);
        // Programming only clears bits, as on the chip; leading 0xFF bytes change nothing either way.
        for (int i = 0; i < data.Length; i++)
        {
            data[i] &= pData[i];
        }
        s_flash.Position = address - FLASH_BASE;
        s_flash.Write(data, 0, data.Length);
        s_flash.Flush();
        return (byte)STBL_RETURN.SUCCESS;
    }

    public static byte STBL_ERASE(ushort nbSectors, byte* pSectors)
    {
        byte ret = Ready();
        if (ret != (byte)STBL_RETURN.SUCCESS)
        {
            return ret;
        }
        if (s_readProtected)
        {
            return (byte)STBL_RETURN.CMD_NOT_ALLOWED;
        }
        // Pages are 1 KB up to 128 KB of flash, 2 KB above.
        long pageSize = s_flashSize <= 128 * 1024 ? 1024 : 2048;
        for (int i = 0; i < nbSectors; i++)
        {
            if ((pSectors[i] + 1) * pageSize > s_flashSize)
            {
                return (byte)STBL_RETURN.CMD_NOT_ALLOWED;
            }
            Fill(pSectors[i] * pageSize, pageSize);
        }
        return (byte)STBL_RETURN.SUCCESS;
    }

    public static byte STBL_READOUT_PERM_UNPROTECT()
    {
        byte ret = Ready();
        if (ret == (byte)STBL_RETURN.SUCCESS)
        {
            // Lifting the protection erases the whole flash and restarts the chip.
            Fill(0, s_flashSize);
            s_readProtected = false;
            s_bootloaderStarted = false;
        }
        return ret;
    }

    public static byte STBL_GO(uint address)
    {
        byte ret = Ready();
        if (ret == (byte)STBL_RETURN.SUCCESS)
        {
            // The chip leaves the bootloader and runs the code at address.
            s_bootloaderStarted = false;
        }
        return ret;
    }

    public static uint FILES_ImageFromFile(string pPathFile, ref IntPtr pImage, byte nAlternate)
    {
        string[] lines;
        try
        {
            lines = File.ReadAllLines(pPathFile);
        }
        catch (Exception)
        {
            return (uint)STBL_RETURN.FILES_UNABLETOOPENFILE;
        }
        List<Element> elements = new List<Element>();
        foreach (string text in lines)
        {
            string line = text.Trim();
            if (line.Length == 0)
            {
                continue;
            }
            // "S" and the type, then hex bytes: count, address, data, checksum.
            if (line.Length < 6 || line[0] != 'S' || line.Length % 2 != 0)
            {
                return (uint)STBL_RETURN.FILES_BADFORMAT;
            }
            byte[] record = new byte[line.Length / 2 - 1];
            int sum = 0;
            for (int i = 0; i < record.Length; i++)
            {
                if (!byte.TryParse(line.Substring(2 + 2 * i, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out record[i]))
                {
                    return (uint)STBL_RETURN.FILES_BADFORMAT;
                }
                sum += record[i];
            }
            // The count covers address, data and checksum; the checksum brings the sum's low byte to 0xFF.
            int type = line[1] - '0';
            if (record[0] != record.Length - 1 || (sum & 0xFF) != 0xFF || type < 0 || type > 9 || type == 4)
            {
                return (uint)STBL_RETURN.FILES_BADFORMAT;
            }
            // Only S1, S2 and S3 carry data, behind a 2, 3 or 4 byte address.
            if (type > 3 || type == 0)
            {
                continue;
            }
            int addressLength = type + 1;
            if (record.Length < addressLength + 2)
            {
                return (uint)STBL_RETURN.FILES_BADFORMAT;
            }
            uint address = 0;
            for (int i = 1; i <= addressLength; i++)
            {
                address = (address << 8) | record[i];
            }
            // A record that carries on where the last one ended extends its element.
            Element last = elements.Count > 0 ? elements[elements.Count - 1] : null;
            if (last == null || last.Address + last.Data.Count != address)
            {
                last = new Element { Address = address };
                elements.Add(last);
            }
            for (int i = addressLength + 1; i < record.Length - 1; i++)
            {
                last.Data.Add(record[i]);
            }
        }
        pImage = GCHandle.ToIntPtr(GCHandle.Alloc(elements));
        return (uint)STBL_RETURN.FILES_NOERROR;
    }

    public static uint FILES_GetImageNbElement(IntPtr handle, ref uint pNbElements)
    {
        pNbElements = (uint)Elements(handle).Count;
        return (uint)STBL_RETURN.FILES_NOERROR;
    }

    /// <summary>
    /// Fills the address and length; copies the data too when pElement.Data points at a buffer.
    /// </summary>
    public static uint FILES_GetImageElement(IntPtr handle, uint dwRank, ref IMAGEELEMENT pElement)
    {
        List<Element> elements = Elements(handle);
        if (dwRank >= elements.Count)
        {
            return (uint)STBL_RETURN.FILES_BADPARAMETER;
        }
        Element element = elements[(int)dwRank];
        pElement.dwAddress = element.Address;
        pElement.dwDataLength = (uint)element.Data.Count;
        if (pElement.Data != null)
        {
            Marshal.Copy(element.Data.ToArray(), 0, (IntPtr)pElement.Data, element.Data.Count);
        }
        return (uint)STBL_RETURN.FILES_NOERROR;
    }

    public static uint FILES_DestroyImage(ref IntPtr phImage)
    {
        GCHandle.FromIntPtr(phImage).Free();
        phImage = IntPtr.Zero;
        return (uint)STBL_RETURN.FILES_NOERROR;
    }

    private static List<Element> Elements(IntPtr handle)
    {
        return (List<Element>)GCHandle.FromIntPtr(handle).Target;
    }

    /// <summary>
    /// No answer comes from a closed port, nor from a chip that is not in its bootloader.
    /// </summary>
    private static byte Ready()
    {
        if (s_flash == null)
        {
            return (byte)STBL_RETURN.NO_CON_AVAILABLE;
        }
        return (byte)(s_bootloaderStarted ? STBL_RETURN.SUCCESS : STBL_RETURN.READ_FAIL);
    }

    private static bool InFlash(uint address, uint length)
    {
        return address >= FLASH_BASE && address - FLASH_BASE + (long)length <= s_flashSize;
    }

    private static void Fill(long offset, long length)
    {
        byte[] erased = new byte[length];
        for (int i = 0; i < erased.Length; i++)
        {
            erased[i] = 0xFF;
        }
        s_flash.Position = offset;
        s_flash.Write(erased, 0, erased.Length);
        s_flash.Flush();
    }
}
