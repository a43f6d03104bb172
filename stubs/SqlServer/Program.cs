// SQL Server stand-in for ZAdmin: no registry serves SQL Server, so this small TCP server speaks as much of
// the TDS protocol (7.4) as Mono's System.Data.SqlClient uses for this project, and hands each statement to
// SQLite (Microsoft.Data.Sqlite), which does the real work, after rewriting the T-SQL forms SQLite lacks.
// Each database named at login is one SQLite file in the data folder; text columns get the announced collation.
// Usage: dotnet run -- [port (1433)] [data folder (a temp folder)]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

static class Program
{
    public static string DataFolder;

    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
        DataFolder = Path.GetFullPath(args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "zadmin-sql"));
        Directory.CreateDirectory(DataFolder);
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("SQL Server stand-in on 127.0.0.1," + port + ", databases in " + DataFolder);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => new Session(client).Run()) { IsBackground = true }.Start();
        }
    }
}

/// <summary>One client connection: TDS messages in, SQLite statements run, TDS tokens out.</summary>
class Session
{
    const byte Batch = 1, Rpc = 3, Reply = 4, Attention = 6, Login = 16, PreLogin = 18;
    const ushort DoneMore = 1, DoneError = 2, DoneCount = 0x10, DoneAttn = 0x20;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    const int PacketSize = 4096;

    readonly TcpClient client;
    readonly NetworkStream stream;
    SqliteConnection db;

    public Session(TcpClient client)
    {
        this.client = client;
        stream = client.GetStream();
    }

    public void Run()
    {
        try
        {
            while (true)
            {
                byte type;
                byte[] message = ReadMessage(out type);
                if (message == null) break;
                switch (type)
                {
                    case PreLogin: Send(PreLoginAnswer()); break;
                    case Login: Send(LoginAnswer(message)); break;
                    case Batch: Send(Execute(Ucs2(message, AllHeadersLength(message)), new List<SqliteParameter>(), false)); break;
                    case Rpc: Send(ExecuteRpc(message)); break;
                    // A request runs to its end before the next message is read, so an attention
                    // only gets its acknowledging DONE here; unlike SQL Server, nothing is
                    // cancelled.
                    case Attention: Send(Done(new Tokens(), 0xFD, DoneAttn, 0, 0)); break;
                    default: Send(Done(new Tokens(), 0xFD, 0, 0, 0)); break;
                }
            }
        }
        catch (IOException) { }
        catch (Exception ex) { Console.Error.WriteLine(ex); }
        finally
        {
            if (db != null) db.Dispose();
            client.Close();
        }
    }

    byte[] ReadMessage(out byte type)
    {
        var message = new MemoryStream();
        type = 0;
        while (true)
        {
            byte[] header = ReadExactly(8);
            if (header == null) return null;
            type = header[0];
            byte[] body = ReadExactly(((header[2] << 8) | header[3]) - 8);
            if (body == null) return null;
            message.Write(body, 0, body.Length);
            if ((header[1] & 1) != 0) return message.ToArray();
        }
    }

    byte[] ReadExactly(int count)
    {
        var buffer = new byte[count];
        for (int read = 0; read < count;)
        {
            int n = stream.Read(buffer, read, count - read);
            if (n <= 0) return null;
            read += n;
        }
        return buffer;
    }

    void Send(Tokens tokens)
    {
        byte[] data = tokens.ToArray();
        int offset = 0;
        byte packetId = 1;
        do
        {
            int length = Math.Min(PacketSize - 8, data.Length - offset);
            bool last = offset + length >= data.Length;
            var packet = new byte[length + 8];
            packet[0] = Reply;
            packet[1] = (byte)(last ? 1 : 0);
            packet[2] = (byte)((length + 8) >> 8);
            packet[3] = (byte)(length + 8);
            packet[6] = packetId++;
            Array.Copy(data, offset, packet, 8, length);
            stream.Write(packet, 0, packet.Length);
            offset += length;
        } while (offset < data.Length);
    }

    static Tokens PreLoginAnswer()
    {
        // options: version, encryption (not supported), instance (ok), thread id, MARS (off)
        byte[][] values = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
        var t = new Tokens();
        int offset = values.Length * 5 + 1;
        for (int i = 0; i < values.Length; i++)
        {
            t.Byte((byte)i);
            t.Byte((byte)(offset >> 8)); t.Byte((byte)offset);
            t.Byte(0); t.Byte((byte)values[i].Length);
            offset += values[i].Length;
        }
        t.Byte(0xFF);
        foreach (byte[] v in values) t.Bytes(v);
        return t;
    }

