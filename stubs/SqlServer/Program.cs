// Stand-in for SQL Server, which cannot be had here: a small TDS 7.4 server for the SqlClient that
// Mono ships. It answers PRELOGIN (no encryption), LOGIN7, SQL batches, RPC sp_executesql and
// transaction-manager requests, and hands every statement to SQLite after rewriting the T-SQL that
// the web app sends and SQLite will not take. Every row it returns comes from SQLite.
// Usage: SqlServer <port> <database file> <schema .sql file>
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

var port = int.Parse(args[0]);
var dbFile = Path.GetFullPath(args[1]);
// Unlike SQL Server, the database does not persist: it is deleted and rebuilt from the schema file
// on every start.
foreach (var f in new[] { dbFile, dbFile + "-wal", dbFile + "-shm" }) File.Delete(f);
using (var init = Tds.Open(dbFile))
{
    var cmd = init.CreateCommand();
    cmd.CommandText = "PRAGMA journal_mode=WAL;" + File.ReadAllText(args[2]);
    cmd.ExecuteNonQuery();
}
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"SQL Server stand-in on 127.0.0.1:{port}, database {dbFile}");
while (true)
{
    var client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() => new Tds(client, dbFile).Serve());
}

class Tds
{
    const byte Batch = 1, Rpc = 3, TabularResult = 4, Attention = 6, Login7 = 0x10, TransactionManager = 0x0E, PreLogin = 0x12;
    const int PacketSize = 4096;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    static readonly bool Log = Environment.GetEnvironmentVariable("TDS_LOG") == "1";

    readonly TcpClient client;
    readonly NetworkStream stream;
    readonly SqliteConnection db;
    SqliteTransaction tran;
    long tranId;

    public Tds(TcpClient client, string dbFile)
    {
        this.client = client;
        stream = client.GetStream();
        db = Open(dbFile);
    }

    public static SqliteConnection Open(string file)
    {
        var c = new SqliteConnection("Data Source=" + file + ";Default Timeout=30");
        c.Open();
        // EF6 asks serverproperty('EngineEdition') once to tell SQL Server from Azure: 3 is Enterprise.
        c.CreateFunction("serverproperty", (string name) => name == "EngineEdition" ? (object)3L : null);
        return c;
    }

    public void Serve()
    {
        try
        {
            while (true)
            {
                var (type, msg) = ReadMessage();
                if (msg == null) break;
                var output = new MemoryStream();
                var w = new BinaryWriter(output, Encoding.Unicode);
                switch (type)
                {
                    case PreLogin: WritePreLogin(w); break;
                    // The login is never checked: any user name and password are accepted, unlike
                    // SQL Server.
                    case Login7: WriteLogin(w); break;
                    case Batch: RunSql(w, Encoding.Unicode.GetString(msg, SkipHeaders(msg), msg.Length - SkipHeaders(msg)), new List<SqliteParameter>(), false); break;
                    case Rpc: RunRpc(w, msg); break;
                    case TransactionManager: RunTransaction(w, msg); break;
                    // An attention is only acknowledged; each message is answered before the next
                    // is read, so no statement is left to cancel.
                    case Attention: Done(w, 0xFD, 0x20, 0, null); break;
                    default: Error(w, "Unsupported TDS packet type " + type); Done(w, 0xFD, 2, 0, null); break;
                }
                Send(output.ToArray());
            }
        }
        catch (IOException) { }
        catch (Exception e) { Console.Error.WriteLine(e); }
        finally { tran?.Dispose(); db.Dispose(); client.Dispose(); }
    }

    (byte, byte[]) ReadMessage()
    {
        var body = new MemoryStream();
        byte type = 0;
        var header = new byte[8];
        while (true)
        {
            if (!ReadExactly(header)) return (0, null);
            type = header[0];
            var payload = new byte[((header[2] << 8) | header[3]) - 8];
            if (!ReadExactly(payload)) return (0, null);
            body.Write(payload);
            if ((header[1] & 1) != 0) return (type, body.ToArray());
        }
    }

    bool ReadExactly(byte[] buffer)
    {
        for (int read = 0, n; read < buffer.Length; read += n)
            if ((n = stream.Read(buffer, read, buffer.Length - read)) == 0) return false;
        return true;
    }

