// Stand-in for SQL Server: runs the translated statements on one SQLite file and turns
// SQLite's values back into SQL Server's column types.
using System.Globalization;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

enum ColType { Guid, TinyInt, SmallInt, Int, BigInt, Bit, Real, Float, DateTime, NVarChar, VarBinary }

sealed class Column { public string Name; public ColType Type; }

sealed class StatementResult
{
    public List<Column> Columns;     // null: no result set
    public List<object[]> Rows;      // values already in .NET form (Guid, int, bool, double, DateTime, string, byte[], null)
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
    public static bool Verbose;

    public SqlEngine(string dbPath)
    {
        if (File.Exists(dbPath)) File.Delete(dbPath);
        m_db = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = dbPath, Pooling = false }.ToString());
        m_db.Open();
        m_db.CreateFunction("GETDATE", () => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture), false);
        m_db.CreateFunction("NEWID", () => Guid.NewGuid().ToString("D").ToUpperInvariant(), false);
        m_db.CreateFunction("tsql_convert", (string type, object value) => Convert(type, value, 0));
        m_db.CreateFunction("tsql_convert", (string type, object value, long style) => Convert(type, value, style));
    }

    /// <summary>Runs a whole batch; statements run one after the other until one fails.</summary>
    public List<StatementResult> Execute(string batch, IDictionary<string, object> parameters)
    {
        if (Verbose) Console.Error.WriteLine("sql: " + batch.Replace("\r", "").Replace("\n", " | "));
        var done = new List<StatementResult>();
        lock (m_lock)
        {
            List<Step> steps;
            try { steps = TSqlTranslator.Parse(batch); }
            catch (Exception e) { throw new SqlError(102, e.Message, done); }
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
        var p = (PlainStep)step;
        switch (p.Verb)
        {
            case "SET": case "USE": case "PRINT": case "GO":
                done.Add(new StatementResult());   // session settings: nothing to do here
                return;
        }
        done.Add(Query(p.Sql, parameters, done));
    }

    StatementResult Query(string sql, IDictionary<string, object> parameters, List<StatementResult> done)
    {
        if (Verbose) Console.Error.WriteLine("  sqlite: " + sql);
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
            {
                try { declared[i] = reader.GetDataTypeName(i); } catch { declared[i] = null; }
            }
            res.Columns = new List<Column>();
            for (int i = 0; i < reader.FieldCount; i++)
                res.Columns.Add(new Column { Name = reader.GetName(i), Type = TypeOf(declared[i], raw, i) });
            res.Rows = raw.Select(r => r.Select((v, i) => FromSqlite(v, res.Columns[i].Type)).ToArray()).ToList();
            res.RowsAffected = res.Rows.Count;
            return res;
        }
        catch (SqliteException e)
        {
            throw new SqlError(e.Message.Contains("no such table") ? 208 : e.Message.Contains("no such column") ? 207 : 50000, e.Message, done);
        }
        catch (FormatException e)
        {
            throw new SqlError(8169, e.Message, done);
        }
        catch (Exception e) when (e is InvalidOperationException || e is InvalidCastException || e is OverflowException)
        {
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
            case "guidtext": case "uniqueidentifier": return ColType.Guid;
            case "datetimetext": case "datetime": case "smalldatetime": case "datetime2": case "date": return ColType.DateTime;
            case "bit": return ColType.Bit;
            case "tinyint": return ColType.TinyInt;
            case "smallint": return ColType.SmallInt;
            case "int": return ColType.Int;
            case "bigint": return ColType.BigInt;
            case "float": return ColType.Float;
            case "real": return ColType.Real;
            case "varbinary": case "binary": case "image": return ColType.VarBinary;
            case "char": case "varchar": case "nchar": case "nvarchar": case "text": case "ntext": case "sysname": return ColType.NVarChar;
        }
        // an expression: its type follows the values it gave
        bool anyDouble = false, anyString = false, anyBlob = false, anyLong = false, allFitInt = true;
        foreach (var r in rows)
        {
            switch (r[col])
            {
                case long l: anyLong = true; if (l < int.MinValue || l > int.MaxValue) allFitInt = false; break;
                case double: anyDouble = true; break;
                case string: anyString = true; break;
                case byte[]: anyBlob = true; break;
            }
        }
        if (anyString) return ColType.NVarChar;
        if (anyBlob) return ColType.VarBinary;
        if (anyDouble) return ColType.Float;
        if (anyLong) return allFitInt ? ColType.Int : ColType.BigInt;
        return d == "integer" ? ColType.Int : d == "real" ? ColType.Float : d == "blob" ? ColType.VarBinary : ColType.NVarChar;
    }

    static object ToSqlite(object v)
    {
        switch (v)
        {
            case null: return DBNull.Value;
            case Guid g: return g.ToString("D").ToUpperInvariant();
            case bool b: return b ? 1L : 0L;
            case DateTime dt: return dt.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            case decimal m: return (double)m;
            case float f: return (double)f;
            case int i: return (long)i;
            case short s: return (long)s;
            case byte b8: return (long)b8;
            default: return v;
        }
    }

    static readonly string[] DateFormats =
    {
        "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm", "yyyy-MM-dd",
        "yyyyMMdd HH:mm:ss.FFFFFFF", "yyyyMMdd HH:mm", "yyyyMMdd",
    };

    public static DateTime ParseDate(object v)
    {
        string s = System.Convert.ToString(v, CultureInfo.InvariantCulture).Trim();
        if (DateTime.TryParseExact(s, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dt)) return dt;
        if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt)) return dt;
        throw new FormatException("Conversion failed when converting date and/or time from character string.");
    }

    static object FromSqlite(object v, ColType type)
    {
        if (v == null || v is DBNull) return null;
        switch (type)
        {
            case ColType.Guid:
                if (v is byte[] gb && gb.Length == 16) return new Guid(gb);
                if (Guid.TryParse(System.Convert.ToString(v, CultureInfo.InvariantCulture).Trim(), out var g)) return g;
                throw new FormatException("Conversion failed when converting from a character string to uniqueidentifier.");
            case ColType.Bit:
                if (v is string bs) return bs.Trim().Equals("true", StringComparison.OrdinalIgnoreCase) || bs.Trim() == "1";
                return System.Convert.ToDouble(v, CultureInfo.InvariantCulture) != 0;
            case ColType.TinyInt: return System.Convert.ToByte(v, CultureInfo.InvariantCulture);
            case ColType.SmallInt: return System.Convert.ToInt16(v, CultureInfo.InvariantCulture);
            case ColType.Int: return System.Convert.ToInt32(v, CultureInfo.InvariantCulture);
            case ColType.BigInt: return System.Convert.ToInt64(v, CultureInfo.InvariantCulture);
            case ColType.Real: return System.Convert.ToSingle(v, CultureInfo.InvariantCulture);
            case ColType.Float: return System.Convert.ToDouble(v, CultureInfo.InvariantCulture);
            case ColType.DateTime: return ParseDate(v);
            case ColType.VarBinary: return v is byte[] b ? b : System.Text.Encoding.UTF8.GetBytes(v.ToString());
            default:
                if (v is byte[] blob) return System.Convert.ToHexString(blob);
                if (v is double d) return d.ToString("R", CultureInfo.InvariantCulture);
                return System.Convert.ToString(v, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>CONVERT(type, value[, style]) for the character types with the ODBC date styles 120/121/23.</summary>
    static object Convert(string type, object value, long style)
    {
        if (value == null || value is DBNull) return null;
        string t = type.ToLowerInvariant();
        int len = int.MaxValue;
        int p = t.IndexOf('(');
        if (p >= 0)
        {
            if (int.TryParse(t.Substring(p + 1).TrimEnd(')'), out int l)) len = l;
            t = t.Substring(0, p);
        }
        switch (t)
        {
            case "int": case "bigint": case "smallint": case "tinyint": return System.Convert.ToInt64(value, CultureInfo.InvariantCulture);
            case "float": case "real": return System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }
        string s;
        if (style == 120 || style == 20) s = ParseDate(value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        else if (style == 121 || style == 21) s = ParseDate(value).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
        else if (style == 23) s = ParseDate(value).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        else s = System.Convert.ToString(value, CultureInfo.InvariantCulture);
        return s.Length > len ? s.Substring(0, len) : s;
    }
}
