// Stand-in for SQL Server: one client connection speaking TDS 7.4 (pre-login without
// encryption, login, SQL batches, RPC sp_executesql) and answering with result set, row count
// and error tokens.
using System.Buffers.Binary;
using System.Globalization;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn;

sealed class TdsSession
{
    readonly TcpClient m_client;
    readonly NetworkStream m_stream;
    readonly SqlEngine m_engine;
    int m_packetSize = 4096;
    byte m_packetId;
    static readonly byte[] TdsVersion = { 0x74, 0x00, 0x00, 0x04 };

    public TdsSession(TcpClient client, SqlEngine engine)
    {
        m_client = client;
        m_stream = client.GetStream();
        m_engine = engine;
    }

    public void Run()
    {
        try
        {
            while (true)
            {
                byte[] msg = ReadMessage(out byte type);
                if (msg == null) return;
                switch (type)
                {
                    case 0x12: SendPrelogin(); break;
                    case 0x10: Login(msg); break;
                    case 0x01: Batch(msg); break;
                    case 0x03: Rpc(msg); break;
                    default:
                        var w = new TokenWriter();
                        w.Error(50000, "The stand-in does not handle TDS message type 0x" + type.ToString("X2") + ".");
                        Send(w.Done(0x0002, 0, 0));
                        break;
                }
            }
        }
        catch (IOException) { }
        catch (Exception e) { Console.Error.WriteLine("session: " + e); }
        finally { m_client.Close(); }
    }

    byte[] ReadMessage(out byte type)
    {
        type = 0;
        var body = new MemoryStream();
        var header = new byte[8];
        while (true)
        {
            if (!ReadExact(header, 8)) return null;
            type = header[0];
            int len = (header[2] << 8) | header[3];
            var chunk = new byte[len - 8];
            if (!ReadExact(chunk, chunk.Length)) return null;
            body.Write(chunk);
            if ((header[1] & 0x01) != 0) return body.ToArray();
        }
    }

    bool ReadExact(byte[] buf, int count)
    {
        int got = 0;
        while (got < count)
        {
            int n = m_stream.Read(buf, got, count - got);
            if (n <= 0) return false;
            got += n;
        }
        return true;
    }

    void Send(TokenWriter w) => SendPackets(0x04, w.ToArray());

    void SendPackets(byte type, byte[] payload)
    {
        int max = m_packetSize - 8, off = 0;
        do
        {
            int n = Math.Min(max, payload.Length - off);
            var pkt = new byte[n + 8];
            pkt[0] = type;
            pkt[1] = (byte)(off + n >= payload.Length ? 0x01 : 0x00);
            pkt[2] = (byte)((n + 8) >> 8);
            pkt[3] = (byte)(n + 8);
            pkt[4] = 0x00; pkt[5] = 0x33;   // SPID 51
            pkt[6] = ++m_packetId;
            Array.Copy(payload, off, pkt, 8, n);
            m_stream.Write(pkt);
            off += n;
        } while (off < payload.Length);
    }

    void SendPrelogin()
    {
        // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS
        var opts = new (byte token, byte[] data)[]
        {
            (0x00, new byte[] { 0x0F, 0x00, 0x07, 0xD0, 0x00, 0x00 }),
            (0x01, new byte[] { 0x02 }),
            (0x02, new byte[] { 0x00 }),
            (0x03, Array.Empty<byte>()),
            (0x04, new byte[] { 0x00 }),
        };
        var ms = new MemoryStream();
        int offset = opts.Length * 5 + 1;
        foreach (var o in opts)
        {
            ms.WriteByte(o.token);
            ms.WriteByte((byte)(offset >> 8)); ms.WriteByte((byte)offset);
            ms.WriteByte((byte)(o.data.Length >> 8)); ms.WriteByte((byte)o.data.Length);
            offset += o.data.Length;
        }
        ms.WriteByte(0xFF);
        foreach (var o in opts) ms.Write(o.data);
        SendPackets(0x04, ms.ToArray());
    }