    void Send(byte[] data)
    {
        byte packetId = 1;
        for (int offset = 0; offset < data.Length || offset == 0; offset += PacketSize - 8)
        {
            int len = Math.Min(PacketSize - 8, data.Length - offset);
            bool last = offset + len >= data.Length;
            var packet = new byte[len + 8];
            packet[0] = TabularResult;
            packet[1] = (byte)(last ? 1 : 0);
            packet[2] = (byte)((len + 8) >> 8);
            packet[3] = (byte)(len + 8);
            packet[6] = packetId++;
            Array.Copy(data, offset, packet, 8, len);
            stream.Write(packet);
            if (last) break;
        }
    }

    static int SkipHeaders(byte[] msg) => msg.Length >= 4 ? BitConverter.ToInt32(msg, 0) : 0;

    static void WritePreLogin(BinaryWriter w)
    {
        // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS, terminator; then the data.
        byte[] data = { 11, 0, 0x08, 0x34, 0, 0, 2, 0, 0, 0, 0, 0, 0 };
        var options = new (byte token, int len)[] { (0, 6), (1, 1), (2, 1), (3, 4), (4, 1) };
        int offset = options.Length * 5 + 1;
        foreach (var (token, len) in options)
        {
            w.Write(token); w.Write((byte)(offset >> 8)); w.Write((byte)offset); w.Write((byte)0); w.Write((byte)len);
            offset += len;
        }
        w.Write((byte)0xFF);
        w.Write(data);
    }

    static void WriteLogin(BinaryWriter w)
    {
        // The database is always reported as master, whatever the login asked for, and every
        // connection opens the same SQLite file.
        EnvChange(w, 1, BVarChar("TMS"), BVarChar("master"));
        EnvChange(w, 7, BVarByte(Collation), BVarByte(new byte[0]));
        EnvChange(w, 4, BVarChar(PacketSize.ToString()), BVarChar(PacketSize.ToString()));
        var ack = new MemoryStream();
        var a = new BinaryWriter(ack, Encoding.Unicode);
        a.Write((byte)1);
        a.Write(new byte[] { 0x74, 0, 0, 4 });
        a.Write(BVarChar("Microsoft SQL Server"));
        a.Write(new byte[] { 11, 0, 0x08, 0x34 });
        w.Write((byte)0xAD); w.Write((ushort)ack.Length); w.Write(ack.ToArray());
        Done(w, 0xFD, 0, 0, null);
    }

    static byte[] BVarChar(string s) => new[] { (byte)s.Length }.Concat(Encoding.Unicode.GetBytes(s)).ToArray();
    static byte[] BVarByte(byte[] b) => new[] { (byte)b.Length }.Concat(b).ToArray();

    static void EnvChange(BinaryWriter w, byte type, byte[] newValue, byte[] oldValue)
    {
        w.Write((byte)0xE3); w.Write((ushort)(1 + newValue.Length + oldValue.Length));
        w.Write(type); w.Write(newValue); w.Write(oldValue);
    }

    static void Done(BinaryWriter w, byte token, ushort status, long count, int? cmd)
    {
        w.Write(token); w.Write(status); w.Write((ushort)(cmd ?? 0xC1)); w.Write(count);
    }

    static void Error(BinaryWriter w, string message)
    {
        var body = new MemoryStream();
        var b = new BinaryWriter(body, Encoding.Unicode);
        b.Write(50000); b.Write((byte)1); b.Write((byte)16);
        b.Write((ushort)message.Length); b.Write(Encoding.Unicode.GetBytes(message));
        b.Write(BVarChar("TMS")); b.Write((byte)0); b.Write(1);
        w.Write((byte)0xAA); w.Write((ushort)body.Length); w.Write(body.ToArray());
    }

