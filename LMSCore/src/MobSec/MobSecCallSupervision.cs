using LMSCore.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace LMSCore.MobSec
{
    /// <summary>
    /// Process-wide holder of mobile alarm supervisions. It keeps one pending timeout per caller
    /// number and records which events have a connected voice call.
    /// </summary>
    public class MobSecCallSupervision
    {
        private static MobSecCallSupervision s_instance = null;
        private static object s_sync = new object();

        private IMobSecProxy m_proxy;

        public static MobSecCallSupervision Instance
        {
            get
            {
                // Taking the lock on every read also publishes the new instance to the other
                // threads, at the cost of a lock on each access.
                lock (s_sync) // Will also "Flush" cache to other threads...
                {
                    if (s_instance == null)
                    {
                        s_instance = new MobSecCallSupervision();
                    }
                }
                return s_instance;
            }
        }

        //Key is CLI
        Dictionary<string, TemporaryEventHolder> m_temporaryEventsByCLI = new Dictionary<string, TemporaryEventHolder>();

        /// <summary>
        /// This is used to detect whether the active mobsec calls is in the protection interval
        /// </summary>
        Dictionary<string, MobSecCallInfo> m_activeMobSecCallsByCLI = new Dictionary<string, MobSecCallInfo>();

        /// <summary>
        /// This class should be private to make sure that its singleton
        /// </summary>
        private MobSecCallSupervision()
        {
        }

        /// <summary>
        /// Returns the event id while the call for this caller number is still in its protection
        /// interval, otherwise Guid.Empty.
        /// </summary>
        public Guid IsActiveMobSecCall(string cli)
        {
            lock (m_activeMobSecCallsByCLI)
                return m_activeMobSecCallsByCLI.ContainsKey(cli) && m_activeMobSecCallsByCLI[cli].IsInPI ? m_activeMobSecCallsByCLI[cli].EventID : Guid.Empty;
        }

        /// <summary>
        /// Returns the event id when the voice connection began less than 60 minutes ago, even
        /// after the call has ended. For example, a call connected 59 minutes ago still matches,
        /// and one connected 61 minutes ago gives Guid.Empty.
        /// </summary>
        public Guid IsRecentMobSecCall(string cli)
        {
            lock (m_activeMobSecCallsByCLI)
            {
                if (m_activeMobSecCallsByCLI.ContainsKey(cli))
                {
                    TimeSpan callTime = DateTime.UtcNow.Subtract(m_activeMobSecCallsByCLI[cli].VoiceConnectionTime);
                    if (callTime.TotalMinutes < 60)
                    {
                        return m_activeMobSecCallsByCLI[cli].EventID;
                    }
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// This function will start the supervision (can terminate a supervision)
        /// </summary>
        public void StartSupervision(string cli, IMobSecProxy proxy, E_SYSTEM_EVENT_CODE mainSec, E_SYSTEM_EVENT_CODE detailSec,
            string detailPayload, bool createNormalWithoutSpeakListenEventIfTimeout = false)
        {
            // The first proxy passed in is kept for every later holder, and proxies from later
            // calls are ignored.
            if (m_proxy == null)
                m_proxy = proxy;

            lock (m_temporaryEventsByCLI)
            {
                // One holder per caller number. A finished holder is replaced, and a running
                // holder is replaced only when the new request asks for a normal event on timeout.
                if (!m_temporaryEventsByCLI.ContainsKey(cli))
                {
                    m_temporaryEventsByCLI.Add(cli, new TemporaryEventHolder(m_proxy, cli, mainSec, detailSec, detailPayload,
                        createNormalWithoutSpeakListenEventIfTimeout));
                }
                else
                {
                    // A running supervision without the conversion flag is kept as it is, so a
                    // repeated alarm during the wait does not restart the timer.
                    if (!m_temporaryEventsByCLI[cli].SupervisionRunning)
                    {
                        m_temporaryEventsByCLI[cli] = new TemporaryEventHolder(m_proxy, cli, mainSec, detailSec, detailPayload,
                                        createNormalWithoutSpeakListenEventIfTimeout);
                    }
                    else if (createNormalWithoutSpeakListenEventIfTimeout) //Convert aggregated security event to normal in case of timeout
                    {
                        //Terminate the previous aggregated security event
                        m_temporaryEventsByCLI[cli].TerminateSupervision();

                        //Create new holder to convert event to normal in case of timeout
                        m_temporaryEventsByCLI[cli] = new TemporaryEventHolder(m_proxy, cli, mainSec, detailSec, detailPayload, createNormalWithoutSpeakListenEventIfTimeout);
                    }
                }
            }
        }

        /// <summary>
        /// This should be called as soon as a mobsec call is connected
        /// </summary>
        public int NotifyIncomingMobSecCall(string cli, Guid eventGuid)
        {
            // Recorded before the holder is checked, so IsActiveMobSecCall matches this caller
            // even when no supervision was started.
            lock (m_activeMobSecCallsByCLI)
                m_activeMobSecCallsByCLI[cli] = new MobSecCallInfo(eventGuid);

            E_SYSTEM_EVENT_CODE mainSec = E_SYSTEM_EVENT_CODE.SEC_MOBSEC;
            // Stopping under the same lock as StartSupervision keeps a new holder from being
            // swapped in between the check and the stop.
            lock (m_temporaryEventsByCLI)
            {
                if (m_temporaryEventsByCLI.ContainsKey(cli))
                {
                    var holder = m_temporaryEventsByCLI[cli];
                    // The pending details go under the call's own event only while the timer has
                    // not fired yet. Otherwise the timeout path has already written them under its
                    // own id. The holder's lock keeps the timeout from starting in between.
                    lock (holder)
                    {
                        if (holder.SupervisionRunning)
                        {
                            mainSec = holder.MainSec;
                            holder.StoreHistoryDetails(eventGuid);
                        }
                        holder.StopSupervision();
                    }
                }
            }
            // Gives SEC_MOBSEC when no supervision was running, otherwise the main code of the
            // pending alarm.
            return (int)mainSec;
        }

        /// <summary>
        /// This should be called immediately when the mobsec call is terminated
        /// It will immediately terminate the protection interval for this call
        /// </summary>
        /// <param name="eventGuid"></param>
        public void NotifyEndCall(Guid eventGuid)
        {
            try
            {
                // First throws when no entry has this event id. The empty catch makes an unknown
                // id a no-op.
                lock (m_activeMobSecCallsByCLI)
                {
                    var pair = m_activeMobSecCallsByCLI.First(kvp => kvp.Value.EventID == eventGuid);
                    pair.Value.IsInPI = false;
                }
            }
            catch(Exception)
            {
            }
        }
    }

    /// <summary>
    /// Per-call state. The protection interval starts open, and the connection time is taken in UTC
    /// when the entry is created.
    /// </summary>
    class MobSecCallInfo
    {
        public Guid EventID { get; private set; }
        public bool IsInPI { get; set; }
        public DateTime VoiceConnectionTime { get; private set; }

        public MobSecCallInfo(Guid eventID)
        {
            this.EventID = eventID;
            VoiceConnectionTime = DateTime.UtcNow;
            IsInPI = true;
        }
    }

    /// <summary>
    /// Waits for a voice connection for one caller number. When the timeout ends first, it writes
    /// the history and opens a case.
    /// </summary>
    public class TemporaryEventHolder
    {
        public bool SupervisionRunning { get; private set; }
        public E_SYSTEM_EVENT_CODE MainSec { get { return m_mainSec; } }

        private E_SYSTEM_EVENT_CODE m_mainSec = E_SYSTEM_EVENT_CODE.SEC_UNDEFINED_ALARM;
        private E_SYSTEM_EVENT_CODE m_detailSec = E_SYSTEM_EVENT_CODE.SEC_UNDEFINED_ALARM;
        private string m_detailPayload = string.Empty;
        private string m_cli = string.Empty;
        private System.Timers.Timer m_timer;
        private IMobSecProxy m_proxy;
        private bool m_createNormalWithoutSpeakListenEventIfTimeout = false;

        public TemporaryEventHolder(IMobSecProxy proxy, string cli, E_SYSTEM_EVENT_CODE mainSec, E_SYSTEM_EVENT_CODE detailSec,
            string detailPayload, bool createNormalWithoutSpeakListenEventIfTimeout)
        {
            this.SupervisionRunning = true;
            this.m_createNormalWithoutSpeakListenEventIfTimeout = createNormalWithoutSpeakListenEventIfTimeout;
            this.m_mainSec = mainSec;
            this.m_detailSec = detailSec;
            this.m_detailPayload = detailPayload;
            this.m_cli = cli;
            this.m_proxy = proxy;

            //setup the timer     
            m_timer = new System.Timers.Timer(NordeNia.CTIConfiguration.Instance.MobSecVoiceConnectionTimeout * 1000);
            m_timer.Elapsed += new System.Timers.ElapsedEventHandler(tm_Elapsed);
            // Fires only once, and a new holder is needed to supervise again.
            m_timer.AutoReset = false;
            m_timer.Start();
        }

        /// <summary>
        /// Runs on a thread-pool thread, or runs directly from TerminateSupervision. Any exception
        /// is logged and nothing else happens.
        /// </summary>
        void tm_Elapsed(object sender, System.Timers.ElapsedEventArgs e1)
        {
            try
            {
                // Marks the holder as finished first, so a call that connects during the database
                // work no longer writes its details a second time. A call that connected while
                // this timeout was queued has already finished the holder.
                lock (this)
                {
                    if (!this.SupervisionRunning)
                        return;
                    this.StopSupervision();
                }

                List<Guid> mobSecRelatedSubscribers = LmsDB.GetMobSecRelatedSubscribers(m_cli);
                // A fresh parent id groups the two history rows and the created event.
                Guid parentID = Guid.NewGuid();
                m_proxy.WriteHistoryDetail(parentID, (int)m_mainSec, "");
                m_proxy.WriteHistoryDetail(parentID, (int)m_detailSec, m_detailPayload);

                //Report a missing phone call unless the event should be converted to a normal one
                E_SYSTEM_EVENT_CODE mainSecToSend = m_mainSec;

                // Without the conversion flag, a timeout is always reported as a missing phone
                // call in place of the original main code.
                if (!m_createNormalWithoutSpeakListenEventIfTimeout)
                    mainSecToSend = E_SYSTEM_EVENT_CODE.SEC_MOBSEC_MISSING_PHONE_CALL;

                // The number of linked subscribers decides the overload. None creates a case by
                // caller number only, one creates it for that subscriber, and more than one
                // creates a multi-subscriber case.
                switch (mobSecRelatedSubscribers.Count)
                {
                    case 0:
                        m_proxy.CreateEventOnPI(parentID, (int)mainSecToSend, m_cli, LmsDB.GetDBFormattedCLI(m_cli), !m_createNormalWithoutSpeakListenEventIfTimeout);
                        break;
                    case 1:
                        // This overload takes the formatted and raw numbers in the reverse order
                        // from the no-subscriber case above.
                        m_proxy.CreateEventOnPI(parentID, mobSecRelatedSubscribers[0], (int)mainSecToSend, LmsDB.GetDBFormattedCLI(m_cli), m_cli, !m_createNormalWithoutSpeakListenEventIfTimeout);
                        break;
                    default:
                        m_proxy.CreateMultipleSubscriberEventOnPI(parentID, (int)mainSecToSend, LmsDB.GetDBFormattedCLI(m_cli), m_cli, !m_createNormalWithoutSpeakListenEventIfTimeout);
                        break;
                }
            }
            catch (System.Exception exc)
            {
                Trace.Instance.Error(exc);
            }
        }

        public void StopSupervision()
        {
            m_timer.Stop();
            this.SupervisionRunning = false;
        }

        public void TerminateSupervision()
        {
            // Runs the timeout path at once and in the same thread, so the pending event is still
            // reported before it is replaced.
            tm_Elapsed(this, null);
        }

        public void StoreHistoryDetails(Guid eventGuid)
        {
            m_proxy.WriteHistoryDetail(eventGuid, (int)m_detailSec, m_detailPayload);
        }
    }
}
