/*
 * Holds the CTI-Server settings as one process-wide instance, backed by XML values under the
 * "Configuration/" prefix in CTI-Server.xml. The private constructor registers each setting with
 * its tag and default through AddXmlValue, then asks the Configuration to verify the stored file
 * values. Each property reads or writes its XmlValue. Beyond plain settings, it builds the SQL
 * connection string, opens the setup dialog, and checks that the ADO and ODBC connections reach
 * the same database before startup continues.
 */
using System;
using System.Windows.Forms;
using Common;

namespace NordeNia
{
    public class CTIConfiguration
    {
        /// <summary>
        /// Returns the instance built by the static field initializer, so the constructor's
        /// registrations have run before any property can be read.
        /// </summary>
        public static CTIConfiguration Instance
        {
            get
            {
                return m_instance;
            }
        }

        /// <summary>
        /// This field initializer runs before the constructor body, so the shared ConfigurationBase
        /// already points at CTI-Server.xml when the values are registered below.
        /// </summary>
        Configuration cnfg = new Configuration("CTI-Server", "Configuration", ".xml");

        /// <summary>
        /// Private so that the static m_instance stays the only instance.
        /// </summary>
        private CTIConfiguration()
        {
            // Each call pairs a tag with its default, and the default also fixes the type
            // argument: 500 makes an XmlValue<int>, true an XmlValue<bool>, "" an
            // XmlValue<string>.
            m_SQLServerInstance = cnfg.AddXmlValue(cnfg, "DB.SQLServerInstance", "");
            m_DBName = cnfg.AddXmlValue(cnfg, "DB.Name", "ISA_LMS_V5_E");
            m_DBUser = cnfg.AddXmlValue(cnfg, "DB.User", "lms1");
            m_DBPwd = cnfg.AddXmlValue(cnfg, "DB.Pwd", "<db-password>");
            m_DBDSN = cnfg.AddXmlValue(cnfg, "DB.DSN", "ISA-LMS-5xx");
            m_DBCommandTimeout = cnfg.AddXmlValue(cnfg, "DB.CommandTimeout_s", 500);
			// A default of 0 makes CheckDBConnection start without waiting.
			m_DBStartupWaitingTime = cnfg.AddXmlValue(cnfg, "DB.StartupWaitingTime", 0);

            m_SchedulerActivateAtStartup = cnfg.AddXmlValue(cnfg, "Scheduler.ActivateAtStartup", true);
            m_SchedulerLogLevel = cnfg.AddXmlValue(cnfg, "Scheduler.LogLevel", 0);

            m_MobSecCallbackPhoneNumber = cnfg.AddXmlValue(cnfg, "MobSec.PhoneNumber", "");
            m_MobSecLoggingEnabled = cnfg.AddXmlValue(cnfg, "MobSec.LogEnable", false);
			m_MobSecVoiceConnectionTimeout = cnfg.AddXmlValue(cnfg, "MobSec.VoiceConnectionTimeout_s", 60);

            m_SMSEnabled = cnfg.AddXmlValue(cnfg, "SMS.SMSEnabled", false);
            m_SMSIsIPModem = cnfg.AddXmlValue(cnfg, "SMS.IsIPModem", true);
            m_SMSRS232Port = cnfg.AddXmlValue(cnfg, "SMS.RS232Port", "");
            m_SMSModemIPAddress = cnfg.AddXmlValue(cnfg, "SMS.ModemIPAddress", "");
            m_SMSModemIPPort = cnfg.AddXmlValue(cnfg, "SMS.ModemIPPort", 10001);
            m_SMSLoggingEnabled = cnfg.AddXmlValue(cnfg, "SMS.SMSLoggingEnabled", false);
            m_SMSCountryCode = cnfg.AddXmlValue(cnfg, "SMS.CountryCode", "+49");

            m_SCAIPEnabled = cnfg.AddXmlValue(cnfg, "SCAIP.SCAIPEnabled", false);
            m_SCAIPServerSipUserName = cnfg.AddXmlValue(cnfg, "SCAIP.SCAIPServerSipUserName", "");
            m_SCAIPServerSIPAuthenticationPwd = cnfg.AddXmlValue(cnfg, "SCAIP.SCAIPServerSIPAuthenticationPwd", "");
            m_SCAIPServerSIPProxyAddress = cnfg.AddXmlValue(cnfg, "SCAIP.SCAIPServerSIPProxyAddress", "");
            m_SCAIPServerSIPDomain = cnfg.AddXmlValue(cnfg, "SCAIP.SCAIPServerSIPDomain", "");

            // Runs after every AddXmlValue above; a setting registered after this line would not
            // be verified.
            cnfg.VerifyFileValues();
        }

