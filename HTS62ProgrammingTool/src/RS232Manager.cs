/*
 * Sends a text command over a serial port and blocks until a reply is collected or a deadline
 * passes. Open builds the port from COMPort and hooks the data handler, and SendAndWait writes and
 * then waits on an event that only the collect timer sets. Received chunks are appended to one
 * shared buffer while that timer runs, and when it elapses the buffer is returned as the reply.
 */
using System;
using System.Threading;
using System.IO.Ports;
using System.Timers;

namespace HTS62_Programming_Tool
{
    /************************************************************************/
    /* 			            RS232Manager                                */
    /************************************************************************/
    public class RS232Manager
    {
        /*---------------------------------- COM Port ---------------------*/
        private SerialPort m_serialPort;

        /*---------------------------------- Response Settings ---------------------*/
        private System.Timers.Timer m_timer;
        /// <summary>
        /// Collect windows in milliseconds: how long the timer runs after the first chunk of a
        /// reply before the reply counts as complete.
        /// </summary>
        private static readonly double NORMAL_RESPONSE_TIMER_DURATION = 100;
        private static readonly double LONG_RESPONSE_TIMER_DURATION = 1000;
        //Wait for response after sending a command
        private readonly int COMMAND_EXECUTION_TIMEOUT = 1500;
        private readonly int COMMAND_EXECUTION_TIMEOUT_LONG = 5000;
        /// <summary>
        /// Set only by the timer handler and reset before each write, so a signal left over from an
        /// earlier reply cannot end the next wait early.
        /// </summary>
        private AutoResetEvent m_waitingForResponseEvent;
        private string m_receivedData = string.Empty;

        public string COMPort
        {
            get;
            set;
        }

        ///**
        //* 
        //* Description:
        //*   RS232Manager Constructor
        //*
        //* Output:
        //*   void
        //* 
        //*/
        public RS232Manager()
        {
            m_timer = new System.Timers.Timer(NORMAL_RESPONSE_TIMER_DURATION);
            m_timer.Enabled = false;
            m_timer.Elapsed += new ElapsedEventHandler(m_Timer_Elapsed);

            m_waitingForResponseEvent = new AutoResetEvent(false);
            COMPort = "";
        }

        ///**
        //* 
        //* Description:
        //*   Set the long response time for Timer element
        //*
        //* Output:
        //*   void
        //* 
        //*/
        public void SetLongResponseTimeDuration()
        {
            // Lasts for one call only: SendAndWait puts the interval back to 100 ms on every path,
            // so this must be called right before the send it is meant for.
            m_timer.Interval = LONG_RESPONSE_TIMER_DURATION;
        }

        /// <summary>
        /// Event handler for the response timer
        /// </summary>
        private void m_Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            m_timer.Stop();
            m_waitingForResponseEvent.Set();
        }
        /// <summary>
        /// Event handler for the COM port
        /// </summary>
        private void m_serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                if (m_serialPort != null)
                {
                    // A stopped timer marks the start of a new reply, so the old text is dropped;
                    // chunks arriving while the timer runs are added to the same reply.
                    if (!m_timer.Enabled)
                        m_receivedData = "";

                    m_receivedData += m_serialPort.ReadExisting();
                    m_timer.Start();
                }
            }
            catch (Exception ex)
            {
				Trace.Instance.Error(ex);
            }
        }

		public string SendAndWait(string data, int timeoutIndex = 0)
        {
            if ((m_serialPort != null) && (IsOpen))
            {
                m_waitingForResponseEvent.Reset();

                m_serialPort.Write(data);

				// The wait includes the collect window: with the default 1500 ms and the 1000 ms
				// window, the first chunk must come within about 500 ms.
				int timeout = timeoutIndex == 1 ? COMMAND_EXECUTION_TIMEOUT_LONG : COMMAND_EXECUTION_TIMEOUT;

                if (m_waitingForResponseEvent.WaitOne(timeout))
                {
                    m_timer.Interval = NORMAL_RESPONSE_TIMER_DURATION;
                    return m_receivedData;
                }
                else
                {
                    m_timer.Interval = NORMAL_RESPONSE_TIMER_DURATION;
                    // A timeout throws instead of returning partial text, and the message carries
                    // the command that was sent.
                    throw new Exception("RS232: timeout on waiting for answer while sending data:" + data);
                }
            }
            m_timer.Interval = NORMAL_RESPONSE_TIMER_DURATION;
            // When no port is open nothing is written and the caller gets an empty string rather
            // than an error.
            return string.Empty;
        }

        /// <summary>
        /// Opens the com port.
        /// </summary>
        public void Open()
        {            
            // Does nothing when a port is already open or no COMPort is set, so callers must set
            // COMPort first.
            if (!IsOpen && COMPort != string.Empty)
            {
                m_serialPort = new SerialPort(COMPort, 57600, Parity.None, 8, StopBits.One);
                m_serialPort.Handshake = Handshake.None;
                m_serialPort.DtrEnable = true;
                m_serialPort.ReadBufferSize = 512;
                m_serialPort.DataReceived += new SerialDataReceivedEventHandler(m_serialPort_DataReceived);
                m_serialPort.Open();
                SerialEvents.Start(m_serialPort);
            }
        }

        /// <summary>
        /// Closes the COM port
        /// </summary>
        public void Close()
        {
            if (m_serialPort != null)
            {
                if (m_serialPort.IsOpen)
                {
                    m_serialPort.Close();
                    m_serialPort = null;
                }
            }
        }

        public bool IsOpen
        {
            get
            {
                if ((m_serialPort != null) && (m_serialPort.IsOpen))
                    return true;
                else
                    return false;
            }
        }
    }
}