    void RunTransaction(BinaryWriter w, byte[] msg)
    {
        int request = BitConverter.ToUInt16(msg, SkipHeaders(msg));
        var descriptor = BitConverter.GetBytes(tranId);
        // Only begin (5), commit (7) and rollback (8) act; the requested isolation level and any
        // other request are not read and just get a DONE.
        if (request == 5)
        {
            tran = db.BeginTransaction();
            descriptor = BitConverter.GetBytes(++tranId);
            EnvChange(w, 8, BVarByte(descriptor), BVarByte(new byte[0]));
        }
        else if (request == 7 || request == 8)
        {
            if (request == 7) tran?.Commit(); else tran?.Rollback();
            tran?.Dispose();
            tran = null;
            EnvChange(w, (byte)(request == 7 ? 9 : 10), BVarByte(new byte[0]), BVarByte(descriptor));
        }
        Done(w, 0xFD, 0, 0, null);
    }

    void RunRpc(BinaryWriter w, byte[] msg)
    {
        var r = new BinaryReader(new MemoryStream(msg), Encoding.Unicode);
        r.BaseStream.Position = SkipHeaders(msg);
        int nameLen = r.ReadUInt16();
        string proc = nameLen == 0xFFFF ? "#" + r.ReadUInt16() : Encoding.Unicode.GetString(r.ReadBytes(nameLen * 2));
        r.ReadUInt16();
        var values = new List<(string, object)>();
        while (r.BaseStream.Position < r.BaseStream.Length)
        {
            var name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
            r.ReadByte();
            values.Add((name, ReadValue(r)));
        }
        // Only sp_executesql, by name or as procedure id 10, is run; any other stored procedure,
        // which SQL Server would run, gets an error.
        if (proc != "#10" && !proc.EndsWith("sp_executesql", StringComparison.OrdinalIgnoreCase))
        {
            Error(w, "Unsupported procedure " + proc);
            Done(w, 0xFE, 2, 0, 0xE0);
            return;
        }
        // The declaration list in the second parameter is not read; each value's type comes from
        // its TDS type instead.
        var parameters = values.Skip(2).Select(v => new SqliteParameter(v.Item1, v.Item2 ?? DBNull.Value)).ToList();
        RunSql(w, (string)values[0].Item2, parameters, true);
    }

