// Stand-in for SQL Server: one client connection speaking TDS 7.x (pre-login without
// encryption, login, SQL batches, RPC sp_executesql, attention) and answering with result
// set, row count and error tokens.
using System.Buffers.Binary;
using System.Globalization;
using System.Net.Sockets;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn;

sealed class TdsSession
{
    // SQL_Latin1_General_CP1_CI_AS
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

    readonly TcpClient m_client;
    readonly NetworkStream m_stream;
    readonly SqlEngine m_engine;
    int m_packetSize = 4096;
    byte m_packetId;
    byte[] m_tdsVersion = { 0x74, 0x00, 0x00, 0x04 };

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
                    case 0x06: Send(new TokenWriter().Done(0x0020, 0, 0)); break;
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
        // TDSVersion is little-endian in LOGIN7 and big-endian in LOGINACK
        uint version = BinaryPrimitives.ReadUInt32LittleEndian(msg.AsSpan(4));
        if (version >= 0x72000000) BinaryPrimitives.WriteUInt32BigEndian(m_tdsVersion, version);
        int requested = (int)BinaryPrimitives.ReadUInt32LittleEndian(msg.AsSpan(8));
        string database = Ucs2At(msg, 68);
        if (database.Length == 0) database = "master";

        var w = new TokenWriter();
        w.EnvChange(1, database, "master");
        w.EnvChangeCollation(Collation);
        w.EnvChange(2, "us_english", "");
        w.LoginAck(m_tdsVersion);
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

    void Rpc(byte[] msg)
    {
        var r = new TdsReader(msg, SkipAllHeaders(msg));
        var w = new TokenWriter();
        while (!r.End)
        {
            string proc;
            ushort nameLen = r.U16();
            if (nameLen == 0xFFFF)
            {
                ushort id = r.U16();
                proc = id == 10 ? "sp_executesql" : "procid " + id;
            }
            else proc = r.Ucs2(nameLen);
            r.U16();   // option flags
            var args = new List<(string name, object value)>();
            while (!r.End && r.Peek() != 0xFF && r.Peek() != 0xFE && r.Peek() != 0x80)
            {
                string name = r.Ucs2(r.U8());
                r.U8();   // status flags
                args.Add((name, r.TypedValue()));
            }
            bool more = !r.End;
            if (!r.End) r.U8();   // batch separator
            try
            {
                if (!proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) && !proc.Equals("sys.sp_executesql", StringComparison.OrdinalIgnoreCase))
                    throw new SqlError(2812, "Could not find stored procedure '" + proc + "'.", new List<StatementResult>());
                var parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                string[] declared = args.Count > 1 && args[1].value is string decl ? DeclaredNames(decl) : Array.Empty<string>();
                for (int i = 2; i < args.Count; i++)
                {
                    string name = args[i].name.Length > 0 ? args[i].name : i - 2 < declared.Length ? declared[i - 2] : "@P" + (i - 1);
                    parameters[name.StartsWith('@') ? name : "@" + name] = args[i].value;
                }
                var results = m_engine.Execute((string)args[0].value ?? "", parameters);
                foreach (var res in results) w.Result(res, 0xFF, true);
                w.ReturnStatus(0);
                w.Done(more ? (ushort)0x0001 : (ushort)0, 0, 0, 0xFE);
            }
            catch (SqlError e)
            {
                foreach (var res in e.Done) w.Result(res, 0xFF, true);
                w.Error(e.Number, e.Message);
                w.ReturnStatus(1);
                w.Done((ushort)(0x0002 | (more ? 0x0001 : 0)), 0, 0, 0xFE);
            }
        }
        Send(w);
    }

    static string[] DeclaredNames(string decl) =>
        decl.Split(',').Select(p => p.Trim().Split(' ', '\t')[0]).Where(p => p.StartsWith('@')).ToArray();
}

