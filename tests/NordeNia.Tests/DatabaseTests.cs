/*
 * Tests of DBConfigHelper against the SQL Server on SQLSTANDIN_PORT. The constructor points the
 * shared configuration and DBConfigHelper at that server before each test. The tests check that
 * the ADO and ODBC connections reach the same database, that meta info values read back as a flag
 * or a Guid, and that organizations come sorted. Execute adds rows with @p0-style parameters, and
 * SetupFormTests uses it too.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using NordeNia;
using NordeNia.Models;
using Xunit;

/// <summary>
/// DBConfigHelper against the SQL Server stand-in, whose port .ci/run and ./test hand in as
/// SQLSTANDIN_PORT (stubs/SqlServerStandIn/start); the DSN is CTI-Server.xml's default.
/// </summary>
public class DatabaseTests
{
    public DatabaseTests()
    {
        string port = Environment.GetEnvironmentVariable("SQLSTANDIN_PORT");
        if (string.IsNullOrEmpty(port))
            throw new InvalidOperationException("SQLSTANDIN_PORT is not set: start stubs/SqlServerStandIn/start first.");
        CTIConfiguration.Instance.SQLServerInstance = "127.0.0.1," + port;
        // Must follow the change of the instance, because ConnectionString is built from it.
        DBConfigHelper.SQLConnection = CTIConfiguration.Instance.ConnectionString;
    }

    internal static void Execute(string sql, params object[] values)
    {
        using (SqlConnection connection = new SqlConnection(CTIConfiguration.Instance.ConnectionString))
        {
            connection.Open();
            SqlCommand command = new SqlCommand(sql, connection);
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("@p" + i, values[i]);
            command.ExecuteNonQuery();
        }
    }

    [Fact]
    public void SqlClientAndDsnReachTheSameDatabase()
    {
        CTIConfiguration config = CTIConfiguration.Instance;

        // Each check returns a Guid for the database it reached. Equal non-empty Guids show that
        // the DSN and the SQL client lead to the same database.
        Guid ado = DBConfigHelper.CheckADOConnection(config.SQLServerInstance, config.DBName, config.DBUser, config.DBPwd);
        Guid odbc = DBConfigHelper.CheckODBCConnection(config.DBDSN, config.DBUser, config.DBPwd);

        Assert.NotEqual(Guid.Empty, ado);
        Assert.Equal(ado, odbc);
    }

    [Fact]
    public void WrittenMetaInfoIsReadBackAsFlagAndOrganization()
    {
        Guid org = Guid.NewGuid();
        Execute("INSERT INTO VirtualPrivateDatabase (VPDID, VPDname) VALUES (@p0, 'Main')", org);

        // Flags are stored as the text of bool.ToString(), "True" or "False".
        DBConfigHelper.WriteMetaInfoValue("BRActiveSubscribers", true.ToString());
        Assert.True(DBConfigHelper.GetBoolValue("BRActiveSubscribers"));
        DBConfigHelper.WriteMetaInfoValue("BRActiveSubscribers", false.ToString());
        Assert.False(DBConfigHelper.GetBoolValue("BRActiveSubscribers"));
        // A name with no stored value reads as false.
        Assert.False(DBConfigHelper.GetBoolValue("NoSuchName"));

        DBConfigHelper.WriteMetaInfoValue("MainOrganization", org.ToString());
        Assert.Equal(org, DBConfigHelper.GetGuidValue("MainOrganization"));
        DBConfigHelper.WriteMetaInfoValue("MainOrganization", Guid.Empty.ToString());
        Assert.Equal(Guid.Empty, DBConfigHelper.GetGuidValue("MainOrganization"));
    }

    [Fact]
    public void OrganizationsComeSortedByName()
    {
        Guid zentrale = Guid.NewGuid(), alpha = Guid.NewGuid(), mitte = Guid.NewGuid();
        Execute("INSERT INTO VirtualPrivateDatabase (VPDID, VPDname) VALUES (@p0, 'Zentrale'), (@p1, 'alpha'), (@p2, 'Mitte')", zentrale, alpha, mitte);

        Guid[] ours = { zentrale, alpha, mitte };
        // Names are expected in case-insensitive order, so "alpha" comes before "Mitte". Only this
        // test's rows are compared, because other tests and runs add organizations too.
        Assert.Equal(new[] { "alpha", "Mitte", "Zentrale" },
            DBConfigHelper.GetAvailableOrganizations().Where(o => ours.Contains(o.OrganizationID)).Select(o => o.Name));
    }
}