    static object ReadValue(BinaryReader r)
    {
        byte type = r.ReadByte();
        switch (type)
        {
            case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x6E: case 0x24:
            {
                r.ReadByte();
                int len = r.ReadByte();
                if (len == 0) return null;
                var b = r.ReadBytes(len);
                switch (type)
                {
                    case 0x26: return len == 1 ? b[0] : len == 2 ? BitConverter.ToInt16(b) : len == 4 ? BitConverter.ToInt32(b) : BitConverter.ToInt64(b);
                    case 0x68: return b[0] != 0 ? 1L : 0L;
                    case 0x6D: return len == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b);
                    case 0x6F: return DateText(len == 4
                        ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b)).AddMinutes(BitConverter.ToUInt16(b, 2))
                        : new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b)).AddMilliseconds(BitConverter.ToUInt32(b, 4) * 10 / 3.0));
                    case 0x6E: return (len == 4 ? BitConverter.ToInt32(b) : ((long)BitConverter.ToInt32(b) << 32) | BitConverter.ToUInt32(b, 4)) / 10000.0;
                    default: return new Guid(b).ToString().ToUpperInvariant();
                }
            }
            case 0x6A: case 0x6C:
            {
                r.ReadByte(); r.ReadByte(); int scale = r.ReadByte();
                int len = r.ReadByte();
                if (len == 0) return null;
                int sign = r.ReadByte();
                var mag = new System.Numerics.BigInteger(r.ReadBytes(len - 1), isUnsigned: true);
                // Decimal and numeric values become doubles here, so digits beyond double
                // precision are lost, unlike SQL Server's exact decimals.
                return (double)(sign == 1 ? mag : -mag) / Math.Pow(10, scale);
            }
            case 0x28: case 0x29: case 0x2A: case 0x2B:
            {
                int scale = type == 0x28 ? 0 : r.ReadByte();
                int len = r.ReadByte();
                if (len == 0) return null;
                var b = r.ReadBytes(len);
                int timeLen = type == 0x28 ? 0 : scale <= 2 ? 3 : scale <= 4 ? 4 : 5;
                long time = 0;
                for (int i = timeLen - 1; i >= 0; i--) time = (time << 8) | b[i];
                if (type == 0x29) return DateText(new DateTime(1900, 1, 1).AddTicks(time * (long)Math.Pow(10, 7 - scale)));
                int days = b[timeLen] | (b[timeLen + 1] << 8) | (b[timeLen + 2] << 16);
                return DateText(new DateTime(1, 1, 1).AddDays(days).AddTicks(time * (long)Math.Pow(10, 7 - scale)));
            }
            case 0xE7: case 0xA7: case 0xEF: case 0xAF: case 0xA5: case 0xAD:
            {
                bool text = type != 0xA5 && type != 0xAD;
                int max = r.ReadUInt16();
                if (text) r.ReadBytes(5);
                byte[] data;
                if (max == 0xFFFF)
                {
                    ulong total = r.ReadUInt64();
                    if (total == ulong.MaxValue) return null;
                    var ms = new MemoryStream();
                    for (int chunk; (chunk = r.ReadInt32()) != 0;) ms.Write(r.ReadBytes(chunk));
                    data = ms.ToArray();
                }
                else
                {
                    int len = r.ReadUInt16();
                    if (len == 0xFFFF) return null;
                    data = r.ReadBytes(len);
                }
                return !text ? data : type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(data) : Encoding.Latin1.GetString(data);
            }
            case 0x63: case 0x23: case 0x22:
            {
                r.ReadInt32();
                if (type != 0x22) r.ReadBytes(5);
                int len = r.ReadInt32();
                if (len == -1) return null;
                var data = r.ReadBytes(len);
                return type == 0x63 ? Encoding.Unicode.GetString(data) : type == 0x23 ? Encoding.Latin1.GetString(data) : (object)data;
            }
            default: throw new NotSupportedException("TDS parameter type 0x" + type.ToString("X2"));
        }
    }

    static string DateText(DateTime d) => d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);

    void RunSql(BinaryWriter w, string sql, List<SqliteParameter> parameters, bool rpc)
    {
        byte doneToken = rpc ? (byte)0xFF : (byte)0xFD;
        string sqlite = TSql.ToSqlite(sql);
        if (Log) Console.WriteLine("SQL> " + sql.Replace("\n", " ") + "\n  => " + sqlite.Replace("\n", " "));
        try
        {
            var results = new MemoryStream();
            var rw = new BinaryWriter(results, Encoding.Unicode);
            int affected = 0;
            if (sqlite.Trim().Length > 0)
            {
                using var cmd = db.CreateCommand();
                cmd.Transaction = tran;
                cmd.CommandText = sqlite;
                foreach (var p in parameters)
                    if (Regex.IsMatch(sqlite, Regex.Escape(p.ParameterName) + @"\b", RegexOptions.IgnoreCase))
                        cmd.Parameters.Add(p);
                using var reader = cmd.ExecuteReader();
                do
                {
                    if (reader.FieldCount == 0) continue;
                    WriteResultSet(rw, reader);
                    Done(rw, doneToken, 0x10 | 0x01, rowsWritten, 0xC1);
                } while (reader.NextResult());
                affected = reader.RecordsAffected;
            }
            w.Write(results.ToArray());
            if (affected >= 0) Done(w, doneToken, 0x11, affected, 0xC3);
            // The return status is always 0, and no output parameter values are sent back.
            if (rpc) { w.Write((byte)0x79); w.Write(0); Done(w, 0xFE, 0, 0, 0xE0); }
            else Done(w, 0xFD, 0, 0, null);
        }
        catch (SqliteException e)
        {
            if (Log) Console.WriteLine("ERR> " + e.Message);
            Error(w, e.Message);
            Done(w, rpc ? (byte)0xFE : (byte)0xFD, 2, 0, null);
        }
    }

    long rowsWritten;

    enum Kind { Int, BigInt, Bit, Float, Date, Text, Binary }

    void WriteResultSet(BinaryWriter w, SqliteDataReader reader)
    {
        int n = reader.FieldCount;
        // Declared types of table columns; INTEGER, REAL, TEXT and BLOB mean an expression, typed by its values.
        var decls = Enumerable.Range(0, n).Select(i => (reader.GetDataTypeName(i) ?? "").ToUpperInvariant())
            .Select(d => d == "INTEGER" || d == "REAL" || d == "TEXT" || d == "BLOB" ? "" : d).ToArray();
        var rows = new List<object[]>();
        while (reader.Read())
        {
            var row = new object[n];
            for (int i = 0; i < n; i++) row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
            rows.Add(row);
        }
        var kinds = new Kind[n];
        for (int i = 0; i < n; i++)
        {
            string decl = decls[i];
            var values = rows.Select(r => r[i]).Where(v => v != null).ToList();
            // Column types come from the SQLite declared type or from the values, not from a T-SQL
            // schema, so an expression column may change type from one result to the next.
            kinds[i] = decl.Contains("BIT") || decl.Contains("BOOL") ? Kind.Bit
                : decl.Contains("BIGINT") ? Kind.BigInt
                : decl.Contains("INT") ? Kind.Int
                : decl.Contains("DATE") || decl.Contains("TIME") ? Kind.Date
                : decl.Contains("CHAR") || decl.Contains("TEXT") ? Kind.Text
                : decl.Contains("REAL") || decl.Contains("FLOA") || decl.Contains("DOUB") || decl.Contains("DEC") || decl.Contains("NUM") ? Kind.Float
                : values.Count == 0 ? Kind.Text
                : values.All(v => v is long) ? (values.All(v => (long)v >= int.MinValue && (long)v <= int.MaxValue) ? Kind.Int : Kind.BigInt)
                : values.All(v => v is long || v is double) ? Kind.Float
                : values.All(v => v is byte[]) ? Kind.Binary
                : Kind.Text;
        }
        w.Write((byte)0x81); w.Write((ushort)n);
        for (int i = 0; i < n; i++)
        {
            w.Write(0); w.Write((ushort)0x09);
            // All text columns go out as nvarchar(max), all dates as 8-byte datetime and all
            // decimals as float, whatever the table declared.
            switch (kinds[i])
            {
                case Kind.Int: w.Write((byte)0x26); w.Write((byte)4); break;
                case Kind.BigInt: w.Write((byte)0x26); w.Write((byte)8); break;
                case Kind.Bit: w.Write((byte)0x68); w.Write((byte)1); break;
                case Kind.Float: w.Write((byte)0x6D); w.Write((byte)8); break;
                case Kind.Date: w.Write((byte)0x6F); w.Write((byte)8); break;
                case Kind.Text: w.Write((byte)0xE7); w.Write((ushort)0xFFFF); w.Write(Collation); break;
                case Kind.Binary: w.Write((byte)0xA5); w.Write((ushort)0xFFFF); break;
            }
            w.Write(BVarChar(reader.GetName(i)));
        }
        foreach (var row in rows)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < n; i++) WriteValue(w, kinds[i], row[i]);
        }
        rowsWritten = rows.Count;
    }

    static void WriteValue(BinaryWriter w, Kind kind, object v)
    {
        if (kind == Kind.Text || kind == Kind.Binary)
        {
            if (v == null) { w.Write(ulong.MaxValue); return; }
            var data = kind == Kind.Binary ? (byte[])v : Encoding.Unicode.GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture));
            w.Write((ulong)data.Length);
            if (data.Length > 0) { w.Write(data.Length); w.Write(data); }
            w.Write(0);
            return;
        }
        if (v == null || (kind == Kind.Date && !TryDate(v, out _))) { w.Write((byte)0); return; }
        switch (kind)
        {
            case Kind.Int: w.Write((byte)4); w.Write(Convert.ToInt32(v)); break;
            case Kind.BigInt: w.Write((byte)8); w.Write(Convert.ToInt64(v)); break;
            case Kind.Bit: w.Write((byte)1); w.Write((byte)(Convert.ToInt64(v) != 0 ? 1 : 0)); break;
            case Kind.Float: w.Write((byte)8); w.Write(Convert.ToDouble(v, CultureInfo.InvariantCulture)); break;
            case Kind.Date:
                TryDate(v, out var d);
                var time = d - d.Date;
                w.Write((byte)8); w.Write((int)(d.Date - new DateTime(1900, 1, 1)).TotalDays); w.Write((uint)Math.Round(time.TotalMilliseconds * 0.3));
                break;
        }
    }

    static bool TryDate(object v, out DateTime d) =>
        DateTime.TryParse(Convert.ToString(v, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.None, out d);
}