    Tokens LoginAnswer(byte[] login)
    {
        // Only the database name is read from the login; the user name and password are never
        // checked, so any login succeeds, unlike SQL Server, which rejects bad credentials.
        string database = Ucs2(login, BitConverter.ToUInt16(login, 68), BitConverter.ToUInt16(login, 70) * 2);
        if (database.Length == 0) database = "master";
        // A database that does not exist yet is created as a new SQLite file, where SQL Server
        // fails the login for an unknown database.
        db = new SqliteConnection("Data Source=" + Path.Combine(Program.DataFolder, Path.GetFileName(database) + ".db"));
        db.Open();
        db.CreateCollation(Dialect.TextCollation, Dialect.CompareText);

        var t = new Tokens();
        var env = new Tokens();
        env.Byte(1); env.BVarChar(database); env.BVarChar("master");
        t.Byte(0xE3); t.UShort((ushort)env.Length); t.Bytes(env.ToArray());
        env = new Tokens();
        env.Byte(7); env.Byte((byte)Collation.Length); env.Bytes(Collation); env.Byte(0);
        t.Byte(0xE3); t.UShort((ushort)env.Length); t.Bytes(env.ToArray());
        env = new Tokens();
        env.Byte(4); env.BVarChar(PacketSize.ToString()); env.BVarChar(PacketSize.ToString());
        t.Byte(0xE3); t.UShort((ushort)env.Length); t.Bytes(env.ToArray());
        var ack = new Tokens();
        ack.Byte(1); ack.Bytes(new byte[] { 0x74, 0, 0, 4 }); ack.BVarChar("Microsoft SQL Server"); ack.Bytes(new byte[] { 15, 0, 0x07, 0xD0 });
        t.Byte(0xAD); t.UShort((ushort)ack.Length); t.Bytes(ack.ToArray());
        return Done(t, 0xFD, 0, 0, 0);
    }

    static int AllHeadersLength(byte[] message)
    {
        return BitConverter.ToInt32(message, 0);
    }

    /// <summary>An RPC call of sp_executesql: the statement, the parameter declarations, then the values.</summary>
    Tokens ExecuteRpc(byte[] message)
    {
        var r = new Reader(message, AllHeadersLength(message));
        int nameLength = r.UShort();
        // The procedure name or id is skipped without a check, so every RPC runs as sp_executesql
        // would: the first value is the statement and the second, the declarations, is dropped,
        // whereas SQL Server runs the procedure named.
        if (nameLength == 0xFFFF) r.UShort(); else r.Skip(nameLength * 2);
        r.UShort();
        var values = new List<KeyValuePair<string, object>>();
        while (!r.End)
        {
            string name = r.BVarChar();
            r.Byte();
            values.Add(new KeyValuePair<string, object>(name, r.TypedValue()));
        }
        var parameters = values.Skip(2).Select(v => new SqliteParameter("@" + v.Key.TrimStart('@').ToLowerInvariant(), v.Value)).ToList();
        return Execute(Convert.ToString(values[0].Value), parameters, true);
    }

    Tokens Execute(string sql, List<SqliteParameter> parameters, bool inProc)
    {
        var t = new Tokens();
        byte done = inProc ? (byte)0xFF : (byte)0xFD;
        try
        {
            using (var command = db.CreateCommand())
            {
                command.CommandText = Dialect.ToSqlite(sql);
                command.Parameters.AddRange(parameters);
                using (var reader = command.ExecuteReader())
                {
                    do
                    {
                        if (reader.FieldCount > 0) ResultSet(t, reader, done);
                    } while (reader.NextResult());
                    if (reader.RecordsAffected >= 0) Done(t, done, (ushort)(DoneMore | DoneCount), 0xC3, reader.RecordsAffected);
                }
            }
        }
        catch (Exception ex) when (ex is SqliteException || ex is FormatException || ex is InvalidOperationException)
        {
            t = new Tokens();
            var error = new Tokens();
            // Every failure goes out as error 50000, state 1, severity 16 with the SQLite message,
            // unlike SQL Server, which sends each error's own number.
            error.Int(50000); error.Byte(1); error.Byte(16); error.USVarChar(ex.Message);
            error.BVarChar("zadmin-sql"); error.BVarChar(""); error.Int(1);
            t.Byte(0xAA); t.UShort((ushort)error.Length); t.Bytes(error.ToArray());
            return Done(t, inProc ? (byte)0xFE : (byte)0xFD, DoneError, 0, 0);
        }
        return Done(t, inProc ? (byte)0xFE : (byte)0xFD, 0, 0, 0);
    }