        #region DB Configuration
        /// <summary>
        /// As with every property below, get and set go straight to the XmlValue registered in the
        /// constructor; this class keeps no copy of the value.
        /// </summary>
        public string SQLServerInstance
        {
            get { return m_SQLServerInstance.Value; }
            set { m_SQLServerInstance.Value = value; }
        }


        public string DBName
        {
            get { return m_DBName.Value; }
            set { m_DBName.Value = value; }
        }

        public string DBUser
        {
            get { return m_DBUser.Value; }
            set { m_DBUser.Value = value; }
        }

        public string DBPwd
        {
            get { return m_DBPwd.Value; }
            set { m_DBPwd.Value = value; }
        }

        public string DBDSN
        {
            get { return m_DBDSN.Value; }
            set { m_DBDSN.Value = value; }
        }
        /// <summary>
        /// Registered with default 500 under DB.CommandTimeout_s; ConnectionString does not include
        /// it.
        /// </summary>
        public int DBCommandTimeout
        {
            get { return m_DBCommandTimeout.Value; }
            set { m_DBCommandTimeout.Value = value; }
        }

		public int DBStartupWaitingTime
		{
			get { return m_DBStartupWaitingTime.Value; }
			set { m_DBStartupWaitingTime.Value = value; }
		}
		
		/// <summary>
		/// Rebuilt from the current stored values on each read.
		/// </summary>
		public string ConnectionString
        {
            get
            {
                return BuildConnectionString(DBUser, DBPwd, DBName, SQLServerInstance);
            }
        }

        /// <summary>
        /// ConnectionString's form, also for values not stored yet (the setup dialog's tested ones).
        /// </summary>
        public static string BuildConnectionString(string user, string pwd, string dbName, string sqlServerInstance)
        {
            // With the defaults the result ends in "Initial Catalog=ISA_LMS_V5_E;Server=", since
            // SQLServerInstance defaults to an empty string.
            return "Persist Security Info=False;User ID=" + user + ";Password=" + pwd + ";Initial Catalog=" + dbName + ";Server=" + sqlServerInstance;
        }

        public bool SchedulerActivateAtStartup
        {
            get { return m_SchedulerActivateAtStartup.Value; }
            set { m_SchedulerActivateAtStartup.Value = value; }
        }

        public int SchedulerLogLevel
        {
            get { return m_SchedulerLogLevel.Value; }
            set { m_SchedulerLogLevel.Value = value; }
        }

		/// <summary>
		/// The dialog is modal, and the using block disposes the form once ShowDialog returns.
		/// </summary>
		public void EditSetup(ISchedulerSetup scheduler, ISMSSetup smsManager)
        {
			using (SetupForm setup = new SetupForm(scheduler, smsManager))
                setup.ShowDialog();
        }

        public bool CheckDBConnection()
        {
			// Blocks the calling thread for DBStartupWaitingTime seconds first; for example 5
			// gives Sleep(5000).
			System.Threading.Thread.Sleep(DBStartupWaitingTime * 1000);
            try
            {
                // Both checks return a Guid, and comparing them is how the code decides that the
                // ADO server and database and the ODBC DSN lead to the same database.
                Guid id1 = DBConfigHelper.CheckADOConnection(SQLServerInstance, DBName, DBUser, DBPwd);
                Guid id2 = DBConfigHelper.CheckODBCConnection(DBDSN, DBUser, DBPwd);

                if (id1 != id2)
                {
                    // Thrown only to reach the catch below, so a mismatch takes the same recovery
                    // path as a connection failure.
                    throw new Exception("Databases are different");
                }
            }
            catch (Exception)
            {
                // Any failure shows DBConnectionForm; Cancel returns false, and any other result
                // falls through to true without checking the connection again.
                using (DBConnectionForm dbConnection = new DBConnectionForm())
                {
                    if (dbConnection.ShowDialog() == DialogResult.Cancel)
                    {
                        return false;
                    }
                }
            }

            // Reached when both checks matched, or when the user closed the dialog other than by
            // Cancel.
            return true;

        }
        #endregion

        #region MobSec CallBack

        public string MobSecCallbackPhoneNumber
        {
            get { return m_MobSecCallbackPhoneNumber.Value; }
            set { m_MobSecCallbackPhoneNumber.Value = value; }
        }

        public bool MobSecLoggingEnabled
        {
            get { return m_MobSecLoggingEnabled.Value; }
            set { m_MobSecLoggingEnabled.Value = value; }
        }

