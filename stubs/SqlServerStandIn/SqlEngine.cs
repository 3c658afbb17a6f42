// Stand-in for SQL Server: runs the translated statements on one SQLite file and turns
// SQLite's values back into SQL Server's column types.
using System.Globalization;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

enum ColType { Guid, Int, Bit, DateTime, NVarChar }

sealed class Column { public string Name; public ColType Type; }

sealed class StatementResult
{
    public List<Column> Columns;     // null: no result set
    public List<object[]> Rows;      // values already in .NET form (Guid, int, bool, DateTime, string, null)
    public long RowsAffected = -1;   // -1: no count
}

sealed class SqlError : Exception
{
    public int Number;
    public List<StatementResult> Done;
    public SqlError(int number, string message, List<StatementResult> done) : base(message) { Number = number; Done = done; }
}

sealed class SqlEngine
{
    readonly SqliteConnection m_db;
    readonly object m_lock = new();

    public SqlEngine(string dbPath)
    {
        // Any existing file is deleted, so each start begins with an empty database, unlike SQL
        // Server, which keeps its data between starts.
        if (File.Exists(dbPath)) File.Delete(dbPath);
        m_db = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = dbPath, Pooling = false }.ToString());
        m_db.Open();
        m_db.CreateFunction("GETDATE", () => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture), false);
        m_db.CreateFunction("NEWID", () => Guid.NewGuid().ToString("D").ToUpperInvariant(), false);
        m_db.CreateFunction("tsql_convert", (string type, object value, long style) => Convert(type, value, style));
    }

    /// <summary>Runs a whole batch; statements run one after the other until one fails.</summary>
    public List<StatementResult> Execute(string batch, IDictionary<string, object> parameters)
    {
        var done = new List<StatementResult>();
        lock (m_lock)
        {
            List<Step> steps;
            try { steps = TSqlTranslator.Parse(batch); }
            catch (Exception e) { throw new SqlError(102, e.Message, done); }
            // The first failing statement ends the batch here, while SQL Server goes on after most
            // statement errors, such as a duplicate key.
            foreach (var step in steps)
                Run(step, parameters, done);
        }
        return done;
    }

    void Run(Step step, IDictionary<string, object> parameters, List<StatementResult> done)
    {
        if (step == null) return;
        if (step is IfStep ifs)
        {
            var cond = Query(ifs.ConditionSql, parameters, done);
            bool yes = cond.Rows.Count > 0 && System.Convert.ToInt64(cond.Rows[0][0]) != 0;
            Run(yes ? ifs.Then : ifs.Else, parameters, done);
            return;
        }
        done.Add(Query(((PlainStep)step).Sql, parameters, done));
    }

    StatementResult Query(string sql, IDictionary<string, object> parameters, List<StatementResult> done)
    {
        try
        {
            using var cmd = m_db.CreateCommand();
            cmd.CommandText = sql;
            if (parameters != null)
                foreach (var kv in parameters)
                    cmd.Parameters.AddWithValue(kv.Key, ToSqlite(kv.Value));
            using var reader = cmd.ExecuteReader();
            var res = new StatementResult();
            if (reader.FieldCount == 0)
            {
                res.RowsAffected = reader.RecordsAffected;
                string verb = sql.TrimStart().Split(' ', '(')[0].ToUpperInvariant();
                if (verb != "INSERT" && verb != "UPDATE" && verb != "DELETE") res.RowsAffected = -1;
                return res;
            }
            var raw = new List<object[]>();
            var declared = new string[reader.FieldCount];
            while (reader.Read())
            {
                var row = new object[reader.FieldCount];
                reader.GetValues(row);
                raw.Add(row);
            }
            for (int i = 0; i < reader.FieldCount; i++)
                declared[i] = reader.GetDataTypeName(i);
            res.Columns = new List<Column>();
            for (int i = 0; i < reader.FieldCount; i++)
                res.Columns.Add(new Column { Name = reader.GetName(i), Type = TypeOf(declared[i], raw, i) });
            res.Rows = raw.Select(r => r.Select((v, i) => FromSqlite(v, res.Columns[i].Type)).ToArray()).ToList();
            res.RowsAffected = res.Rows.Count;
            return res;
        }
        catch (Exception e) when (e is SqliteException || e is FormatException || e is InvalidCastException)
        {
            // Every SQLite, format or cast failure becomes error 50000 with the exception's own
            // message, where SQL Server gives each failure its own number, such as 2627 for a
            // duplicate primary key.
            throw new SqlError(50000, e.Message, done);
        }
    }

    static ColType TypeOf(string declared, List<object[]> rows, int col)
    {
        string d = (declared ?? "").ToLowerInvariant();
        int paren = d.IndexOf('(');
        if (paren >= 0) d = d.Substring(0, paren);
        d = d.Trim();
        switch (d)
        {
            case "guidtext": return ColType.Guid;
            case "datetimetext": return ColType.DateTime;
            case "bit": return ColType.Bit;
            case "int": return ColType.Int;
            case "char": case "nvarchar": return ColType.NVarChar;
        }
        // an expression (the IF condition's CASE): its type follows the values it gave
        return rows.Any(r => r[col] is long) ? ColType.Int : ColType.NVarChar;
    }

    static object ToSqlite(object v)
    {
        switch (v)
        {
            case null: return DBNull.Value;
            case Guid g: return g.ToString("D").ToUpperInvariant();
            case DateTime dt: return dt.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            case float f: return (double)f;
            default: return v;
        }
    }

    // as stored (parameters, GETDATE()) and as LmsDB writes a fix time
    static readonly string[] DateFormats = { "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyyMMdd HH:mm:ss" };

    public static DateTime ParseDate(object v)
    {
        string s = System.Convert.ToString(v, CultureInfo.InvariantCulture).Trim();
        if (DateTime.TryParseExact(s, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dt)) return dt;
        throw new FormatException("Conversion failed when converting date and/or time from character string.");
    }

    static object FromSqlite(object v, ColType type)
    {
        if (v == null || v is DBNull) return null;
        switch (type)
        {
            case ColType.Guid:
                if (Guid.TryParse(System.Convert.ToString(v, CultureInfo.InvariantCulture).Trim(), out var g)) return g;
                throw new FormatException("Conversion failed when converting from a character string to uniqueidentifier.");
            case ColType.Bit: return (long)v != 0;
            case ColType.Int: return System.Convert.ToInt32(v, CultureInfo.InvariantCulture);
            case ColType.DateTime: return ParseDate(v);
            default: return System.Convert.ToString(v, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>CONVERT(CHAR(n), value, style) for the character types with the ODBC date style 120.</summary>
    static object Convert(string type, object value, long style)
    {
        if (value == null || value is DBNull) return null;
        int p = type.IndexOf('(');
        int len = p >= 0 ? int.Parse(type.Substring(p + 1).TrimEnd(')')) : int.MaxValue;
        // Only style 120 changes the result; any other style number is ignored and the value is
        // converted as plain text, unlike SQL Server, which applies each date style it defines.
        string s = style == 120 ? ParseDate(value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : System.Convert.ToString(value, CultureInfo.InvariantCulture);
        return s.Length > len ? s.Substring(0, len) : s;
    }
}