    /// <summary>COLMETADATA, ROWs and DONE of one result; the column types come from the declared types, else from the values.</summary>
    static void ResultSet(Tokens t, SqliteDataReader reader, byte done)
    {
        var rows = new List<object[]>();
        while (reader.Read())
        {
            var row = new object[reader.FieldCount];
            reader.GetValues(row);
            rows.Add(row);
        }
        var types = new char[reader.FieldCount];
        t.Byte(0x81); t.UShort((ushort)reader.FieldCount);
        for (int i = 0; i < reader.FieldCount; i++)
        {
            types[i] = ColumnType(reader, i, rows);
            // User type 0 and flags 1 mark every column as nullable, whereas SQL Server reports
            // NOT NULL columns as not nullable.
            t.Int(0); t.UShort(1);
            switch (types[i])
            {
                case 'i': t.Byte(0x26); t.Byte(4); break;
                case 'l': t.Byte(0x26); t.Byte(8); break;
                case 'b': t.Byte(0x68); t.Byte(1); break;
                case 'f': t.Byte(0x6D); t.Byte(8); break;
                case 'd': t.Byte(0x6F); t.Byte(8); break;
                default: t.Byte(0xE7); t.UShort(0xFFFF); t.Bytes(Collation); break;
            }
            t.BVarChar(reader.GetName(i));
        }
        foreach (object[] row in rows)
        {
            t.Byte(0xD1);
            for (int i = 0; i < row.Length; i++) t.Value(types[i], row[i]);
        }
        Done(t, done, (ushort)(DoneMore | DoneCount), 0xC1, rows.Count);
    }

    static char ColumnType(SqliteDataReader reader, int i, List<object[]> rows)
    {
        string declared = "";
        try { declared = reader.GetDataTypeName(i).ToLowerInvariant(); } catch (InvalidOperationException) { }
        if (declared.Contains("char") || declared.Contains("text")) return 's';
        if (declared == "bit") return 'b';
        if (declared.StartsWith("date")) return 'd';
        if (declared == "bigint") return 'l';
        if (declared.Contains("int")) return 'i';
        if (declared == "float" || declared == "real") return 'f';
        var values = rows.Select(r => r[i]).Where(v => v != DBNull.Value).ToList();
        if (values.Count > 0 && values.All(v => v is long)) return values.All(v => (long)v >= int.MinValue && (long)v <= int.MaxValue) ? 'i' : 'l';
        if (values.Count > 0 && values.All(v => v is long || v is double)) return 'f';
        return 's';
    }

    static Tokens Done(Tokens t, byte token, ushort status, ushort command, long count)
    {
        t.Byte(token); t.UShort(status); t.UShort(command); t.Long(count);
        return t;
    }

    static string Ucs2(byte[] data, int offset, int length = -1)
    {
        return Encoding.Unicode.GetString(data, offset, length < 0 ? data.Length - offset : length);
    }
}

/// <summary>Rewrites the T-SQL forms that ZAdmin sends and SQLite lacks; string literals are left as they are.</summary>
static class Dialect
{
    static readonly Regex DropIfExists = new Regex(@"IF\s+EXISTS\s*\(.*?OBJECT_ID\s*\(\s*N?'\[?([^'\]]*)\]?'\s*\).*?\)\s*\)\s*DROP\s+TABLE\s+", RegexOptions.IgnoreCase | RegexOptions.Singleline);
    static readonly Regex Literal = new Regex(@"N?'(?:[^']|'')*'");
    static readonly Regex Identity = new Regex(@"\[?int\]?\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)(\s+NOT\s+NULL)?(\s+PRIMARY\s+KEY)?", RegexOptions.IgnoreCase);
    static readonly Regex Parameter = new Regex(@"@\w+");
    static readonly Regex Using = new Regex(@"(?<![\w@\[""])using\b", RegexOptions.IgnoreCase);
    static readonly Regex Max = new Regex(@"\(\s*max\s*\)", RegexOptions.IgnoreCase);
    static readonly Regex Top = new Regex(@"\bSELECT\s+TOP\s+(\d+)\s+", RegexOptions.IgnoreCase);
    static readonly Regex TextColumn = new Regex(@"(?<=[(,]\s*(\[[^\]]*\]|\w+)\s+)\[?(n?(var)?char|n?text)\b\]?(\s*\(\s*\d+\s*\))?", RegexOptions.IgnoreCase);