/// <summary>Reads RPC parameter values: TYPE_INFO followed by the value.</summary>
sealed class TdsReader
{
    readonly byte[] b;
    int p;
    public TdsReader(byte[] buf, int pos) { b = buf; p = pos; }
    public bool End => p >= b.Length;
    public byte Peek() => b[p];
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
            case 0x1F: return null;
            case 0x30: return (byte)U8();
            case 0x32: return U8() != 0;
            case 0x34: return (short)U16();
            case 0x38: return (int)U32();
            case 0x7F: return (long)U64();
            case 0x3B: return BitConverter.Int32BitsToSingle((int)U32());
            case 0x3E: return BitConverter.Int64BitsToDouble((long)U64());
            case 0x3D: return DateTimeValue(8);
            case 0x3A: return DateTimeValue(4);
            case 0x3C: return MoneyValue(8);
            case 0x7A: return MoneyValue(4);
            case 0x24: case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F:
            {
                U8();   // max length
                int len = U8();
                if (len == 0) return null;
                switch (type)
                {
                    case 0x24: return new Guid(Bytes(16));
                    case 0x68: return U8() != 0;
                    case 0x26: return len == 1 ? (object)(byte)U8() : len == 2 ? (short)U16() : len == 4 ? (int)U32() : (long)U64();
                    case 0x6D: return len == 4 ? (object)BitConverter.Int32BitsToSingle((int)U32()) : BitConverter.Int64BitsToDouble((long)U64());
                    case 0x6E: return MoneyValue(len);
                    default: return DateTimeValue(len);
                }
            }
            case 0x37: case 0x3F: case 0x6A: case 0x6C:
            {
                U8(); U8();   // max length, precision
                int scale = U8();
                int len = U8();
                if (len == 0) return null;
                bool positive = U8() == 1;
                var mag = new BigInteger(Bytes(len - 1), isUnsigned: true);
                decimal d = (decimal)mag / (decimal)BigInteger.Pow(10, scale);
                return positive ? d : -d;
            }
            case 0x28:
            {
                int len = U8();
                if (len == 0) return null;
                return DateTime.MinValue.AddDays(U24());
            }
            case 0x29: case 0x2A: case 0x2B:
            {
                int scale = U8();
                int len = U8();
                if (len == 0) return null;
                int timeLen = type == 0x29 ? len : type == 0x2A ? len - 3 : len - 5;
                var tb = new byte[8];
                Array.Copy(Bytes(timeLen), tb, timeLen);
                long units = BitConverter.ToInt64(tb);
                var time = TimeSpan.FromTicks(units * (long)Math.Pow(10, 7 - scale));
                if (type == 0x29) return time.ToString(@"hh\:mm\:ss\.fffffff", CultureInfo.InvariantCulture);
                var dt = DateTime.MinValue.AddDays(U24()).Add(time);
                if (type == 0x2B)
                {
                    U16();   // offset: the value itself is UTC
                    dt = DateTime.SpecifyKind(dt, DateTimeKind.Utc).ToLocalTime();
                }
                return dt;
            }
            case 0x2F: case 0x27: case 0x2D: case 0x25:
            {
                U8();
                int len = U8();
                var data = Bytes(len);
                return type == 0x2D || type == 0x25 ? data : Encoding.Latin1.GetString(data);
            }
            case 0xA5: case 0xAD: case 0xA7: case 0xAF: case 0xE7: case 0xEF:
            {
                int max = U16();
                if (type == 0xA7 || type == 0xAF || type == 0xE7 || type == 0xEF) Bytes(5);   // collation
                byte[] data;
                if (max == 0xFFFF) data = Plp();
                else
                {
                    int len = U16();
                    data = len == 0xFFFF ? null : Bytes(len);
                }
                if (data == null) return null;
                if (type == 0xE7 || type == 0xEF) return Encoding.Unicode.GetString(data);
                if (type == 0xA7 || type == 0xAF) return Encoding.Latin1.GetString(data);
                return data;
            }
            case 0x23: case 0x63: case 0x22:
            {
                U32();   // max length
                if (type != 0x22) Bytes(5);   // collation
                uint len = U32();
                if (len == 0xFFFFFFFF) return null;
                var data = Bytes((int)len);
                return type == 0x63 ? Encoding.Unicode.GetString(data) : type == 0x23 ? Encoding.Latin1.GetString(data) : data;
            }
            default:
                throw new InvalidDataException("The stand-in does not read parameters of TDS type 0x" + type.ToString("X2") + ".");
        }
    }

    int U24() { int v = b[p] | (b[p + 1] << 8) | (b[p + 2] << 16); p += 3; return v; }

    byte[] Plp()
    {
        ulong total = U64();
        if (total == 0xFFFFFFFFFFFFFFFF) return null;
        var ms = new MemoryStream();
        while (true)
        {
            uint chunk = U32();
            if (chunk == 0) break;
            ms.Write(Bytes((int)chunk));
        }
        return ms.ToArray();
    }

    DateTime DateTimeValue(int len)
    {
        if (len == 4)
        {
            int days4 = U16(), minutes = U16();
            return new DateTime(1900, 1, 1).AddDays(days4).AddMinutes(minutes);
        }
        int days = (int)U32();
        uint ticks = U32();
        return new DateTime(1900, 1, 1).AddDays(days).AddMilliseconds(Math.Round(ticks * 10 / 3.0));
    }

    decimal MoneyValue(int len)
    {
        long v = len == 4 ? (int)U32() : ((long)(int)U32() << 32) | U32();
        return v / 10000m;
    }
}

