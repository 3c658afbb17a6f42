/*
 * Gives the whole program one serial connection, reached through Instance, and serialises its use
 * with a mutex shared by the port setter and ExecuteCmd. ExecuteCmd opens the port on demand and
 * hands it to the command; changing COMPort closes it so the next command reopens on the new port.
 * Open failures are reported once per run of failures through the trace and RSErrorNotify.
 */
using System;
using System.Threading;
using System.IO.Ports;

namespace HTS62_Programming_Tool
{
    public class SerialController
    {
        #region Members
        public event RSErrorNotify RSErrorNotify;
        public delegate void COMPortChanged(string newCOM);
        public event COMPortChanged OnCOMPortChanged;
        private Mutex m_SerialMutex = new Mutex();
        private RS232Manager m_RS232Connection = new RS232Manager();
        /// <summary>
        /// Cleared after one error report and set again by a successful open or a port change; e.g.
        /// three failed opens on one port give one report, and the first failure after switching
        /// ports reports again.
        /// </summary>
        private bool m_notifyNextError = true;
        #endregion

        #region Property
        public string COMPort { 
            get { return m_RS232Connection.COMPort; }
            set { 
                try
                {
                    m_SerialMutex.WaitOne();
                    m_RS232Connection.COMPort = value;
                    m_notifyNextError = true;
                    // Closing forces the next ExecuteCmd to open with the new port name.
                    m_RS232Connection.Close();
                    if (OnCOMPortChanged != null)
                    {
                        OnCOMPortChanged(m_RS232Connection.COMPort);
                    }
                }
                catch(Exception error){
                    Trace.Instance.Error(error);
                }
                finally
                {
                    m_SerialMutex.ReleaseMutex();
                }
            }
        }
       
        #endregion

        #region Instance
        private static SerialController m_Instance = null;
        private static object m_Lock = new object();
        private SerialController() { }
        public static SerialController Instance
        {
            get
            {
                // The lock ensures concurrent first calls create only one instance.
                lock (m_Lock)
                {
                    if (m_Instance == null)
                    {
                        m_Instance = new SerialController();
                    }
                }
                return m_Instance; 
            }
            private set { }
        }

        public bool ExecuteCmd(IHTSCommand cmd)
        {
            bool executed = false;
            try
            {
                m_SerialMutex.WaitOne();
                try
                {
                    if (m_RS232Connection.IsOpen == false)
                    {
                        m_RS232Connection.Open();
                    }
                    m_notifyNextError = true;
                }
                catch (Exception error)
                {
                    NotifyError(error);
                }
                // If opening failed the command is skipped, yet executed still becomes true; only
                // an exception from the command itself returns false.
                if (m_RS232Connection.IsOpen)
                {
                    cmd.Execute(m_RS232Connection);
                }
                executed = true;
            }
            catch (Exception error)
            {
                Trace.Instance.Error("Error while processing command: " + cmd, error);
            }
            finally
            {
                m_SerialMutex.ReleaseMutex();
            }
            return executed;
        }

        private void NotifyError(Exception error)
        {
            if (m_notifyNextError)
            {
                Trace.Instance.Error(error);
                if (RSErrorNotify != null)
                {
                    RSErrorNotify(error);
                }
                m_notifyNextError = false;
            }
        }

        /// <summary>
        /// Does not reset the error flag; the next ExecuteCmd reopens the port.
        /// </summary>
        public void Close()
        {
            m_RS232Connection.Close();
        }
        #endregion
    }
}
