/*
 * Identifies a chip through a serial bootloader using Module1's native calls, then reflashes it
 * from an image file. OpenCOMPort opens the port, starts the bootloader and stores the chip info.
 * Send later reads that info to pick a map file from the maps folder beside the program. SendFile
 * lifts read protection when it is set, then cuts the image at page bounds and drops the pages the
 * caller keeps. It erases, writes and reads back the rest, then starts the new firmware. Progress
 * and status go out through the two delegates given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;


/// <summary>
/// Filled by StartBootloader and kept by STBLReflash, which reads FlashSize to pick the map file.
/// </summary>
public class STBLChipInfo
{
    public byte Version;
    /// <summary>
    /// Sized to the ID length the bootloader reports.
    /// </summary>
    public byte[] ID;
    /// <summary>
    /// In KB, read little-endian from the flash size register; it is 0 on a read-protected chip.
    /// </summary>
    public short FlashSize;
    public bool isReadProtected;
}

public class STBLReflash
{
    // Holds the flash size in KB, as a 16-bit value.
    private const uint FLASH_SIZE_REGISTER = 0x1FFFF7E0;
    private ProgressDelegate m_progressDelegate;
    private StatusDelegate m_statusDelegate;
    /// <summary>
    /// Null until StartBootloader runs; Send reads it without a null check, so OpenCOMPort must
    /// have succeeded first.
    /// </summary>
    private STBLChipInfo m_chipInfo;

    public STBLReflash(ProgressDelegate progressDelegate, StatusDelegate statusDelegate)
    {
        m_progressDelegate = progressDelegate;
        m_statusDelegate = statusDelegate;
        m_chipInfo = null;
    }

    /// <summary>
    /// Opens "COM" + comPortNum, starts the bootloader and fills info, which is kept for the map
    /// choice. The port is let go again when a step fails.
    /// </summary>
    public STBL_RETURN OpenCOMPort(int comPortNum, int baudRate, int timeout, STBLChipInfo info)
    {
        // The system-memory bootloader talks 8 data bits, even parity, one stop bit.
        STBL_RETURN ret = (STBL_RETURN)Module1.SetCOMSettings(comPortNum, baudRate, 8, 2, 1);
        // Each step runs only if the ones before it succeeded, so the first failing code is the
        // one returned.
        if (ret == STBL_RETURN.SUCCESS)
        {
            ret = (STBL_RETURN)Module1.SetTimeOut((uint)timeout);
        }
        if (ret == STBL_RETURN.SUCCESS)
        {
            ret = (STBL_RETURN)Module1.COM_Open();
            // A failed open returns at once without COM_Close; a failure of any other step reaches
            // the close below.
            if (ret != STBL_RETURN.SUCCESS)
            {
                return ret;
            }
            ret = StartBootloader(info);
        }
        if (ret != STBL_RETURN.SUCCESS)
        {
            Module1.COM_Close();
        }
        return ret;
    }

    private unsafe STBL_RETURN StartBootloader(STBLChipInfo info)
    {
        byte version = 0, ropEnabled = 0, ropDisabled = 0, idSize = 0;
        // The ID goes into a 16-byte stack buffer and is copied out once its length is known.
        byte* id = stackalloc byte[16];
        byte* flashSize = stackalloc byte[2];
        STBL_RETURN ret = (STBL_RETURN)Module1.STBL_Init_BL();
        if (ret == STBL_RETURN.SUCCESS)
        {
            ret = (STBL_RETURN)Module1.STBL_GET_VER_ROPS(&version, &ropEnabled, &ropDisabled);
        }
        if (ret == STBL_RETURN.SUCCESS)
        {
            ret = (STBL_RETURN)Module1.STBL_GET_ID(&idSize, id);
        }
        if (ret != STBL_RETURN.SUCCESS)
        {
            return ret;
        }
        info.Version = version;
        info.ID = new byte[idSize];
        Marshal.Copy((IntPtr)id, info.ID, 0, idSize);
        // A read-protected chip refuses every read, the flash size register's among them.
        ret = (STBL_RETURN)Module1.STBL_UPLOAD(FLASH_SIZE_REGISTER, flashSize, 2);
        // CMD_NOT_ALLOWED marks the chip read-protected; any other failure leaves it counted as
        // unprotected and is returned below.
        info.isReadProtected = ret == STBL_RETURN.CMD_NOT_ALLOWED;
        // Little-endian: bytes 0x80, 0x00 give 128, which matches case 128 in GetMapFilename.
        info.FlashSize = info.isReadProtected ? (short)0 : (short)(flashSize[0] | flashSize[1] << 8);
        m_chipInfo = info;
        // A refused read still counts as success, so OpenCOMPort keeps the port open and Send
        // lifts the protection.
        return info.isReadProtected ? STBL_RETURN.SUCCESS : ret;
    }

    /// <summary>
    /// Erases the pages the image covers, writes the image and reads it back; the pages of the
    /// settings that are kept are neither erased nor written. On success the new firmware is
    /// started and the port let go.
    /// </summary>
    public STBL_RETURN SendFile(string file, bool keepUserSettings, bool keepFactorySettings)
    {
        // The final status is sent here, so every return path of Send ends with DONE_STATUS or
        // ERROR_STATUS.
        STBL_RETURN ret = Send(file, keepUserSettings, keepFactorySettings);
        m_statusDelegate(ret == STBL_RETURN.SUCCESS ? STBL_STATUS.DONE_STATUS : STBL_STATUS.ERROR_STATUS);
        return ret;
    }

    private unsafe STBL_RETURN Send(string file, bool keepUserSettings, bool keepFactorySettings)
    {
        // Status and progress are reset before any check, so even an early failure starts from 0.
        m_statusDelegate(STBL_STATUS.INITIALIZING);
        m_progressDelegate(0);
        if (0 == Module1.COM_is_Open())
        {
            return STBL_RETURN.NO_CON_AVAILABLE;
        }
        if (!File.Exists(file))
        {
            return STBL_RETURN.CUST_FILE_NOT_FOUND;
        }
        STBL_RETURN ret;
        // A read-protected chip takes no write: lifting the protection erases the whole flash and
        // restarts the chip, so the bootloader is started again.
        if (m_chipInfo.isReadProtected)
        {
            ret = (STBL_RETURN)Module1.STBL_READOUT_PERM_UNPROTECT();
            if (ret == STBL_RETURN.SUCCESS)
            {
                // Restarting the bootloader also reads the flash size of the now unprotected chip
                // into m_chipInfo, which the map choice below relies on.
                ret = StartBootloader(m_chipInfo);
            }
            if (ret != STBL_RETURN.SUCCESS)
            {
                return ret;
            }
        }

        m_statusDelegate(STBL_STATUS.LOADING_MAP_FILE);
        string mapFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "maps", GetMapFilename());
        if (!File.Exists(mapFile))
        {
            return STBL_RETURN.CUST_MAP_FILE_NOT_FOUND;
        }
        Dictionary<string, string> map = new Dictionary<string, string>();
        // Each line is split at '='; a line without exactly one '=' is skipped, and a repeated key
        // keeps its last value.
        foreach (string line in File.ReadAllLines(mapFile))
        {
            string[] pair = line.Split('=');
            if (pair.Length == 2)
            {
                map[pair[0].Trim()] = pair[1].Trim();
            }
        }
        // Address and PageSize are hex and Pages is decimal; a missing key throws from the
        // dictionary indexer instead of returning a code.
        uint flashAddress = Convert.ToUInt32(map["Address"], 16);
        uint pageSize = Convert.ToUInt32(map["PageSize"], 16);
        uint pageCount = uint.Parse(map["Pages"]);
        HashSet<uint> keptPages = new HashSet<uint>();
        // Only the lists the caller asked to keep are read; each holds comma-separated decimal
        // page numbers, and the set merges duplicates.
        foreach (string key in new[] { keepUserSettings ? "UserSettingsPages" : null, keepFactorySettings ? "FactorySettingsPages" : null })
        {
            if (key != null)
            {
                keptPages.UnionWith(map[key].Split(',').Select(page => uint.Parse(page.Trim())));
            }
        }

        m_statusDelegate(STBL_STATUS.LOAD_IMAGE_FILE);
        IntPtr image = IntPtr.Zero;
        // Image calls report FILES_NOERROR on success, not SUCCESS, so ret is compared with that
        // code until the image is destroyed.
        ret = (STBL_RETURN)Module1.FILES_ImageFromFile(file, ref image, 0);
        if (ret != STBL_RETURN.FILES_NOERROR)
        {
            return ret;
        }
        uint count = 0;
        Module1.FILES_GetImageNbElement(image, ref count);
        // The image cut at page bounds, leaving out the kept pages.
        List<(uint page, uint address, byte[] data)> pieces = new List<(uint page, uint address, byte[] data)>();
        // A failing element stops the loop, and its code is returned once the image is freed.
        for (uint rank = 0; rank < count && ret == STBL_RETURN.FILES_NOERROR; rank++)
        {
            IMAGEELEMENT element = new IMAGEELEMENT();
            // This first call only supplies dwDataLength; the second call, with Data pointing at
            // the pinned buffer, fills it.
            Module1.FILES_GetImageElement(image, rank, ref element);
            byte[] data = new byte[element.dwDataLength];
            fixed (byte* p = data)
            {
                element.Data = p;
                ret = (STBL_RETURN)Module1.FILES_GetImageElement(image, rank, ref element);
            }
            // Rejects an element that starts before flash or ends past pageCount pages; the long
            // arithmetic keeps the end from wrapping in uint.
            if (element.dwAddress < flashAddress || element.dwAddress - flashAddress + (long)data.Length > pageCount * (long)pageSize)
            {
                ret = STBL_RETURN.FILES_BADADDRESSRANGE;
            }
            for (uint offset = 0; offset < data.Length && ret == STBL_RETURN.FILES_NOERROR;)
            {
                uint address = element.dwAddress + offset;
                // Example: with pageSize 0x400, 32 bytes at flashAddress + 0x3F0 give 16 bytes in
                // page 0, up to 0x400, then the other 16 in page 1.
                uint page = (address - flashAddress) / pageSize;
                // Each piece stops at the end of the data or at the end of the current page,
                // whichever comes first.
                uint length = Math.Min((uint)data.Length - offset, flashAddress + (page + 1) * pageSize - address);
                // Bytes in kept pages are dropped here, so those pages are never erased, written
                // or verified.
                if (!keptPages.Contains(page))
                {
                    pieces.Add((page, address, data.Skip((int)offset).Take((int)length).ToArray()));
                }
                offset += length;
            }
        }
        // The image is destroyed on both the success and the failure path before ret is checked.
        Module1.FILES_DestroyImage(ref image);
        if (ret != STBL_RETURN.FILES_NOERROR)
        {
            return ret;
        }

        // One step a page erased, a piece written, a piece read back, and the start at the end.
        List<uint> pages = pieces.Select(piece => piece.page).Distinct().ToList();
        // With 2 pages and 3 pieces, steps is 2 + 6 + 1 = 9; only the final report of 100 reaches
        // the last step.
        int steps = pages.Count + 2 * pieces.Count + 1;
        int done = 0;
        m_statusDelegate(STBL_STATUS.ERASING);
        // Each distinct page is erased once, before any write, even when several pieces share it.
        foreach (uint page in pages)
        {
            ret = (STBL_RETURN)ErasePage((int)page);
            if (ret != STBL_RETURN.SUCCESS)
            {
                return ret;
            }
            m_progressDelegate(++done * 100 / steps);
        }
        m_statusDelegate(STBL_STATUS.DOWNLOADING);
        foreach (var piece in pieces)
        {
            fixed (byte* p = piece.data)
            {
                ret = (STBL_RETURN)Module1.STBL_DNLOAD(piece.address, p, (uint)piece.data.Length, false);
            }
            if (ret != STBL_RETURN.SUCCESS)
            {
                return ret;
            }
            m_progressDelegate(++done * 100 / steps);
        }
        m_statusDelegate(STBL_STATUS.VERIFYING);
        // Each piece is read back from flash and compared byte for byte, and the first mismatch
        // ends the run.
        foreach (var piece in pieces)
        {
            byte[] flash = new byte[piece.data.Length];
            fixed (byte* p = flash)
            {
                ret = (STBL_RETURN)Module1.STBL_UPLOAD(piece.address, p, (uint)flash.Length);
            }
            if (ret != STBL_RETURN.SUCCESS)
            {
                return ret;
            }
            if (!flash.SequenceEqual(piece.data))
            {
                return STBL_RETURN.CUST_VERIFICATION_FAILED;
            }
            m_progressDelegate(++done * 100 / steps);
        }

        // The new firmware is started and the port let go, so the unit's shell can use it.
        ret = (STBL_RETURN)Module1.STBL_GO(flashAddress);
        // The port is closed whatever STBL_GO returns, and that code becomes the result of the
        // run.
        Module1.COM_Close();
        m_progressDelegate(100);
        return ret;
    }

    /// <summary>
    /// Closes the port only if it is open, so it can be called after SendFile has already released
    /// it.
    /// </summary>
    public void CloseCOMPort()
    {
        if (0 != Module1.COM_is_Open())
        {
            Module1.COM_Close();
        }
    }

    /// <summary>
    /// Picks the map by flash size in KB; a null m_chipInfo or an unlisted size, 0 included, falls
    /// back to the same name as case 256.
    /// </summary>
    private String GetMapFilename()
    {
        if (m_chipInfo != null)
        {
            switch (m_chipInfo.FlashSize)
            {
                case 16: return "STM32F10xx4xx.STmap";
                case 32: return "STM32F10xx6xx.STmap";
                case 64: return "STM32F10xx8xx.STmap";
                case 128: return "STM32F10xxBxx.STmap";
                case 256: return "STM32F10xxCxx.STmap";
                case 384: return "STM32F10xxDxx.STmap";
                case 512: return "STM32F10xxExx.STmap";
            }
        }

        return "STM32F10xxCxx.STmap";
    }


    private unsafe UInt32 ErasePage(int pageNumber)
    {
        UInt32 res;

        // The page list is a one-byte native buffer, freed right after the erase call.
        byte* pageList = (byte *)Module1.malloc(1);
        
        // Only the low 8 bits of the page number are stored.
        pageList[0] = (byte)(0xff & pageNumber);

        res = Module1.STBL_ERASE(1, pageList);

        Module1.free(pageList);

        return res;
    }
}