    void Login(byte[] msg)
    {
        // Only the packet size and database are read from LOGIN7; user name and password are never
        // checked, so any login succeeds, unlike SQL Server, which rejects unknown logins and
        // wrong passwords.
        int requested = (int)BinaryPrimitives.ReadUInt32LittleEndian(msg.AsSpan(8));
        string database = Ucs2At(msg, 68);
        if (database.Length == 0) database = "master";

        var w = new TokenWriter();
        // The requested database is reported as current whether or not it exists, and the
        // collation and language that follow are fixed rather than taken from a server setting or
        // the login.
        w.EnvChange(1, database, "master");
        w.EnvChangeCollation();
        w.EnvChange(2, "us_english", "");
        w.LoginAck(TdsVersion);
        int size = requested >= 512 && requested <= 32767 ? requested : 4096;
        w.EnvChange(4, size.ToString(CultureInfo.InvariantCulture), m_packetSize.ToString(CultureInfo.InvariantCulture));
        w.Done(0, 0, 0);
        Send(w);
        m_packetSize = size;
    }

    static string Ucs2At(byte[] msg, int field)
    {
        int ib = BinaryPrimitives.ReadUInt16LittleEndian(msg.AsSpan(field));
        int cch = BinaryPrimitives.ReadUInt16LittleEndian(msg.AsSpan(field + 2));
        return cch == 0 ? "" : Encoding.Unicode.GetString(msg, ib, cch * 2);
    }

    static int SkipAllHeaders(byte[] msg)
    {
        if (msg.Length < 4) return 0;
        uint total = BinaryPrimitives.ReadUInt32LittleEndian(msg);
        // ALL_HEADERS: a total length that covers at least itself and one header
        return total >= 4 && total <= msg.Length && total < 1024 ? (int)total : 0;
    }

    void Batch(byte[] msg)
    {
        int off = SkipAllHeaders(msg);
        string sql = Encoding.Unicode.GetString(msg, off, msg.Length - off);
        var w = new TokenWriter();
        try
        {
            var results = m_engine.Execute(sql, null);
            for (int i = 0; i < results.Count; i++)
                w.Result(results[i], 0xFD, i < results.Count - 1);
            if (results.Count == 0) w.Done(0, 0, 0);
        }
        catch (SqlError e)
        {
            foreach (var r in e.Done) w.Result(r, 0xFD, true);
            w.Error(e.Number, e.Message);
            w.Done(0x0002, 0, 0);
        }
        Send(w);
    }

    /// <summary>One RPC of sp_executesql: the statement, its parameter declarations, then the named parameters.</summary>
    void Rpc(byte[] msg)
    {
        var r = new TdsReader(msg, SkipAllHeaders(msg));
        var w = new TokenWriter();
        // Only sp_executesql called by its procedure id is accepted; a call by name, or to any
        // other procedure, throws and ends the session, where SQL Server also runs procedures
        // called by name.
        if (r.U16() == 0xFFFF) r.U16();   // the procedure's id (10, sp_executesql)
        else throw new InvalidDataException("The stand-in takes sp_executesql by its id only.");
        r.U16();   // option flags
        var args = new List<(string name, object value)>();
        while (!r.End)
        {
            string name = r.Ucs2(r.U8());
            r.U8();   // status flags
            args.Add((name, r.TypedValue()));
        }
        try
        {
            var parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            // The declarations in the second argument are skipped and values bind by name as sent,
            // so a value is not checked against its declared type as SQL Server does, and output
            // parameters are never sent back.
            for (int i = 2; i < args.Count; i++)
                parameters[args[i].name] = args[i].value;
            var results = m_engine.Execute((string)args[0].value, parameters);
            foreach (var res in results) w.Result(res, 0xFF, true);
            w.ReturnStatus(0);
            w.Done(0, 0, 0, 0xFE);
        }
        catch (SqlError e)
        {
            foreach (var res in e.Done) w.Result(res, 0xFF, true);
            w.Error(e.Number, e.Message);
            w.ReturnStatus(1);
            w.Done(0x0002, 0, 0, 0xFE);
        }
        Send(w);
    }
}

