/*
 * Reads and writes settings kept in a SystemMetaInfo table of a SQL Server database, lists
 * organizations from VirtualPrivateDatabase, and probes whether given credentials reach such a
 * database. The lookups and the write share one connection string held in a static field, which
 * callers must set through SQLConnection first; each call opens and closes its own connection. The
 * two Check methods take their own connection details instead and let any connection or query
 * failure propagate to the caller.
 */
using System;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Collections.Generic;
using NordeNia.Models;

namespace NordeNia
{
    public static class DBConfigHelper
    {
        /// <summary>
        /// Empty until SQLConnection is assigned; because it is static, one value serves every
        /// caller in the process.
        /// </summary>
        private static string m_SQLConnection = string.Empty;


        public static string SQLConnection
        {
            set { m_SQLConnection = value; }
        }


        public static bool GetBoolValue(string DBMember)
        {
            using (SqlConnection sqlConnection = new SqlConnection(m_SQLConnection))
            {
                // Open connection
                sqlConnection.Open();

                SqlCommand cmdGetValue = new SqlCommand("SELECT MetaContent FROM SystemMetaInfo WHERE MetaName = @MetaName", sqlConnection);
                // A null name is sent as an empty string rather than as a null parameter.
                cmdGetValue.Parameters.AddWithValue("@MetaName", DBMember ?? string.Empty);
                Object retVal = cmdGetValue.ExecuteScalar();

                // ExecuteScalar yields null when no row matches, which counts as false; otherwise
                // only the text TRUE in any letter case, such as "true" or "True", gives true.
                if (retVal != null && ((String)retVal).ToUpper() == "TRUE")
                    return true;
                else
                    return false;
            }
        }


        public static Guid GetGuidValue(string DBMember)
        {
            Guid retValue = Guid.Empty;
            using (SqlConnection sqlConnection = new SqlConnection(m_SQLConnection))
            {
                // Open connection
                sqlConnection.Open();

                // The setting's text is compared with the VPDID rendered as a 36-character string,
                // so the setting must hold a GUID in that textual form for a row to come back.
                SqlCommand cmdGetValue = new SqlCommand("SELECT vpd.VPDID FROM VirtualPrivateDatabase vpd, SystemMetaInfo smi WHERE smi.MetaContent = CAST(vpd.VPDID as varchar(36)) AND smi.MetaName = @MetaName", sqlConnection);
                cmdGetValue.Parameters.AddWithValue("@MetaName", DBMember ?? string.Empty);
                Object retValRaw = cmdGetValue.ExecuteScalar();

                // No match, or a value that is not a Guid, leaves Guid.Empty as the result.
                if (retValRaw != null && retValRaw.GetType() == typeof(Guid))
                    retValue = (Guid)retValRaw;  // Valid GUID

                return retValue;
            }
        }


        public static void WriteMetaInfoValue(string MetaName, string value)
        {
            using (SqlConnection sqlConnection = new SqlConnection(m_SQLConnection))
            {
                // Open connection
                sqlConnection.Open();

                // One batch updates the rows when the name exists and inserts a row otherwise, so
                // after the call the name always holds the given content.
                string cmdSQL =
                        "IF EXISTS (SELECT MetaContent FROM SystemMetaInfo WHERE MetaName = @MetaName) " +
                        "UPDATE SystemMetaInfo SET MetaContent = @MetaContent WHERE MetaName = @MetaName " +
                        "ELSE " +
                        "INSERT INTO SystemMetaInfo (MetaName, MetaContent) VALUES (@MetaName, @MetaContent)";
                SqlCommand cmdSetValue = new SqlCommand(cmdSQL, sqlConnection);
                cmdSetValue.Parameters.AddWithValue("@MetaName", MetaName ?? string.Empty);
                cmdSetValue.Parameters.AddWithValue("@MetaContent", value.ToString());
                cmdSetValue.ExecuteNonQuery();
            }
        }


