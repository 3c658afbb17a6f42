namespace HTS62_Programming_Tool
{
    using System;
    using System.IO.Ports;
    using System.Text;
    using System.Timers;
    using System.Threading;

    using ProtocolUtilities;

    /// <summary>
    /// Line-based shell over a serial port. Each command's reply is complete when the "NCP&gt;"
    /// prompt arrives.
    /// </summary>
    internal class SerialShell : IDisposable
    {
        #region SystemStatus enum
        /// <summary>
        /// Bit flags returned by "sysstat".
        /// </summary>
        public enum SystemStatus : int
        {
            STAT_INITIALIZED = 0x01,
            STAT_STANDBY = 0x02,
            STAT_DOINGEVENT = 0x04,
            STAT_PREALARM = 0x08,
            STAT_TESTPROD = 0x10,
            STAT_TESTBYKBD = 0x20,
            STAT_PROGKBD = 0x40,
            STAT_TESTRF = 0x80,
            STAT_POWERFAIL = 0x100,
            STAT_BATLOW = 0x200,
            STAT_BATEMPTY = 0x400,
            STAT_TTLINEFAIL = 0x800,
            STAT_SLEEPMODELOOP = 0x1000,
            STAT_RF_LEARNING = 0x2000,
            STAT_RADIO_JAM = 0x4000,
            STAT_BOOTING = 0x80000
        }
        #endregion

        #region Constructor

        public SerialShell()
        {
            this.m_ReadBuffer = new StringBuilder();
            this.m_event = new ManualResetEvent(false);
        }
        #endregion

        #region Private members methods
        /// <summary>
        /// Runs on the serial port's event thread. The prompt and anything after it are removed
        /// from the buffer before SendCommand is released.
        /// </summary>
        private void m_serial_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                string data = this.m_serial.ReadExisting();
                this.m_ReadBuffer.Append(data);

                string buffer = this.m_ReadBuffer.ToString();
                if (buffer.Contains(PROMPT))
                {
                    //Remove the prompt from the buffer
                    int promptIndex = buffer.IndexOf(PROMPT);
                    this.m_ReadBuffer.Remove(promptIndex, this.m_ReadBuffer.Length - promptIndex);
                    this.m_event.Set();
                }
            }
            catch (Exception ex)
            {
                Trace.Instance.Error(ex);
            }
        }
        #endregion

        #region IDisposable members methods
        /// <summary>
        /// Only the first call has any effect. Setting the event first releases a SendCommand that
        /// is still waiting.
        /// </summary>
        public void Dispose()
        {
            if (!this.m_IsDisposing)
            {
                this.m_IsDisposing = true;
                this.m_event.Set();
                this.Close();
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Sends empty lines until a prompt comes back, waiting one second each time. The last
        /// timeout is rethrown. If promptRetries is zero or less, nothing is checked.
        /// </summary>
        public void Open(string COMPort, int baudRate, int promptRetries)
        {
            if (this.m_serial != null)
            {
                this.m_event.Set();
                this.m_serial.Close();
                this.m_serial = null;
            }

            this.m_serial = new SerialPort(COMPort, baudRate, Parity.None, 8, StopBits.One);
            this.m_serial.NewLine = "\r\n";
            this.m_serial.DataReceived += new SerialDataReceivedEventHandler(m_serial_DataReceived);
            this.m_serial.DtrEnable = true;
            this.m_serial.RtsEnable = false;
            this.m_serial.Open();
            SerialEvents.Start(this.m_serial);

            for (int i = 0; i < promptRetries; i++)
            {
                try
                {
                    //Try to detect the prompt
                    this.SendCommand("", 1000);
                }
                catch (TimeoutException)
                {
                    if (i == (promptRetries - 1))
                    {
                        throw;
                    }
                    continue;
                }
                break;
            }
        }

        /// <summary>
        /// Only the latest old rate is kept, so calls must not be nested.
        /// </summary>
        public void UpdateBaudRate(int newBaudRate)
        {
            this.m_oldBaudRate = this.m_serial.BaudRate;
            this.m_serial.BaudRate = newBaudRate;
        }

        public void RestoreBaudRate()
        {
            this.m_serial.BaudRate = this.m_oldBaudRate;
        }

        public void Close()
        {
            try
            {
                if (this.m_serial != null)
                {
                    this.m_event.Set();
                    this.m_serial.Close();
                    this.m_serial = null;
                }
            }
            catch (Exception ex)
            {
                Trace.Instance.Error(ex);
            }
        }

        public string GetVersion(int timeout)
        {
            return this.SendCommand("ver", timeout);
        }

        /// <summary>
        /// The lock keeps one command in flight at a time, because the buffer and the event are
        /// shared. Clearing both before writing keeps an earlier reply from being returned.
        /// </summary>
        private string SendCommand(string command, int timeout)
        {
            bool signaled;

            lock (this)
            {
                this.m_event.Reset();

                this.m_ReadBuffer.Remove(0, this.m_ReadBuffer.Length);
                this.m_serial.WriteLine(command);
                signaled = this.m_event.WaitOne(timeout, false);

                if (signaled)
                {
                    return this.m_ReadBuffer.ToString();
                }

                throw new TimeoutException("No response received from serial port");
            }
        }

        /// <summary>
        /// No reply is expected once reflashing starts, so a timeout here is ignored.
        /// </summary>
        public void SendReflash()
        {
            try
            {
                this.SendCommand("reflash serial", 300);
            }
            catch (TimeoutException)
            {
                // NO response from the platform...... so we hope the command worked :)
            }
        }

        /// <summary>
        /// A reply that does not parse gives 0, which reads as not booting.
        /// </summary>
        public int GetSystemStatus()
        {
            int status = 0;
            int.TryParse(this.SendCommand("sysstat", 1000), out status);
            return status;
        }

        /// <summary>
        /// Polls every 500 ms and throws only if the unit is still booting after the last attempt.
        /// </summary>
        public void WaitForHTSToBeReady(int attempts)
        {
            for (int i = 0; i < attempts; i++)
            {
                int status = this.GetSystemStatus();

                if ((status & (int)SystemStatus.STAT_BOOTING) != (int)SystemStatus.STAT_BOOTING)
                {
                    break;
                }

                Thread.Sleep(500);

                if (i == (attempts - 1))
                {
                    throw new Exception("HTS Not ready. Still in booting state!");
                }
            }
        }

        public void SendEraseUserAudioMessage()
        {
            this.SendCommand("clearusermsg", 4000);
        }

        /// <summary>
        /// The unit resets without a prompt, so a timeout here is ignored.
        /// </summary>
        internal void SendReset()
        {
            try
            {
                this.SendCommand("resethts", 300);
            }
            catch (TimeoutException)
            {
                // NO response from the platform...... so we hope the command worked :)
            }
        }


        #endregion

        #region Private members

        private static readonly string PROMPT = "NCP>";

        public StringBuilder ReadBuffer { 
            get {
                return this.m_ReadBuffer;
            }
            set {
                this.m_ReadBuffer = value;
            }
        }

        private SerialPort m_serial = null;
        private int m_oldBaudRate;
        private bool m_IsDisposing = false;
        private ManualResetEvent m_event;
        private StringBuilder m_ReadBuffer;
        #endregion
    }
}