/// <summary>Reads RPC parameter values: TYPE_INFO followed by the value, for the types the clients bind.</summary>
sealed class TdsReader
{
    readonly byte[] b;
    int p;
    public TdsReader(byte[] buf, int pos) { b = buf; p = pos; }
    public bool End => p >= b.Length;
    public byte U8() => b[p++];
    public ushort U16() { var v = BinaryPrimitives.ReadUInt16LittleEndian(b.AsSpan(p)); p += 2; return v; }
    public uint U32() { var v = BinaryPrimitives.ReadUInt32LittleEndian(b.AsSpan(p)); p += 4; return v; }
    public ulong U64() { var v = BinaryPrimitives.ReadUInt64LittleEndian(b.AsSpan(p)); p += 8; return v; }
    public byte[] Bytes(int n) { var v = b.AsSpan(p, n).ToArray(); p += n; return v; }
    public string Ucs2(int chars) { var s = Encoding.Unicode.GetString(b, p, chars * 2); p += chars * 2; return s; }

    public object TypedValue()
    {
        byte type = U8();
        switch (type)
        {
            case 0x24: case 0x26: case 0x6D: case 0x6F:
            {
                U8();   // max length
                int len = U8();
                if (len == 0) return null;
                switch (type)
                {
                    case 0x24: return new Guid(Bytes(16));
                    case 0x26: return len == 4 ? (object)(int)U32() : (long)U64();
                    case 0x6D: return len == 4 ? (object)BitConverter.Int32BitsToSingle((int)U32()) : BitConverter.Int64BitsToDouble((long)U64());
                    default: return DateTimeValue();
                }
            }
            case 0xE7:
            {
                U16();      // max length
                Bytes(5);   // collation
                int len = U16();
                return len == 0xFFFF ? null : Encoding.Unicode.GetString(Bytes(len));
            }
            default:
                throw new InvalidDataException("The stand-in does not read parameters of TDS type 0x" + type.ToString("X2") + ".");
        }
    }

    DateTime DateTimeValue()
    {
        int days = (int)U32();
        uint ticks = U32();
        return new DateTime(1900, 1, 1).AddDays(days).AddMilliseconds(Math.Round(ticks * 10 / 3.0));
    }
}

/// <summary>Builds a token stream: ENVCHANGE, LOGINACK, COLMETADATA, ROW, DONE*, RETURNSTATUS, ERROR.</summary>
sealed class TokenWriter
{
    readonly MemoryStream m = new();
    // SQL_Latin1_General_CP1_CI_AS
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

    public byte[] ToArray() => m.ToArray();
    void U8(int v) => m.WriteByte((byte)v);
    void U16(int v) { Span<byte> s = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(s, (ushort)v); m.Write(s); }
    void U32(uint v) { Span<byte> s = stackalloc byte[4]; BinaryPrimitives.WriteUInt32LittleEndian(s, v); m.Write(s); }
    void U64(ulong v) { Span<byte> s = stackalloc byte[8]; BinaryPrimitives.WriteUInt64LittleEndian(s, v); m.Write(s); }
    void BVarChar(string s) { U8(s.Length); m.Write(Encoding.Unicode.GetBytes(s)); }
    void UsVarChar(string s) { U16(s.Length); m.Write(Encoding.Unicode.GetBytes(s)); }

    /// <summary>Writes a token whose body length (USHORT) comes right after the token byte.</summary>
    void WithLength(byte token, Action<TokenWriter> body)
    {
        var inner = new TokenWriter();
        body(inner);
        var bytes = inner.ToArray();
        U8(token); U16(bytes.Length); m.Write(bytes);
    }

    public TokenWriter EnvChange(int type, string newValue, string oldValue)
    {
        WithLength(0xE3, w => { w.U8(type); w.BVarChar(newValue); w.BVarChar(oldValue); });
        return this;
    }

