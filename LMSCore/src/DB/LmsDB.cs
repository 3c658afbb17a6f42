/*
 * Static SQL Server data-access helpers. Every method that touches the database opens its own
 * SqlConnection from CTIConfiguration.Instance.ConnectionString inside a using block, runs one
 * query or batch, and returns a plain value, so calls share nothing except that configuration.
 * Caller numbers are reduced to their digits by GetDBFormattedCLI and matched against
 * CLITranslator, whose row IDs are what the SubscriberCore phone columns and
 * SubscriberAdditionalData content refer to; several lookups first collect translator IDs and then
 * query once per ID. GetRelatedDevice and GetRelatedSubscriber chain a device number to a
 * LocalDeviceCore ID and then, through the slot picked by GetFufiSlot, to a subscriber. Database
 * errors are caught inside each method and turned into a default result (empty list or string,
 * Guid.Empty, false), so callers cannot tell an error from a missing row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlTypes;
using System.Data.SqlClient;
using NordeNia;
using System.Globalization;
using System.Security.Principal;
using System.Security.AccessControl;

namespace LMSCore.DB
{
    public static class LmsDB
    {
        /// <summary>
        /// Two-step lookup: collects every CLITranslator ID with Origin 1 for the digits-only
        /// number, then for each ID adds the subscriber whose Phone3 holds that ID and whose Change
        /// is 'I'. Only Phone3 is matched here, unlike GetRelatedSubscribers, which also checks
        /// Phone1 and Phone2.
        /// </summary>
        public static List<Guid> GetMobSecRelatedSubscribers(string CLI)
        {
            // Declared outside the try so that after an exception the caller still gets whatever
            // IDs were added before the failure, possibly none.
            List<Guid> relatedSubscribers = new List<Guid>();
            try
            {
                using (SqlConnection connection = new SqlConnection(CTIConfiguration.Instance.ConnectionString))
                {
                    connection.Open();

                    // The number is reduced to digits before matching, so "+41 79-123" is looked
                    // up as "4179123". A null CLI throws inside GetDBFormattedCLI, which is logged
                    // here, and the result is an empty list.
                    SqlCommand myCommand = new SqlCommand("SELECT * FROM [dbo].[CLITranslator] WHERE Origin = 1 AND CLI = '" + GetDBFormattedCLI(CLI) + "'", connection);
                    SqlDataReader sqlResults = myCommand.ExecuteReader();
                    List<Guid> CLITranslatorIDList = new List<Guid>();
                    while (sqlResults.Read())
                    {
                        CLITranslatorIDList.Add(sqlResults.GetSqlGuid(sqlResults.GetOrdinal("ID")).Value);
                    }
                    // The IDs are buffered into a list and the reader is closed before any further
                    // command runs, because a SqlConnection without multiple active result sets
                    // accepts no new command while a reader is still open.
                    sqlResults.Close();

                    foreach (Guid CLITranslatorID in CLITranslatorIDList)
                    {
                        myCommand = new SqlCommand("SELECT ID FROM [dbo].[SubscriberCore] WHERE (Phone3 = '" + CLITranslatorID + "') AND Change = 'I'", connection);
                        // ExecuteScalar yields only the first column of the first row, or null
                        // when nothing matches, so at most one subscriber is taken per translator
                        // ID.
                        object intermediateResult = myCommand.ExecuteScalar();
                        // The type test filters out both null (no row) and DBNull, so translator
                        // IDs without a subscriber add nothing.
                        if (intermediateResult is Guid)
                            relatedSubscribers.Add((Guid)intermediateResult);
                    }
                }
            }
            catch (Exception e)
            {
                Trace.Instance.Error(e);
            }
            return relatedSubscribers;
        }

        /// <summary>
        /// Same two-step lookup as GetMobSecRelatedSubscribers, but a subscriber matches when the
        /// translator ID is in any of Phone1, Phone2 or Phone3.
        /// </summary>
        public static List<Guid> GetRelatedSubscribers(string CLI)
        {
            List<Guid> relatedSubscribers = new List<Guid>();
            try
            {
                using (SqlConnection connection = new SqlConnection(CTIConfiguration.Instance.ConnectionString))
                {
                    connection.Open();

                    SqlCommand myCommand = new SqlCommand("SELECT * FROM [dbo].[CLITranslator] WHERE Origin = 1 AND CLI = '" + GetDBFormattedCLI(CLI) + "'", connection);
                    SqlDataReader sqlResults = myCommand.ExecuteReader();
                    List<Guid> CLITranslatorIDList = new List<Guid>();
                    while (sqlResults.Read())
                    {
                        CLITranslatorIDList.Add(sqlResults.GetSqlGuid(sqlResults.GetOrdinal("ID")).Value);
                    }
                    sqlResults.Close();

                    foreach (Guid CLITranslatorID in CLITranslatorIDList)
                    {
                        // A subscriber is added once for each translator ID that links to it, so
                        // two translator rows for the same number that point at one subscriber put
                        // that subscriber in the list twice.
                        myCommand = new SqlCommand("SELECT ID FROM [dbo].[SubscriberCore] WHERE (Phone1 = '" + CLITranslatorID + "' OR Phone2 = '" + CLITranslatorID + "' OR Phone3 = '" + CLITranslatorID + "') AND Change = 'I'", connection);
                        object intermediateResult = myCommand.ExecuteScalar();
                        if (intermediateResult is Guid)
                            relatedSubscribers.Add((Guid)intermediateResult);
                    }
                }
            }
            catch (Exception e)
            {
                Trace.Instance.Error(e);
            }
            return relatedSubscribers;
        }

        /// <summary>
        /// Uses the CLITranslator rows with Origin 2 and then searches SubscriberAdditionalData
        /// instead of the SubscriberCore phone columns. The returned values are the ID column of
        /// the matching SubscriberAdditionalData rows.
        /// </summary>
        public static List<Guid> GetSubscribersRelatedToEmergencyContact(string CLI)
        {
            List<Guid> relatedSubscribers = new List<Guid>();
            try
            {
                using (SqlConnection connection = new SqlConnection(CTIConfiguration.Instance.ConnectionString))
                {
                    connection.Open();

                    SqlCommand myCommand = new SqlCommand("SELECT * FROM [dbo].[CLITranslator] WHERE Origin = 2 AND CLI = '" + GetDBFormattedCLI(CLI) + "'", connection);
                    SqlDataReader sqlResults = myCommand.ExecuteReader();
                    List<Guid> CLITranslatorIDList = new List<Guid>();
                    while (sqlResults.Read())
                    {
                        CLITranslatorIDList.Add(sqlResults.GetSqlGuid(sqlResults.GetOrdinal("ID")).Value);
                    }
                    sqlResults.Close();

                    foreach (Guid CLITranslatorID in CLITranslatorIDList)
                    {
                        // Content is compared as text, so the Guid is rendered as uppercase with
                        // braces: 6b29fc40-ca47-1067-b31d-00dd010662da is matched as
                        // {6B29FC40-CA47-1067-B31D-00DD010662DA}.
                        myCommand = new SqlCommand("SELECT ID FROM [dbo].[SubscriberAdditionalData] WHERE Content = '{" + CLITranslatorID.ToString().ToUpper() + "}' AND Change = 'I'", connection);
                        object intermediateResult = myCommand.ExecuteScalar();
                        if (intermediateResult is Guid)
                            relatedSubscribers.Add((Guid)intermediateResult);
                    }
                }
            }
            catch (Exception e)
            {
                Trace.Instance.Error(e);
            }
            return relatedSubscribers;
        }

        /// <summary>
        /// Sends an insert of one position row and a trim of that number's history in a single
        /// batch. After it runs, the table keeps roughly the newest PositionCountToKeep rows for
        /// this CLI. The CLI is stored exactly as passed, not through GetDBFormattedCLI.
        /// </summary>
        public static void StoreGPSInfo(string cli, string latitude, string longitude, float speed, DateTime fixTime, string batteryLevel, string beaconLocationInfo, uint PositionCountToKeep = 24)
        {
            try
            {
                // A fixTime of DateTime.MinValue means no fix and is written as the SQL literal
                // NULL. Any other value is inlined as an invariant-culture "yyyyMMdd HH:mm:ss"
                // string, a form SQL Server reads the same way under any language setting.
                string sqlGPSFixTime = "NULL";
                if (fixTime > DateTime.MinValue)
                    sqlGPSFixTime = "'" + fixTime.ToString("yyyyMMdd HH:mm:ss", CultureInfo.InvariantCulture) + "'";

                using (SqlConnection connection = new SqlConnection(CTIConfiguration.Instance.ConnectionString))
                {
                    connection.Open();

                    // LastGPSReceivedTime is set from the server clock with GETDATE(), and it is
                    // the column the following DELETE orders by, so trimming follows arrival order
                    // rather than fix time.
                    string sql = "INSERT INTO MobSecLocationData (CLI, Latitude, Longitude, LastGPSFixTime, LastGPSReceivedTime, Speed, BatteryLevel, BeaconLocation) VALUES ("
                                    + "@cli, @latitude, @longitude, " + sqlGPSFixTime + ", GETDATE(), @speed, @batteryLevel, @beaconLocation) \n";

                    // Keeps the rows whose received time is among the TOP N for this CLI. With N =
                    // 24 and 25 stored rows, the oldest row is deleted. Rows that share a
                    // timestamp with a kept row also survive. With N = 0 the subquery is empty, so
                    // every row for the CLI is deleted, including the one just inserted.
                    sql += string.Format("DELETE [MobSecLocationData] WHERE LastGPSReceivedTime NOT IN (SELECT TOP {0} LastGPSReceivedTime FROM [MobSecLocationData] WHERE CLI=@cli ORDER BY LastGPSReceivedTime DESC) AND CLI=@cli\n"
                        , PositionCountToKeep);

                    SqlCommand myCommand = new SqlCommand(sql, connection);
                    // Null strings are stored as empty strings rather than SQL NULL. The same @cli
                    // value feeds both the insert and the trim.
                    myCommand.Parameters.AddWithValue("@cli", (object)cli ?? string.Empty);
                    myCommand.Parameters.AddWithValue("@latitude", (object)latitude ?? string.Empty);
                    myCommand.Parameters.AddWithValue("@longitude", (object)longitude ?? string.Empty);
                    myCommand.Parameters.AddWithValue("@speed", speed);
                    myCommand.Parameters.AddWithValue("@batteryLevel", (object)batteryLevel ?? string.Empty);
                    myCommand.Parameters.AddWithValue("@beaconLocation", (object)beaconLocationInfo ?? string.Empty);
                    // ExecuteScalar is used only to run the batch; its return value is ignored.
                    myCommand.ExecuteScalar();
                }
            }
            catch (Exception e)
            {
                Trace.Instance.Error(e);
            }
        }

        /// <summary>
        /// Keeps only the ASCII characters '0' to '9', in their original order, e.g. "(079) 123-45"
        /// becomes "07912345". Input with no digits returns an empty string. A null input throws in
        /// the foreach, so callers rely on their own try blocks.
        /// </summary>
        public static string GetDBFormattedCLI(string CLI)
        {
            StringBuilder builder = new StringBuilder();
            foreach (char c in CLI)
            {
                if (c >= '0' && c <= '9')
                    builder.Append(c);
            }
            return builder.ToString();
        }

        /// <summary>
        /// This function will remove all *FUTEST_MOBSEC on multiple IPs for the same day, for the same subscriber under a given time
        /// </summary>
        /// <param name="callId"></param>
        /// <param name="subscriberId"></param>
        public static void RemoveMultipleIPTestCall(Guid callId, Guid subscriberId)
        {
            // Deletes all other events with code 1260 for this subscriber that are stamped with
            // today's local date, skipping callId itself, together with their rows in the four
            // detail tables.
            try
            {
                using (SqlConnection connection = new SqlConnection(CTIConfiguration.Instance.ConnectionString))
                {
                    connection.Open();

                    // CONVERT style 120 renders DateTimeStamp as "yyyy-mm-dd", which is the same
                    // text the invariant-culture format yields, so only the date part is compared
                    // and the time of day is ignored.
                    string sqlCommandText = "SELECT ID FROM HistoryEvents WHERE CONVERT(CHAR(10), DateTimeStamp, 120) = '" + DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "' AND RelatedSubscriber = '" + subscriberId + "' AND EventCode = " + 1260.ToString()
                        + " AND ID != '" + callId + "' ";
                    SqlCommand myCommand = new SqlCommand(sqlCommandText, connection);
                    SqlDataReader reader = myCommand.ExecuteReader();
                    // Returning early when there are no matches also avoids building an empty "()"
                    // IN list, which SQL Server would reject.
                    if (!reader.HasRows)
                    {
                        reader.Close();
                        return;
                    }
                    string stringOfGuids = String.Empty;
                    while (reader.Read())
                        stringOfGuids += "'" + reader.GetSqlGuid(reader.GetOrdinal("ID")).Value + "',";


                    reader.Close();
                    stringOfGuids = stringOfGuids.TrimEnd(new char[2] { ',', ' ' });
                    stringOfGuids = "(" + stringOfGuids + ")";

                    sqlCommandText = string.Empty;
                    // The same ID list is used for all five tables. HistoryEvents and
                    // HistoryDetails are matched on ID, and the other tables on their own link
                    // columns. All five deletes go to the server as one batch.
                    sqlCommandText = "DELETE FROM [HistoryEvents] WHERE ID IN " + stringOfGuids + "\r\n";
                    sqlCommandText += "DELETE FROM [HistoryDetails] WHERE ID IN " + stringOfGuids + "\r\n";
                    sqlCommandText += "DELETE FROM [HistoryDetailsCallPayload] WHERE HDCP_HD_ID IN " + stringOfGuids + "\r\n";
                    sqlCommandText += "DELETE FROM [HistoryDetailsActions] WHERE HDA_HE_ID IN " + stringOfGuids + "\r\n";
                    sqlCommandText += "DELETE FROM [HistoryDetailsReasons] WHERE HDR_HE_ID IN " + stringOfGuids + "\r\n";

                    myCommand = new SqlCommand(sqlCommandText, connection);
                    myCommand.ExecuteScalar();
                }
            }
            catch (Exception e)
            {
                Trace.Instance.Error(e);
            }
        }

        /// <summary>
        /// Returns true only when the first CallForwarding IsActive value does not read "FALSE" and
        /// this event code's Forward setting reads "TRUE", compared case-insensitively. Any
        /// exception, including a missing row whose null result throws on ToString, yields false
        /// without logging.
        /// </summary>
        public static bool IsSECForwarded(E_SYSTEM_EVENT_CODE eventCode)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(CTIConfiguration.Instance.ConnectionString))
                {
                    connection.Open();

                    string sqlCommandText = "SELECT IsActive FROM CallForwarding";
                    SqlCommand myCommand = new SqlCommand(sqlCommandText, connection);
                    object forwardingActiveResult = myCommand.ExecuteScalar();
                    // A bit column comes back as a bool whose text is "True" or "False", so the
                    // comparison works once the text is uppercased. A DBNull value renders as an
                    // empty string and therefore falls through to the per-event check.
                    if (forwardingActiveResult.ToString().ToUpper() == "FALSE")
                        return false;

                    // The enum is cast to its integer value and inlined, so the value stored in
                    // SystemEventLabelsProperties.EventCode must be that integer.
                    sqlCommandText = "SELECT Forward FROM SystemEventLabelsProperties WHERE EventCode = " + (int)eventCode;
                    myCommand = new SqlCommand(sqlCommandText, connection);
                    object forwardSetting = myCommand.ExecuteScalar();
                    // A missing row for this event code gives null, which throws on ToString and
                    // ends in the catch, so the result is false.
                    if (forwardSetting.ToString().ToUpper() == "TRUE")
                        return true;

                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes one SMSContent row per call. The message text goes in as a parameter, and the
        /// event ID is inlined as Guid text. Failures are logged and the row is not written.
        /// </summary>
        public static void StoreSMSContent(Guid eventID, string smsContent)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(CTIConfiguration.Instance.ConnectionString))
                {
                    connection.Open();

                    SqlParameter parameter = new SqlParameter();
                    parameter.ParameterName = "@smsContent";
                    parameter.Value = smsContent;

                    string sql = "INSERT INTO SMSContent (EventID, SMS) VALUES ('" + eventID + "', @smsContent) \n";
                    SqlCommand myCommand = new SqlCommand(sql, connection);
                    myCommand.Parameters.Add(parameter);
                    myCommand.ExecuteScalar();
                }
            }
            catch (Exception e)
            {
                Trace.Instance.Error(e);
            }
        }

        /// <summary>
        /// Removes every row from SMSContent without a filter, including rows stored by
        /// StoreSMSContent for events that are still in progress.
        /// </summary>
        public static void ClearSMSContentTable()
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(CTIConfiguration.Instance.ConnectionString))
                {
                    connection.Open();

                    string sql = "DELETE FROM [dbo].[SMSContent]";
                    SqlCommand myCommand = new SqlCommand(sql, connection);
                    myCommand.ExecuteScalar();
                }
            }
            catch (Exception e)
            {
                Trace.Instance.Error(e);
            }
        }

        /// <summary>
        /// This function will return the MobSec device driver name for a subscriber
        /// </summary>
        /// <param name="subscriberID"></param>
        /// <returns></returns>
        public static string GetMobSecDriverNameForSubscriber(Guid subscriberID)
        {
            // Stays empty when the subscriber row is missing, because the null from ExecuteScalar
            // throws on ToString and is logged. A DBNull driver column also yields an empty
            // string.
            string driverName = String.Empty;
            try
            {
                using (SqlConnection connection = new SqlConnection(CTIConfiguration.Instance.ConnectionString))
                {
                    connection.Open();

                    string sql = "SELECT  [MobSecDeviceDriver] FROM [SubscriberCore] WHERE ID='" + subscriberID + "'";
                    SqlCommand myCommand = new SqlCommand(sql, connection);
                    object intermediateResult = myCommand.ExecuteScalar();
                    driverName = intermediateResult.ToString();
                }
            }
            catch (Exception e)
            {
                Trace.Instance.Error(e);
            }
            return driverName;
        }

        /// <summary>
        /// This function will check if a MobSec is activated
        /// </summary>
        /// <param name="driverName"></param>
        /// <returns></returns>
        public static bool IsMobsecDriverActivated(string driverName)
        {
            // Reads the MetaContent entry whose MetaName equals the driver name and treats only
            // the text "true", in any case, as activated. A missing entry gives null, which passes
            // the DBNull test, throws on ToString, is logged, and leaves false.
            bool driverIsActivated = false;
            try
            {
                using (SqlConnection connection = new SqlConnection(CTIConfiguration.Instance.ConnectionString))
                {
                    connection.Open();

                    string sql = "SELECT [MetaContent] FROM [SystemMetaInfo] WHERE MetaName=@driverName";
                    SqlCommand myCommand = new SqlCommand(sql, connection);
                    myCommand.Parameters.AddWithValue("@driverName", (object)driverName ?? string.Empty);
                    object intermediateResult = myCommand.ExecuteScalar();
                    if (intermediateResult != DBNull.Value)
                        driverIsActivated = intermediateResult.ToString().ToUpper() == ("True").ToUpper();
                }
            }
            catch (Exception e)
            {
                Trace.Instance.Error(e);
            }

            return driverIsActivated;
        }

        /// <summary>
        /// This function will return the MobSec devide number for a subscriber
        /// </summary>
        /// <param name="subscriberGUID"></param>
        /// <returns></returns>
        public static string GetMobSecDevicePhoneNumber(Guid subscriberGUID)
        {
            // Follows the subscriber's Phone3 to its CLITranslator row and returns that row's
            // stored CLI text. Unlike most subscriber lookups here, it does not filter on Change.
            // The result is empty when nothing joins or an error is logged.
            string phoneNumber = String.Empty;
            try
            {
                using (SqlConnection connection = new SqlConnection(CTIConfiguration.Instance.ConnectionString))
                {
                    connection.Open();

                    string sql = "SELECT CLI FROM CLITranslator INNER JOIN SubscriberCore ON SubscriberCore.Phone3 = CLITranslator.ID WHERE SubscriberCore.ID = '" + subscriberGUID + "'";
                    SqlCommand myCommand = new SqlCommand(sql, connection);
                    object intermediateResult = myCommand.ExecuteScalar();
                    phoneNumber = intermediateResult.ToString();
                }
            }
            catch (Exception e)
            {
                Trace.Instance.Error(e);
            }
            return phoneNumber;
        }

        /// <summary>
        /// Reverse translator lookup: returns the stored CLI for a CLITranslator ID, or an empty
        /// string, after logging, when no row exists.
        /// </summary>
        public static string GetPhoneNumberFromCLITranslatorId(Guid cliTranslatorId)
        {
            string phoneNumber = String.Empty;
            try
            {
                using (SqlConnection connection = new SqlConnection(CTIConfiguration.Instance.ConnectionString))
                {
                    connection.Open();

                    string sql = "SELECT CLI FROM CLITranslator WHERE CLITranslator.ID = '" + cliTranslatorId + "'";
                    SqlCommand myCommand = new SqlCommand(sql, connection);
                    object intermediateResult = myCommand.ExecuteScalar();
                    phoneNumber = intermediateResult.ToString();
                }
            }
            catch (Exception e)
            {
                Trace.Instance.Error(e);
            }
            return phoneNumber;
        }

        /// <summary>
        /// Returns the first subscriber whose Phone1, Phone2 or Phone3 holds the translator ID, as
        /// Guid text. Unlike GetRelatedSubscribers, it returns only one match. The result is empty
        /// after a logged error when no subscriber matches.
        /// </summary>
        public static string GetSubscriberFromCLITranslatorId(Guid cliTranslatorId)
        {
            string subscriberID = String.Empty;
            try
            {
                using (SqlConnection connection = new SqlConnection(CTIConfiguration.Instance.ConnectionString))
                {
                    connection.Open();

                    string sql = "SELECT ID FROM SubscriberCore WHERE (Phone1 = '" + cliTranslatorId + "' OR Phone2 = '" + cliTranslatorId + "' OR Phone3 = '" + cliTranslatorId + "') AND Change = 'I'";
                    SqlCommand myCommand = new SqlCommand(sql, connection);
                    object intermediateResult = myCommand.ExecuteScalar();
                    subscriberID = intermediateResult.ToString();
                }
            }
            catch (Exception e)
            {
                Trace.Instance.Error(e);
            }
            return subscriberID;
        }

        /// <summary>
        /// This function will return the subscriber VPDID
        /// </summary>
        /// <param name="subscriberID"></param>
        /// <returns></returns>
        public static string GetSubscriberVPDIDFromSubscriberId(string subscriberID)
        {
            string vpdId = String.Empty;
            try
            {
                using (SqlConnection connection = new SqlConnection(CTIConfiguration.Instance.ConnectionString))
                {
                    connection.Open();

                    // The subscriber ID arrives as a string and is compared to the ID column
                    // through a parameter, so it must be text SQL Server can compare with that
                    // column, or the query fails and is logged.
                    string sql = "SELECT VPDID FROM SubscriberCore WHERE ID = @subscriberID AND Change = 'I'";
                    SqlCommand myCommand = new SqlCommand(sql, connection);
                    myCommand.Parameters.AddWithValue("@subscriberID", (object)subscriberID ?? string.Empty);
                    object intermediateResult = myCommand.ExecuteScalar();
                    // Only a missing row is checked for; a DBNull VPDID becomes an empty string
                    // through ToString.
                    if (intermediateResult != null)
                        vpdId = intermediateResult.ToString();
                }
            }
            catch (Exception e)
            {
                Trace.Instance.Error(e);
            }
            return vpdId;
        }

        /// <summary>
        /// This function will return the last and first name(s) of the subscriber
        /// </summary>
        /// <param name="subscriberID"></param>
        /// <returns></returns>
        public static string GetSubscribeHistoryName(Guid subscriberID)
        {
            // Builds "Last, First" from Name and FirstName. For Name "X" and FirstName "Y" the
            // result is "X, Y". With only a first name it is ", Y", with only a last name "X", and
            // with no row it is empty. A NULL in either column makes GetString throw before
            // anything is appended, so the result stays empty.
            string name = string.Empty;
            try
            {
                using (SqlConnection connection = new SqlConnection(CTIConfiguration.Instance.ConnectionString))
                {
                    connection.Open();

                    string sql = "SELECT Name, FirstName FROM SubscriberCore WHERE ID = '" + subscriberID + "' AND Change = 'I'";
                    SqlCommand myCommand = new SqlCommand(sql, connection);
                    SqlDataReader reader = myCommand.ExecuteReader();
                    if (reader.Read())
                    {
                        string lastName = reader.GetString(reader.GetOrdinal("Name"));
                        string firstName = reader.GetString(reader.GetOrdinal("FirstName"));
                        if (!String.IsNullOrEmpty(lastName))
                            name += lastName;
                        if (!String.IsNullOrEmpty(firstName))
                            name += ", " + firstName;
                    }
                    reader.Close();
                }
            }
            catch (Exception e)
            {
                Trace.Instance.Error(e);
            }
            return name;
        }

        public static bool IsMobSecNumber(Guid cliTranslatorId)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(CTIConfiguration.Instance.ConnectionString))
                {
                    connection.Open();

                    // Any SubscriberCore row counts, whatever its Change value, because the query
                    // has no Change filter.
                    string sql = "SELECT ID FROM SubscriberCore WHERE Phone3 = '" + cliTranslatorId + "'";
                    SqlCommand myCommand = new SqlCommand(sql, connection);
                    object intermediateResult = myCommand.ExecuteScalar();
                    // ExecuteScalar returns null when no row matches and DBNull when the ID column
                    // is NULL, so both mean the number is not used as a subscriber's Phone3.
                    return intermediateResult != DBNull.Value && intermediateResult != null;
                }
            }
            catch (Exception e)
            {
                Trace.Instance.Error(e);
            }
            return false;
        }

        /// <summary>
        /// Maps a device's IDNumber to the ID of its LocalDeviceCore row whose Change is 'I'. The
        /// result is Guid.Empty when no row exists or an error is logged, and GetRelatedSubscriber
        /// accepts that value directly.
        /// </summary>
        public static Guid GetRelatedDevice(string deviceId)
        {
            Guid deviceGuid = Guid.Empty;
            try
            {
                using (SqlConnection connection = new SqlConnection(CTIConfiguration.Instance.ConnectionString))
                {
                    connection.Open();
                    
                    string sql = "SELECT [ID] FROM [dbo].[LocalDeviceCore] WHERE Change = 'I' AND IDNumber = @deviceId";
                    SqlCommand myCommand = new SqlCommand(sql, connection);
                    myCommand.Parameters.AddWithValue("@deviceId", (object)deviceId ?? string.Empty);
                    object intermediateResult = myCommand.ExecuteScalar();
                    if (intermediateResult != DBNull.Value && intermediateResult != null)
                        deviceGuid = (Guid)intermediateResult;
                }
            }
            catch (Exception e)
            {
                Trace.Instance.Error(e);
            }
            return deviceGuid;
        }

        public static Guid GetRelatedSubscriber(Guid deviceGuid, E_SYSTEM_EVENT_CODE eventCode)
        {
            // An empty device ID, which is what GetRelatedDevice returns on a miss, short-circuits
            // without opening a connection.
            if (deviceGuid == Guid.Empty)
                return Guid.Empty;
            // Event codes that GetFufiSlot does not map give slot 0, and that slot is still
            // queried, so a subscriber is found only if a row is stored with Slot 0.
            int slot = GetFufiSlot(eventCode);
            Guid subscriberGuid = Guid.Empty;
            try
            {
                using (SqlConnection connection = new SqlConnection(CTIConfiguration.Instance.ConnectionString))
                {
                    connection.Open();

                    // The first SubscriberId found for this device and slot is returned. If there
                    // is no match, the result stays Guid.Empty.
                    string sql = "SELECT SubscriberId FROM [dbo].[LocalDeviceToSubscriber] WHERE Slot=" + slot + " AND LocalDeviceId = '" + deviceGuid + "'";
                    SqlCommand myCommand = new SqlCommand(sql, connection);
                    object intermediateResult = myCommand.ExecuteScalar();
                    if (intermediateResult != DBNull.Value && intermediateResult != null)
                        subscriberGuid = (Guid)intermediateResult;
                }
            }
            catch (Exception e)
            {
                Trace.Instance.Error(e);
            }
            return subscriberGuid;
        }

        /// <summary>
        /// Maps a radio button event code to its slot number. SEC_RADIO_BUTTON and
        /// SEC_RADIO_BUTTON_01 both give 1, SEC_RADIO_BUTTON_02 to SEC_RADIO_BUTTON_20 give their
        /// own number, and every other code gives 0.
        /// </summary>
        public static int GetFufiSlot(E_SYSTEM_EVENT_CODE eventCode)
        {
            switch (eventCode)
            {
                case E_SYSTEM_EVENT_CODE.SEC_RADIO_BUTTON:
                    return 1;
                case E_SYSTEM_EVENT_CODE.SEC_RADIO_BUTTON_01:
                    return 1;
                case E_SYSTEM_EVENT_CODE.SEC_RADIO_BUTTON_02:
                    return 2;
                case E_SYSTEM_EVENT_CODE.SEC_RADIO_BUTTON_03:
                    return 3;
                case E_SYSTEM_EVENT_CODE.SEC_RADIO_BUTTON_04:
                    return 4;
                case E_SYSTEM_EVENT_CODE.SEC_RADIO_BUTTON_05:
                    return 5;
                case E_SYSTEM_EVENT_CODE.SEC_RADIO_BUTTON_06:
                    return 6;
                case E_SYSTEM_EVENT_CODE.SEC_RADIO_BUTTON_07:
                    return 7;
                case E_SYSTEM_EVENT_CODE.SEC_RADIO_BUTTON_08:
                    return 8;
                case E_SYSTEM_EVENT_CODE.SEC_RADIO_BUTTON_09:
                    return 9;
                case E_SYSTEM_EVENT_CODE.SEC_RADIO_BUTTON_10:
                    return 10;
                case E_SYSTEM_EVENT_CODE.SEC_RADIO_BUTTON_11:
                    return 11;
                case E_SYSTEM_EVENT_CODE.SEC_RADIO_BUTTON_12:
                    return 12;
                case E_SYSTEM_EVENT_CODE.SEC_RADIO_BUTTON_13:
                    return 13;
                case E_SYSTEM_EVENT_CODE.SEC_RADIO_BUTTON_14:
                    return 14;
                case E_SYSTEM_EVENT_CODE.SEC_RADIO_BUTTON_15:
                    return 15;
                case E_SYSTEM_EVENT_CODE.SEC_RADIO_BUTTON_16:
                    return 16;
                case E_SYSTEM_EVENT_CODE.SEC_RADIO_BUTTON_17:
                    return 17;
                case E_SYSTEM_EVENT_CODE.SEC_RADIO_BUTTON_18:
                    return 18;
                case E_SYSTEM_EVENT_CODE.SEC_RADIO_BUTTON_19:
                    return 19;
                case E_SYSTEM_EVENT_CODE.SEC_RADIO_BUTTON_20:
                    return 20;
                default:
                    return 0;
            }
        }

    }
}