/// <summary>Builds a token stream: ENVCHANGE, LOGINACK, COLMETADATA, ROW, DONE*, RETURNSTATUS, ERROR.</summary>
sealed class TokenWriter
{
    readonly MemoryStream m = new();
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

    public TokenWriter EnvChangeCollation(byte[] collation)
    {
        WithLength(0xE3, w => { w.U8(7); w.U8(collation.Length); w.m.Write(collation); w.U8(0); });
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
            bool[] plp = ColMetadata(r);
            foreach (var row in r.Rows)
            {
                U8(0xD1);
                for (int i = 0; i < row.Length; i++) Value(r.Columns[i].Type, row[i], plp[i]);
            }
            curCmd = 0xC1;
        }
        if (r.RowsAffected >= 0) status |= 0x0010;
        Done(status, curCmd, r.RowsAffected >= 0 ? (ulong)r.RowsAffected : 0, doneToken);
    }

    bool[] ColMetadata(StatementResult r)
    {
        var plp = new bool[r.Columns.Count];
        U8(0x81); U16(r.Columns.Count);
        for (int i = 0; i < r.Columns.Count; i++)
        {
            var c = r.Columns[i];
            U32(0);          // user type
            U16(0x0001);     // nullable
            switch (c.Type)
            {
                case ColType.Guid: U8(0x24); U8(16); break;
                case ColType.TinyInt: U8(0x26); U8(1); break;
                case ColType.SmallInt: U8(0x26); U8(2); break;
                case ColType.Int: U8(0x26); U8(4); break;
                case ColType.BigInt: U8(0x26); U8(8); break;
                case ColType.Bit: U8(0x68); U8(1); break;
                case ColType.Real: U8(0x6D); U8(4); break;
                case ColType.Float: U8(0x6D); U8(8); break;
                case ColType.DateTime: U8(0x6F); U8(8); break;
                case ColType.VarBinary:
                    plp[i] = r.Rows.Any(x => x[i] is byte[] b && b.Length > 8000);
                    U8(0xA5); U16(plp[i] ? 0xFFFF : 8000);
                    break;
                default:
                    plp[i] = r.Rows.Any(x => x[i] is string s && s.Length > 4000);
                    U8(0xE7); U16(plp[i] ? 0xFFFF : 8000); m.Write(Collation);
                    break;
            }
            BVarChar(c.Name ?? "");
        }
        return plp;
    }

    void Value(ColType type, object v, bool plp)
    {
        switch (type)
        {
            case ColType.Guid:
                if (v == null) { U8(0); return; }
                U8(16); m.Write(((Guid)v).ToByteArray());
                return;
            case ColType.TinyInt: case ColType.SmallInt: case ColType.Int: case ColType.BigInt:
            {
                if (v == null) { U8(0); return; }
                long l = Convert.ToInt64(v);
                int len = type == ColType.TinyInt ? 1 : type == ColType.SmallInt ? 2 : type == ColType.Int ? 4 : 8;
                U8(len);
                for (int i = 0; i < len; i++) U8((int)(l >> (8 * i)));
                return;
            }
            case ColType.Bit:
                if (v == null) { U8(0); return; }
                U8(1); U8((bool)v ? 1 : 0);
                return;
            case ColType.Real:
                if (v == null) { U8(0); return; }
                U8(4); U32((uint)BitConverter.SingleToInt32Bits((float)v));
                return;
            case ColType.Float:
                if (v == null) { U8(0); return; }
                U8(8); U64((ulong)BitConverter.DoubleToInt64Bits((double)v));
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
                byte[] data = v == null ? null : v is byte[] b ? b : Encoding.Unicode.GetBytes((string)v);
                if (plp)
                {
                    if (data == null) { U64(0xFFFFFFFFFFFFFFFF); return; }
                    U64((ulong)data.Length);
                    if (data.Length > 0) { U32((uint)data.Length); m.Write(data); }
                    U32(0);
                    return;
                }
                if (data == null) { U16(0xFFFF); return; }
                U16(data.Length); m.Write(data);
                return;
            }
        }
    }
}