    public TokenWriter EnvChangeCollation()
    {
        WithLength(0xE3, w => { w.U8(7); w.U8(Collation.Length); w.m.Write(Collation); w.U8(0); });
        return this;
    }

    public TokenWriter LoginAck(byte[] tdsVersion)
    {
        WithLength(0xAD, w =>
        {
            w.U8(1);
            w.m.Write(tdsVersion);
            w.BVarChar("Microsoft SQL Server");
            w.m.Write(new byte[] { 0x0F, 0x00, 0x07, 0xD0 });
        });
        return this;
    }

    public TokenWriter Error(int number, string message)
    {
        WithLength(0xAA, w =>
        {
            w.U32((uint)number);
            w.U8(1);     // state
            w.U8(16);    // class
            w.UsVarChar(message.Length > 4000 ? message.Substring(0, 4000) : message);
            w.BVarChar("SqlServerStandIn");
            w.BVarChar("");
            w.U32(1);
        });
        return this;
    }

    public TokenWriter ReturnStatus(int value) { U8(0x79); U32((uint)value); return this; }

    public TokenWriter Done(ushort status, ushort curCmd, ulong count, byte token = 0xFD)
    {
        U8(token); U16(status); U16(curCmd); U64(count);
        return this;
    }

    /// <summary>A statement's result: its rows when it has a result set, then its DONE token.</summary>
    public void Result(StatementResult r, byte doneToken, bool more)
    {
        ushort status = (ushort)(more ? 0x0001 : 0);
        ushort curCmd = 0;
        if (r.Columns != null)
        {
            ColMetadata(r);
            foreach (var row in r.Rows)
            {
                U8(0xD1);
                for (int i = 0; i < row.Length; i++) Value(r.Columns[i].Type, row[i]);
            }
            curCmd = 0xC1;
        }
        if (r.RowsAffected >= 0) status |= 0x0010;
        Done(status, curCmd, r.RowsAffected >= 0 ? (ulong)r.RowsAffected : 0, doneToken);
    }

    void ColMetadata(StatementResult r)
    {
        U8(0x81); U16(r.Columns.Count);
        for (int i = 0; i < r.Columns.Count; i++)
        {
            var c = r.Columns[i];
            U32(0);          // user type
            // Every column is sent as nullable and every text column as NVARCHAR of 8000 bytes,
            // whatever the table declares, unlike SQL Server, which reports each column's declared
            // nullability and length.
            U16(0x0001);     // nullable
            switch (c.Type)
            {
                case ColType.Guid: U8(0x24); U8(16); break;
                case ColType.Int: U8(0x26); U8(4); break;
                case ColType.Bit: U8(0x68); U8(1); break;
                case ColType.DateTime: U8(0x6F); U8(8); break;
                default: U8(0xE7); U16(8000); m.Write(Collation); break;
            }
            BVarChar(c.Name ?? "");
        }
    }

    void Value(ColType type, object v)
    {
        switch (type)
        {
            case ColType.Guid:
                if (v == null) { U8(0); return; }
                U8(16); m.Write(((Guid)v).ToByteArray());
                return;
            case ColType.Int:
                if (v == null) { U8(0); return; }
                U8(4); U32((uint)(int)v);
                return;
            case ColType.Bit:
                if (v == null) { U8(0); return; }
                U8(1); U8((bool)v ? 1 : 0);
                return;
            case ColType.DateTime:
            {
                if (v == null) { U8(0); return; }
                var dt = (DateTime)v;
                var baseDate = new DateTime(1900, 1, 1);
                int days = (int)(dt.Date - baseDate).TotalDays;
                uint ticks = (uint)Math.Round((dt - dt.Date).TotalMilliseconds * 0.3);
                U8(8); U32((uint)days); U32(ticks);
                return;
            }
            default:
            {
                if (v == null) { U16(0xFFFF); return; }
                byte[] data = Encoding.Unicode.GetBytes((string)v);
                U16(data.Length); m.Write(data);
                return;
            }
        }
    }
}