    /// <summary>The collation the stand-in announces, SQL_Latin1_General_CP1_CI_AS: text compares without regard to case or trailing blanks.</summary>
    public const string TextCollation = "SQL_Latin1_General_CP1_CI_AS";

    public static int CompareText(string x, string y)
    {
        return string.Compare(x.TrimEnd(' '), y.TrimEnd(' '), CultureInfo.InvariantCulture, CompareOptions.IgnoreCase);
    }

    public static string ToSqlite(string sql)
    {
        sql = DropIfExists.Replace(sql, "DROP TABLE IF EXISTS ");
        var result = new StringBuilder();
        int at = 0;
        foreach (Match literal in Literal.Matches(sql))
        {
            result.Append(Code(sql.Substring(at, literal.Index - at)));
            result.Append(literal.Value.TrimStart('N'));
            at = literal.Index + literal.Length;
        }
        result.Append(Code(sql.Substring(at)));
        string text = result.ToString().Trim().TrimEnd(';');
        Match top = Top.Match(text);
        // Only the first TOP n is rewritten, and its LIMIT goes on the end of the whole statement,
        // so a TOP in a subquery or a later SELECT does not limit that SELECT as SQL Server would.
        if (top.Success) text = Top.Replace(text, "SELECT ", 1) + " LIMIT " + top.Groups[1].Value;
        return text;
    }

    static string Code(string code)
    {
        // The seed and increment are dropped and SQLite numbers the rows by 1 from 1, whereas SQL
        // Server follows the declared IDENTITY(seed, increment).
        code = Identity.Replace(code, "INTEGER PRIMARY KEY AUTOINCREMENT");
        code = Parameter.Replace(code, m => m.Value.ToLowerInvariant());
        // SQLite does not enforce declared text lengths, so a value longer than a varchar(n)
        // column is stored whole, where SQL Server raises a truncation error.
        code = Max.Replace(code, "");
        code = TextColumn.Replace(code, m => m.Value + " COLLATE " + TextCollation);
        return Using.Replace(code, "[using]");
    }
}

/// <summary>Little-endian token writer.</summary>
class Tokens
{
    readonly MemoryStream data = new MemoryStream();
    readonly BinaryWriter w;