        public static List<Organization> GetAvailableOrganizations()
        {
            List<Organization> retVal = new List<Organization>();
            using (SqlConnection oCn = new SqlConnection(m_SQLConnection))
            {
                oCn.Open();
                // Rows come back sorted by VPDname, and each one becomes an Organization built
                // from its ID and name, in that order.
                SqlCommand oCmd = new SqlCommand("SELECT VPDID,VPDname FROM VirtualPrivateDatabase ORDER BY VPDname", oCn);
                SqlDataReader oReader = oCmd.ExecuteReader();
                while (oReader.Read())
                {
                    String vpdName = oReader.GetString(oReader.GetOrdinal("VPDname"));
                    Guid vpdID = oReader.GetGuid(oReader.GetOrdinal("VPDID"));
                    retVal.Add(new Organization(vpdID, vpdName));
                }
            }

            return retVal;
        }


        // Returns connectedToOrgID or Guid.Empty
        public static Guid CheckADOConnection(string sqlInstance, string DBName, string DBUser, string DBPwd)
        {

            Guid retVal = Guid.Empty;


            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            // With PersistSecurityInfo false, the password is not kept in the connection's
            // ConnectionString once it is open.
            builder.PersistSecurityInfo = false;
            builder.UserID = DBUser ?? string.Empty;
            builder.Password = DBPwd ?? string.Empty;
            builder.InitialCatalog = DBName ?? string.Empty;
            builder.DataSource = sqlInstance ?? string.Empty;
            SqlConnection sqlConnection = new SqlConnection(builder.ConnectionString);
            try
            {
                // Ret Val indicator
                sqlConnection.Open();

                // This first query only checks that SystemMetaInfo can be read; a missing table or
                // denied access throws out of the method.
                SqlCommand cmdTables = new SqlCommand("SELECT * FROM SystemMetaInfo", sqlConnection);
                cmdTables.ExecuteScalar();

                cmdTables = new SqlCommand("SELECT ID FROM SystemMetaInfo WHERE MetaName = 'IsLMSBasic'", sqlConnection);
                // The result is null when no IsLMSBasic row exists, which leaves Guid.Empty; a
                // found ID is cast straight to Guid.
                Object retValRaw = cmdTables.ExecuteScalar();
                if (retValRaw != null)
                    retVal = (Guid)retValRaw;
            }
            finally
            {
                // The connection is disposed even when Open or a query throws, and the exception
                // still reaches the caller.
                if (sqlConnection != null)
                    sqlConnection.Dispose();
            }

            return retVal;
        }




        // Returns connectedToOrgID or Guid.Empty
        public static Guid CheckODBCConnection(string DSN, string DBUser, string DBPwd)
        {

            Guid retVal = Guid.Empty;

            OdbcConnectionStringBuilder builder = new OdbcConnectionStringBuilder();
            builder.Dsn = DSN ?? string.Empty;
            // UID and PWD are set as raw keys because the builder has no typed properties for
            // them; null values become empty strings, as in the ADO variant.
            builder["UID"] = DBUser ?? string.Empty;
            builder["PWD"] = DBPwd ?? string.Empty;
            OdbcConnection connObj = new OdbcConnection(builder.ConnectionString);
            try
            {
                // Ret Val indicator
                connObj.Open();

                OdbcCommand cmdTables = new OdbcCommand("SELECT * FROM SystemMetaInfo", connObj);
                cmdTables.ExecuteScalar();

                // The same two-step check as CheckADOConnection, run through the data source the
                // DSN names.
                cmdTables = new OdbcCommand("SELECT ID FROM SystemMetaInfo WHERE MetaName = 'IsLMSBasic'", connObj);
                Object retValRaw = cmdTables.ExecuteScalar();
                if (retValRaw != null)
                    retVal = (Guid)retValRaw;
            }
            finally
            {
                if (connObj != null)
                    connObj.Dispose();
            }

            return retVal;
        }
    }
}
