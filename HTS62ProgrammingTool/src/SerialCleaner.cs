namespace HTS62_Programming_Tool
{
    using System.IO.Ports;

    /// <summary>
    /// Opens the port with the same line settings as SerialShell and discards any pending input,
    /// ignoring all errors.
    /// </summary>
    public class SerialCleaner
    {
        public static void CleanPort(string COMPort, int baudRate)
        {
            SerialPort port = new SerialPort(COMPort, baudRate, Parity.None, 8, StopBits.One);
            try
            {
                port.DtrEnable = true;
                port.RtsEnable = false;
                // Mono's ReadExisting waits ReadTimeout for input even when none is pending (no
                // wait on Windows); with 0 it throws at once, and the catch below ignores that.
                port.ReadTimeout = 0;
                port.Open();
                port.ReadExisting();
            }
            catch
            {
                /* Avoid exception */
            }
            finally
            {
                try
                {
                    port.Close();
                }
                catch
                {
                    /* Avoid exception */
                }
            }
        }
    }
}