    public Tokens() { w = new BinaryWriter(data); }
    public int Length { get { w.Flush(); return (int)data.Length; } }
    public byte[] ToArray() { w.Flush(); return data.ToArray(); }
    public void Byte(byte b) { w.Write(b); }
    public void Bytes(byte[] b) { w.Write(b); }
    public void UShort(ushort v) { w.Write(v); }
    public void Int(int v) { w.Write(v); }
    public void Long(long v) { w.Write(v); }
    public void BVarChar(string s) { w.Write((byte)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }
    public void USVarChar(string s) { w.Write((ushort)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }

    public void Value(char type, object value)
    {
        if (value == null || value == DBNull.Value)
        {
            if (type == 's') w.Write(ulong.MaxValue); else w.Write((byte)0);
            return;
        }
        switch (type)
        {
            case 'i': w.Write((byte)4); w.Write(Convert.ToInt32(value, CultureInfo.InvariantCulture)); break;
            case 'l': w.Write((byte)8); w.Write(Convert.ToInt64(value, CultureInfo.InvariantCulture)); break;
            case 'b': w.Write((byte)1); w.Write((byte)(Convert.ToInt64(value, CultureInfo.InvariantCulture) != 0 ? 1 : 0)); break;
            case 'f': w.Write((byte)8); w.Write(Convert.ToDouble(value, CultureInfo.InvariantCulture)); break;
            case 'd':
                DateTime date = DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                int days = (int)(date.Date - new DateTime(1900, 1, 1)).TotalDays;
                long ticks = (long)Math.Round(date.TimeOfDay.TotalMilliseconds * 0.3);
                if (ticks >= 25920000) { days++; ticks = 0; }
                w.Write((byte)8); w.Write(days); w.Write((uint)ticks);
                break;
            default:
                byte[] text = Encoding.Unicode.GetBytes(value is byte[] ? Encoding.UTF8.GetString((byte[])value) : Convert.ToString(value, CultureInfo.InvariantCulture));
                w.Write((ulong)text.Length);
                if (text.Length > 0) { w.Write(text.Length); w.Write(text); }
                w.Write(0);
                break;
        }
    }
}

/// <summary>Reads the parameters of an RPC request.</summary>
class Reader
{
    readonly byte[] data;
    int at;

    public Reader(byte[] data, int at) { this.data = data; this.at = at; }
    public bool End { get { return at >= data.Length; } }
    public byte Byte() { return data[at++]; }
    public ushort UShort() { at += 2; return BitConverter.ToUInt16(data, at - 2); }
    public int Int() { at += 4; return BitConverter.ToInt32(data, at - 4); }
    public void Skip(int n) { at += n; }
    public byte[] Bytes(int n) { var b = new byte[n]; Array.Copy(data, at, b, 0, n); at += n; return b; }
    public string BVarChar() { int n = Byte(); return Encoding.Unicode.GetString(Bytes(n * 2)); }

    /// <summary>A TYPE_INFO and its value: integers and bits as long, floats as double, datetimes as sortable text, strings as string.</summary>
    public object TypedValue()
    {
        byte type = Byte();
        switch (type)
        {
            case 0x1F: return DBNull.Value;
            case 0x30: case 0x32: return (long)Byte();
            case 0x34: return (long)BitConverter.ToInt16(Bytes(2), 0);
            case 0x38: return (long)Int();
            case 0x7F: return BitConverter.ToInt64(Bytes(8), 0);
            case 0x3B: return (double)BitConverter.ToSingle(Bytes(4), 0);
            case 0x3E: return BitConverter.ToDouble(Bytes(8), 0);
            case 0x3D: return DateTime(Bytes(8));
            case 0x26: case 0x68: case 0x6D: case 0x6F:
            {
                Byte();
                int n = Byte();
                if (n == 0) return DBNull.Value;
                byte[] b = Bytes(n);
                if (type == 0x6F) return DateTime(b);
                if (type == 0x6D) return n == 4 ? BitConverter.ToSingle(b, 0) : BitConverter.ToDouble(b, 0);
                return n == 1 ? b[0] : n == 2 ? BitConverter.ToInt16(b, 0) : n == 4 ? BitConverter.ToInt32(b, 0) : BitConverter.ToInt64(b, 0);
            }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF:
            {
                bool unicode = type == 0xE7 || type == 0xEF;
                int max = UShort();
                Skip(5);
                byte[] b;
                if (max == 0xFFFF)
                {
                    if (BitConverter.ToUInt64(data, at) == ulong.MaxValue) { at += 8; return DBNull.Value; }
                    at += 8;
                    var plp = new MemoryStream();
                    for (int n = Int(); n > 0; n = Int()) plp.Write(Bytes(n), 0, n);
                    b = plp.ToArray();
                }
                else
                {
                    int n = UShort();
                    if (n == 0xFFFF) return DBNull.Value;
                    b = Bytes(n);
                }
                // Non-Unicode text is decoded as Latin-1, while SQL Server uses code page 1252 for
                // this collation, so bytes 0x80 to 0x9F come out as other characters.
                return unicode ? Encoding.Unicode.GetString(b) : Encoding.Latin1.GetString(b);
            }
            case 0x63: case 0x23:
            {
                Int();
                Skip(5);
                int n = Int();
                if (n == -1) return DBNull.Value;
                byte[] b = Bytes(n);
                return type == 0x63 ? Encoding.Unicode.GetString(b) : Encoding.Latin1.GetString(b);
            }
            default: throw new FormatException("TDS type 0x" + type.ToString("X2") + " is not handled by the stand-in");
        }
    }

    static string DateTime(byte[] b)
    {
        DateTime date = new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) / 0.3));
        return date.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
    }
}