       public int MobSecVoiceConnectionTimeout
        {
            get { return m_MobSecVoiceConnectionTimeout.Value; }
			set { m_MobSecVoiceConnectionTimeout.Value = value; }
		}

        #endregion

        #region SMS Configuration

        /// <summary>
        /// Defaults: SMSIsIPModem true, SMSModemIPPort 10001, SMSCountryCode "+49", SMSEnabled and
        /// SMSLoggingEnabled false.
        /// </summary>
        public bool SMSIsIPModem
        {
            get { return m_SMSIsIPModem.Value; }
            set { m_SMSIsIPModem.Value = value; }
        }

        public string SMSRS232Port
        {
            get { return m_SMSRS232Port.Value; }
            set { m_SMSRS232Port.Value = value; }
        }

        public string SMSModemIPAddress
        {
            get { return m_SMSModemIPAddress.Value; }
            set { m_SMSModemIPAddress.Value = value; }
        }

        public int SMSModemIPPort
        {
            get { return m_SMSModemIPPort.Value; }
            set { m_SMSModemIPPort.Value = value; }
        }

        public bool SMSEnabled
        {
            get { return m_SMSEnabled.Value; }
            set { m_SMSEnabled.Value = value; }
        }

        public bool SMSLoggingEnabled
        {
            get { return m_SMSLoggingEnabled.Value; }
            set { m_SMSLoggingEnabled.Value = value; }
        }

        public string SMSCountryCode
        {
            get { return m_SMSCountryCode.Value; }
            set { m_SMSCountryCode.Value = value; }
        }


        #endregion

        #region SCAIP configuration
        /// <summary>
        /// Reads and writes the value stored under tag SCAIP.SCAIPEnabled; the property name
        /// differs from the tag.
        /// </summary>
        public bool SCAIPIsServerEnabled
        {
            get { return m_SCAIPEnabled.Value; }
            set { m_SCAIPEnabled.Value = value; }
        }

        public string SCAIPServerSipUserName
        {
            get { return m_SCAIPServerSipUserName.Value; }
            set { m_SCAIPServerSipUserName.Value = value; }
        }

        public string SCAIPServerSIPAuthenticationPwd
        {
            get { return m_SCAIPServerSIPAuthenticationPwd.Value; }
            set { m_SCAIPServerSIPAuthenticationPwd.Value = value; }
        }

        public string SCAIPServerSIPProxyAddress
        {
            get { return m_SCAIPServerSIPProxyAddress.Value; }
            set { m_SCAIPServerSIPProxyAddress.Value = value; }
        }

        public string SCAIPServerSIPDomain
        {
            get { return m_SCAIPServerSIPDomain.Value; }
            set { m_SCAIPServerSIPDomain.Value = value; }
        }
        #endregion
        // Singleton
        private static readonly CTIConfiguration m_instance = new CTIConfiguration();

        // DB Configuration
        private XmlValue<string> m_SQLServerInstance;
        private XmlValue<string> m_DBName;
        private XmlValue<string> m_DBUser;
        private XmlValue<string> m_DBPwd;
        private XmlValue<string> m_DBDSN;
        private XmlValue<int> m_DBCommandTimeout;

        private XmlValue<bool> m_SchedulerActivateAtStartup;
        private XmlValue<int> m_SchedulerLogLevel;
		/// <summary>
		/// Declared with the scheduler fields, but CheckDBConnection reads it as a wait in seconds.
		/// </summary>
		private XmlValue<int> m_DBStartupWaitingTime;

        // MobSec CallBack
        private XmlValue<string> m_MobSecCallbackPhoneNumber;
        private XmlValue<bool> m_MobSecLoggingEnabled;
        private XmlValue<int> m_MobSecVoiceConnectionTimeout;

        // SMS
        private XmlValue<bool> m_SMSIsIPModem;
        private XmlValue<string> m_SMSRS232Port;
        private XmlValue<string> m_SMSModemIPAddress;
        private XmlValue<int> m_SMSModemIPPort;
        private XmlValue<bool> m_SMSEnabled;
        private XmlValue<bool> m_SMSLoggingEnabled;
        private XmlValue<string> m_SMSCountryCode;

        //SCAIP
        private XmlValue<bool> m_SCAIPEnabled;
        private XmlValue<string> m_SCAIPServerSipUserName;
        private XmlValue<string> m_SCAIPServerSIPAuthenticationPwd;
        private XmlValue<string> m_SCAIPServerSIPProxyAddress;
        private XmlValue<string> m_SCAIPServerSIPDomain;
    }
}
