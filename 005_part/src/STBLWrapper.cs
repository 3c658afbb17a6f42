using System;


public class STBLChipInfo
{
    public byte Version;
    public byte[] ID;
    public short FlashSize;
    public bool isReadProtected;
}

/// <summary>
/// Drives bootloader reflashing and reports through the two delegates given at construction.
/// </summary>
public class STBLReflash
{
    private ProgressDelegate m_progressDelegate;
    private StatusDelegate m_statusDelegate;
    private STBLChipInfo m_chipInfo;

    public STBLReflash(ProgressDelegate progressDelegate, StatusDelegate statusDelegate)
    {
        m_progressDelegate = progressDelegate;
        m_statusDelegate = statusDelegate;
        // Null until chip info is read; map selection falls back to a default meanwhile.
        m_chipInfo = null;
    }

    public void CloseCOMPort()
    {
        // COM_is_Open returns non-zero when open; closing is skipped otherwise, so repeated calls
        // are harmless.
        if (0 != Module1.COM_is_Open())
        {
            Module1.COM_Close();
        }
    }

    private String GetMapFilename()
    {
        if (m_chipInfo != null)
        {
            // FlashSize selects the map file; any unlisted size uses the default below.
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

        // Default matches the 256 case, used when chip info is absent or size unrecognized.
        return "STM32F10xxCxx.STmap";
    }


    private unsafe UInt32 ErasePage(int pageNumber)
    {
        UInt32 res;

        byte* pageList = (byte *)Module1.malloc(1);
        
        // Only the low byte is sent, so page 256 is erased as page 0.
        pageList[0] = (byte)(0xff & pageNumber);

        res = Module1.STBL_ERASE(1, pageList);

        // Freed before returning the result so the one-byte buffer never leaks.
        Module1.free(pageList);

        return res;
    }
}
