// Part of the SQL Server STAND-IN: one client connection, speaking the TDS 7.4 that SqlClient
// sends for this project (PRELOGIN without encryption, LOGIN7, SQL batches, sp_executesql RPCs,
// transaction-manager requests), each statement run on SQLite.
using System.Globalization;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerReplacement;

class TdsSession
{
    const ushort DoneMore = 0x01, DoneError = 0x02, DoneInXact = 0x04, DoneCount = 0x10, DoneAttn = 0x20;
    const byte Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
    static long transactions;

    readonly TcpClient client;
    readonly NetworkStream stream;
    SqliteConnection db;
    int packetSize = 4096;
    byte packetId;
    bool fmtOnly, browse;
    long transaction;

    public TdsSession(TcpClient client)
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
                // A message is one or more packets; the last has status bit 0x01 (EOM).
                byte[] header, first = null;
                var payload = new MemoryStream();
                do
                {
                    header = ReadExact(8);
                    if (header == null) return;
                    first ??= header;
                    payload.Write(ReadExact(((header[2] << 8) | header[3]) - 8));
                }
                while ((header[1] & 0x01) == 0);
                byte type = first[0], status = first[1];
                var w = new TdsWriter();
                // Reset-connection bits reset only the two options and any open transaction. The
                // SQLite connection, its TEMP tables and the Tanks attachment stay, whereas SQL
                // Server's reset drops the session's temporary tables.
                if ((status & 0x18) != 0)
                {
                    Reset();
                    w.EnvChange(18, Array.Empty<byte>(), Array.Empty<byte>());
                }
                Handle(type, payload.ToArray(), w);
                Send(w.ToArray());
            }
        }
        catch (Exception e)
        {
            if (!(e is IOException || e is SocketException)) Console.Error.WriteLine(e);
        }
        finally
        {
            Reset();
            db?.Dispose();
            client.Close();
        }
    }

    byte[] ReadExact(int count)
    {
        byte[] buffer = new byte[count];
        for (int read = 0; read < count;)
        {
            int n = stream.Read(buffer, read, count - read);
            if (n == 0) return null;
            read += n;
        }
        return buffer;
    }

    void Send(byte[] data)
    {
        int chunk = packetSize - 8;
        for (int offset = 0; offset == 0 || offset < data.Length; offset += chunk)
        {
            int length = Math.Min(chunk, data.Length - offset);
            bool last = offset + length >= data.Length;
            byte[] packet = new byte[8 + length];
            packet[0] = 0x04;
            packet[1] = (byte)(last ? 0x01 : 0x00);
            packet[2] = (byte)((8 + length) >> 8);
            packet[3] = (byte)(8 + length);
            packet[5] = 0x33;
            packet[6] = ++packetId;
            Array.Copy(data, offset, packet, 8, length);
            stream.Write(packet);
            if (last) break;
        }
    }

    void Reset()
    {
        fmtOnly = browse = false;
        if (transaction != 0) Sql("ROLLBACK");
        transaction = 0;
    }

    /// <summary>
    /// SQLite errors here are dropped, so a failed BEGIN, COMMIT, ROLLBACK, savepoint or ATTACH
    /// never reaches the client, where SQL Server would report it.
    /// </summary>
    void Sql(string sql)
    {
        try
        {
            using var command = db.CreateCommand();
            command.CommandText = sql;
            command.ExecuteNonQuery();
        }
        catch (SqliteException)
        {
        }
    }

    void Handle(byte type, byte[] p, TdsWriter w)
    {
        switch (type)
        {
            case 0x12: PreLogin(w); break;
            case 0x10: Login(p, w); break;
            case 0x01:
                int text = SkipHeaders(p);
                Batch(w, Encoding.Unicode.GetString(p, text, p.Length - text), null, Done);
                break;
            case 0x03: Rpc(p, w); break;
            case 0x0E: TransactionManager(p, w); break;
            // Messages are read and handled one at a time on this thread, so an attention sent
            // during a batch is read only after that batch has finished. Unlike in SQL Server, it
            // cancels nothing.
            case 0x06: w.Done(Done, DoneAttn, 0, 0); break;
            default:
                w.Error("SQL Server replacement: TDS message type " + type + " is not supported");
                w.Done(Done, DoneError, 0, 0);
                break;
        }
    }

    static int SkipHeaders(byte[] p) => BitConverter.ToInt32(p, 0);

    void PreLogin(TdsWriter w)
    {
        // VERSION 11.0.3128, ENCRYPTION 2 (not supported), INSTOPT 0 (instance matches), MARS 0.
        byte[][] options = { new byte[] { 0x0B, 0x00, 0x0C, 0x38, 0x00, 0x00 }, new byte[] { 0x02 }, new byte[] { 0x00 }, new byte[] { 0x00 } };
        byte[] tokens = { 0, 1, 2, 4 };
        int offset = options.Length * 5 + 1;
        for (int i = 0; i < options.Length; i++)
        {
            w.Byte(tokens[i]);
            w.Byte((byte)(offset >> 8)); w.Byte((byte)offset);
            w.Byte(0); w.Byte((byte)options[i].Length);
            offset += options[i].Length;
        }
        w.Byte(0xFF);
        foreach (byte[] option in options) w.Bytes(option);
    }

    void Login(byte[] p, TdsWriter w)
    {
        // The user name and password in LOGIN7 are not read, so any login succeeds. The requested
        // database is only echoed in the ENVCHANGE, and the session always opens AWS_V5, unlike
        // SQL Server.
        int requested = BitConverter.ToInt32(p, 8);
        string database = Encoding.Unicode.GetString(p, BitConverter.ToUInt16(p, 68), 2 * BitConverter.ToUInt16(p, 70));
        db = new SqliteConnection("Data Source=" + Program.MainDb + ";Pooling=False;Default Timeout=30");
        db.Open();
        var inv = CultureInfo.InvariantCulture;
        db.CreateFunction("LEN", (string s) => s == null ? (long?)null : s.TrimEnd(' ').Length);
        db.CreateFunction("tsql_left", (string s, long n) => s?.Substring(0, (int)Math.Min(Math.Max(n, 0), s.Length)));
        db.CreateFunction("tsql_convert", (long n, string s) => s?.Substring(0, (int)Math.Min(n, s.Length)));
        // Only style 120 is converted; any other style throws, where SQL Server accepts many
        // styles.
        db.CreateFunction("tsql_convert", (long n, string t, long style) => style != 120 ? throw new FormatException(TSql.Unmapped("convert style " + style))
            : t == null ? null : DateTime.Parse(t, inv).ToString("yyyy-MM-dd HH:mm:ss", inv).Substring(0, (int)Math.Min(n, 19)));
        db.CreateFunction("QUOTENAME", (string s) => s == null || s.Length > 128 ? null : TSql.Quote(s));
        db.CreateFunction("year", (string t) => t == null ? (long?)null : DateTime.Parse(t, inv).Year);
        Sql("ATTACH DATABASE '" + Program.TanksDb.Replace("'", "''") + "' AS Tanks");
        w.EnvChange(1, TdsWriter.BVarChar(database.Length > 0 ? database : "AWS_V5"), TdsWriter.BVarChar("master"));
        w.EnvChange(7, TdsWriter.Collation, Array.Empty<byte>());
        var ack = new TdsWriter();
        ack.Byte(1);
        ack.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        ack.Bytes(TdsWriter.BVarChar("Microsoft SQL Server"));
        ack.Bytes(new byte[] { 0x0B, 0x00, 0x0C, 0x38 });
        w.Token(0xAD, ack.ToArray());
        if (requested >= 512 && requested <= 32767)
        {
            w.EnvChange(4, TdsWriter.BVarChar(requested.ToString()), TdsWriter.BVarChar(packetSize.ToString()));
            packetSize = requested;
        }
        w.Done(Done, 0, 0, 0);
    }

    void TransactionManager(byte[] p, TdsWriter w)
    {
        int pos = SkipHeaders(p);
        ushort request = BitConverter.ToUInt16(p, pos);
        byte[] old = BitConverter.GetBytes(transaction);
        switch (request)
        {
            case 5:
                // BEGIN IMMEDIATE takes a write lock on the whole SQLite database, so a second
                // session's transaction waits on the first one as a whole rather than on SQL
                // Server's finer-grained locks.
                Sql("BEGIN IMMEDIATE");
                transaction = Interlocked.Increment(ref transactions);
                w.EnvChange(8, BitConverter.GetBytes(transaction), Array.Empty<byte>());
                break;
            case 7:
            case 8:
                if (transaction != 0) Sql(request == 7 ? "COMMIT" : "ROLLBACK");
                transaction = 0;
                w.EnvChange((byte)(request == 7 ? 9 : 10), Array.Empty<byte>(), old);
                break;
            // Only begin, commit and rollback requests are taken; any other transaction-manager
            // request gets an error.
            default:
                w.Error("SQL Server replacement: transaction request " + request + " is not supported");
                w.Done(Done, DoneError, 0, 0);
                return;
        }
        w.Done(Done, 0, 0, 0);
    }

    void Rpc(byte[] p, TdsWriter w)
    {
        var r = new TdsReader(p, SkipHeaders(p));
        ushort nameLength = r.UShort();
        // ProcID 10 stands for sp_executesql here. Any other procedure, by id or by name, is
        // refused below, where SQL Server would run it.
        string procedure = nameLength == 0xFFFF ? (r.UShort() == 10 ? "sp_executesql" : "?") : r.Chars(nameLength);
        r.UShort();
        var values = new List<object>();
        var parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        string failure = null;
        try
        {
            while (r.More && r.Peek != 0x80 && r.Peek != 0xFF)
            {
                string name = r.Chars(r.Byte());
                r.Byte();
                object value = r.TypedValue();
                if (name.Length == 0) values.Add(value);
                else parameters[name] = value;
            }
        }
        catch (FormatException e)
        {
            failure = e.Message;
        }
        if (failure == null && !(procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) && values.Count > 0 && values[0] is string))
        {
            failure = "SQL Server replacement: only sp_executesql is supported, not " + procedure;
        }
        if (failure != null)
        {
            w.Error(failure);
            w.Done(DoneProc, DoneError, 0xE0, 0);
            return;
        }
        bool ok = Batch(w, (string)values[0], parameters, DoneInProc);
        w.Token(0x79, BitConverter.GetBytes(ok ? 0 : -6));
        w.Done(DoneProc, (ushort)(ok ? 0 : DoneError), 0xE0, 0);
    }

    /// <summary>The errors of a statement, which the client gets as an ERROR token.</summary>
    static bool IsStatementError(Exception e) =>
        e is SqliteException || e is FormatException || e is InvalidCastException || e is OverflowException;

    ushort InXact => (ushort)(transaction != 0 ? DoneInXact : 0);

    /// <summary>Runs each statement of a batch and writes its results and DONE token; stops at
    /// the first error, which becomes an ERROR token.</summary>
    bool Batch(TdsWriter w, string sql, Dictionary<string, object> parameters, byte doneToken)
    {
        if (TSql.IsScript(sql)) return Script(w, sql, doneToken);
        List<string> statements = TSql.Split(sql);
        if (statements.Count == 0) w.Done(doneToken, 0, 0, 0);
        for (int i = 0; i < statements.Count; i++)
        {
            ushort more = (ushort)((i < statements.Count - 1 || doneToken == DoneInProc ? DoneMore : 0) | InXact);
            var option = TSql.Option(statements[i]);
            if (option != null)
            {
                if (option.Value.Item1 == "FMTONLY") fmtOnly = option.Value.Item2;
                else browse = option.Value.Item2;
                w.Done(doneToken, more, 0, 0);
                continue;
            }
            ushort curCmd = TSql.CurCmd(statements[i]);
            try
            {
                Execute(w, TSql.Translate(statements[i]), parameters, curCmd, doneToken, more);
            }
            catch (Exception e) when (IsStatementError(e))
            {
                w.Error(e.Message);
                w.Done(doneToken, DoneError, curCmd, 0);
                return false;
            }
        }
        return true;
    }

    /// <summary>Runs a batch that declares variables, EXECs or PIVOTs as a small script, statement
    /// by statement, every query and expression still run by SQLite. A failed script is rolled back.</summary>
    bool Script(TdsWriter w, string sql, byte doneToken)
    {
        try
        {
            RunScript(w, sql, doneToken);
            w.Done(doneToken, (ushort)((doneToken == DoneInProc ? DoneMore : 0) | InXact), 0, 0);
            return true;
        }
        catch (Exception e) when (IsStatementError(e))
        {
            Sql("ROLLBACK TO script");
            Sql("RELEASE script");
            w.Error(e.Message);
            w.Done(doneToken, DoneError, 0, 0);
            return false;
        }
    }

    /// <summary>DECLARE, SET, IF, BEGIN ... END, BEGIN/COMMIT TRAN, SELECT @v = ... (once per row, in
    /// order), EXEC sp_executesql @v (its own batch), and the statements that a plain batch runs.</summary>
    void RunScript(TdsWriter w, string sql, byte doneToken)
    {
        var variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        var strings = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        List<string> statements = TSql.Split(sql);
        object Scalar(string query)
        {
            using var command = Command(TSql.Translate(query, strings), variables);
            return command.ExecuteScalar();
        }
        void Statement(string statement)
        {
            string word = Regex.Match(statement, @"^\w+").Value.ToUpperInvariant();
            string plain = Regex.Replace(statement, @"\s+", " ").ToUpperInvariant();
            Match m;
            if ((m = Regex.Match(statement, @"^DECLARE\s+(@\w+)\s+(\w+)", RegexOptions.IgnoreCase)).Success)
            {
                variables[m.Groups[1].Value] = null;
                if (m.Groups[2].Value.EndsWith("varchar", StringComparison.OrdinalIgnoreCase)) strings.Add(m.Groups[1].Value);
            }
            else if (Regex.IsMatch(plain, "^SET (NOCOUNT|XACT_ABORT) (ON|OFF)$")) { }
            else if (Regex.IsMatch(plain, "^(BEGIN|COMMIT) TRAN(SACTION)?$")) Sql(word == "BEGIN" ? "SAVEPOINT script" : "RELEASE script");
            else if ((m = Regex.Match(statement, @"^SET\s+(@\w+)\s*=\s*(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline)).Success)
            {
                variables[m.Groups[1].Value] = Scalar("SELECT " + m.Groups[2].Value);
            }
            else if ((m = Regex.Match(statement, @"^EXEC(UTE)?\s+sp_executesql\s+(@\w+)$", RegexOptions.IgnoreCase)).Success)
            {
                RunScript(w, variables[m.Groups[2].Value] as string ?? "", doneToken);
            }
            else if (TSql.Assignment(statement) is (string name, string expression, string rest))
            {
                for (int row = 0; Scalar("SELECT " + expression + " " + rest + " LIMIT 1 OFFSET " + row) is object value; row++) variables[name] = value;
            }
            else if (new[] { "SELECT", "INSERT", "UPDATE", "DELETE", "TRUNCATE", "DROP" }.Contains(word))
            {
                Execute(w, TSql.Translate(statement, strings), variables, TSql.CurCmd(statement), doneToken, (ushort)(DoneMore | InXact));
            }
            else throw new FormatException(TSql.Unmapped(word));
        }
        int Run(int i, bool run)
        {
            // ELSE is never handled. Split makes ELSE a statement of its own, and once the script
            // reaches it with run true, Statement throws the unmapped-word error. IF ... ELSE
            // therefore fails here, where SQL Server would take one branch.
            if (Regex.IsMatch(statements[i], @"^IF\b", RegexOptions.IgnoreCase))
            {
                return Run(i + 1, run && Convert.ToInt64(Scalar("SELECT CASE WHEN " + statements[i].Substring(2) + " THEN 1 ELSE 0 END")) == 1);
            }
            if (statements[i].Equals("BEGIN", StringComparison.OrdinalIgnoreCase))
            {
                for (i++; i < statements.Count && !statements[i].Equals("END", StringComparison.OrdinalIgnoreCase);) i = Run(i, run);
                return i + 1;
            }
            if (run) Statement(statements[i]);
            return i + 1;
        }
        for (int i = 0; i < statements.Count;) i = Run(i, true);
    }

    SqliteCommand Command(string sql, Dictionary<string, object> parameters)
    {
        var command = db.CreateCommand();
        command.CommandText = sql;
        foreach (var parameter in parameters ?? new Dictionary<string, object>())
        {
            if (Regex.IsMatch(sql, Regex.Escape(parameter.Key) + @"\b", RegexOptions.IgnoreCase))
            {
                command.Parameters.AddWithValue(parameter.Key, ToSqlite(parameter.Value));
            }
        }
        return command;
    }

    /// <summary>Runs one statement; a query's columns and rows go to the writer, then the
    /// statement's DONE token with its row count, where there is one to give.</summary>
    void Execute(TdsWriter w, string sql, Dictionary<string, object> parameters, ushort curCmd, byte doneToken, ushort more)
    {
        long count = Rows(w, sql, parameters, curCmd);
        w.Done(doneToken, (ushort)(more | (count >= 0 ? DoneCount : 0)), curCmd, count);
    }

    /// <summary>The columns and rows of a query go to the writer. Returns the row count, or -1
    /// when there is none to give.</summary>
    long Rows(TdsWriter w, string sql, Dictionary<string, object> parameters, ushort curCmd)
    {
        if (fmtOnly && curCmd != 0xC1) return -1;
        using var command = Command(sql, parameters);
        using var reader = command.ExecuteReader();
        if (reader.FieldCount == 0) return reader.RecordsAffected;
        var rows = new List<object[]>();
        while (!fmtOnly && reader.Read())
        {
            var values = new object[reader.FieldCount];
            reader.GetValues(values);
            rows.Add(values);
        }
        // A column traced to a catalog table takes its declared type. Any other column is typed
        // from the values read: any string gives nvarchar(4000), any double gives decimal(38,3),
        // integers all in int range give int, and other integers give bigint. With no rows,
        // SQLite's reported type decides. SQL Server would instead type an expression from its
        // operands.
        Column[] columns = Column.Describe(reader.GetSchemaTable(), rows);
        var converted = rows.Select(row => columns.Select((column, i) => column.Convert(row[i])).ToArray()).ToList();
        w.ColMetadata(columns);
        if (browse) w.BrowseInfo(columns);
        foreach (object[] row in converted) w.Row(columns, row);
        return rows.Count;
    }

    static object ToSqlite(object value)
    {
        switch (value)
        {
            case null: return DBNull.Value;
            // Decimals go to SQLite as double, so digits beyond double precision are lost, unlike
            // SQL Server's exact decimal.
            case decimal d: return (double)d;
            case bool b: return b ? 1L : 0L;
            case DateTime t: return t.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            case Guid g: return g.ToString();
            default: return value;
        }
    }
}

enum Kind { Int, BigInt, Bit, Decimal, Float, NVarChar, DateTime }

/// <summary>A result column: its SQL Server type and where it comes from.</summary>
class Column
{
    public string Name, Table, BaseName;
    public Kind Kind;
    public int Length, Precision, Scale;
    public bool Key, Identity;

    public static Column[] Describe(System.Data.DataTable schema, List<object[]> rows)
    {
        var columns = new Column[schema.Rows.Count];
        for (int i = 0; i < columns.Length; i++)
        {
            var s = schema.Rows[i];
            var c = columns[i] = new Column { Name = (string)s["ColumnName"] };
            c.Table = s["BaseTableName"] as string;
            c.BaseName = s["BaseColumnName"] as string;
            if (!string.IsNullOrEmpty(c.Table) && Program.Catalog.TryGetValue(c.Table, out var table)
                && table.TryGetValue(c.BaseName, out ColumnInfo info))
            {
                c.SetType(info.Type);
                c.Key = info.Key;
                c.Identity = info.Identity;
            }
            else
            {
                c.Table = null;
                var values = rows.Select(row => row[i]).Where(v => v != null && v != DBNull.Value).ToList();
                Type type = s["DataType"] as Type;
                if (values.Any(v => v is string) || (values.Count == 0 && type != typeof(long) && type != typeof(double))) c.SetType("nvarchar(4000)");
                else if (values.Any(v => v is double) || (values.Count == 0 && type == typeof(double))) c.SetType("decimal(38,3)");
                else c.SetType(values.All(v => v is long l && l >= int.MinValue && l <= int.MaxValue) ? "int" : "bigint");
            }
        }
        return columns;
    }

    void SetType(string declared)
    {
        var m = Regex.Match(declared, @"^\s*(\w+)\s*(?:\(\s*(\w+)\s*(?:,\s*(\d+)\s*)?\))?");
        string size = m.Groups[2].Value;
        switch (m.Groups[1].Value.ToLowerInvariant())
        {
            case "int": case "integer": case "smallint": case "tinyint": Kind = Kind.Int; break;
            case "bigint": Kind = Kind.BigInt; break;
            case "bit": Kind = Kind.Bit; break;
            case "float": case "real": Kind = Kind.Float; break;
            case "datetime": case "smalldatetime": case "date": case "datetime2": Kind = Kind.DateTime; break;
            case "decimal": case "numeric":
                Kind = Kind.Decimal;
                Precision = size.Length > 0 ? int.Parse(size) : 18;
                Scale = m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : 0;
                break;
            default:
                Kind = Kind.NVarChar;
                Length = int.TryParse(size, out int length) && length <= 4000 ? length : 4000;
                break;
        }
    }

    /// <summary>A SQLite value as the .NET value of this column's type (null for NULL).</summary>
    public object Convert(object value)
    {
        if (value == null || value == DBNull.Value) return null;
        var inv = CultureInfo.InvariantCulture;
        switch (Kind)
        {
            case Kind.Int: return System.Convert.ToInt32(value, inv);
            case Kind.BigInt: return System.Convert.ToInt64(value, inv);
            case Kind.Bit: return value is string s ? s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) : System.Convert.ToInt64(value, inv) != 0;
            case Kind.Float: return System.Convert.ToDouble(value, inv);
            case Kind.Decimal: return Math.Round(System.Convert.ToDecimal(value, inv), Scale);
            case Kind.DateTime: return DateTime.Parse(System.Convert.ToString(value, inv), inv);
            default: return System.Convert.ToString(value, inv);
        }
    }

    public int DecimalLength => Precision <= 9 ? 5 : Precision <= 19 ? 9 : Precision <= 28 ? 13 : 17;
}

/// <summary>Builds TDS tokens (little-endian, UTF-16 strings).</summary>
class TdsWriter
{
    /// <summary>SQL_Latin1_General_CP1_CI_AS; every text column here is nvarchar.</summary>
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    readonly MemoryStream stream = new();

    public byte[] ToArray() => stream.ToArray();
    public void Byte(byte b) => stream.WriteByte(b);
    public void Bytes(byte[] bytes) => stream.Write(bytes);
    public void UShort(int v) => Bytes(BitConverter.GetBytes((ushort)v));

    public static byte[] BVarChar(string s)
    {
        var bytes = new List<byte> { (byte)s.Length };
        bytes.AddRange(Encoding.Unicode.GetBytes(s));
        return bytes.ToArray();
    }

    static byte[] UsVarChar(string s) => BitConverter.GetBytes((ushort)s.Length).Concat(Encoding.Unicode.GetBytes(s)).ToArray();

    public void Token(byte token, byte[] body)
    {
        Byte(token);
        if (token != 0x79) UShort(body.Length);
        Bytes(body);
    }

    public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
    {
        var body = new List<byte> { type };
        if (type == 1 || type == 4) { body.AddRange(newValue); body.AddRange(oldValue); }
        else
        {
            body.Add((byte)newValue.Length); body.AddRange(newValue);
            body.Add((byte)oldValue.Length); body.AddRange(oldValue);
        }
        Token(0xE3, body.ToArray());
    }

    public void Done(byte token, ushort status, ushort curCmd, long count)
    {
        Byte(token);
        UShort(status);
        UShort(curCmd);
        Bytes(BitConverter.GetBytes(Math.Max(0, count)));
    }

    public void Error(string message)
    {
        var body = new List<byte>();
        // Every error goes out as number 50000, state 1, class 16, whatever SQLite reported, where
        // SQL Server gives each error its own number.
        body.AddRange(BitConverter.GetBytes(50000));
        body.Add(1);
        body.Add(16);
        body.AddRange(UsVarChar(message));
        body.AddRange(BVarChar("SQLEXPRESS"));
        body.AddRange(BVarChar(""));
        body.AddRange(BitConverter.GetBytes(1));
        Token(0xAA, body.ToArray());
    }

    public void ColMetadata(Column[] columns)
    {
        Byte(0x81);
        UShort(columns.Length);
        foreach (Column c in columns)
        {
            Bytes(new byte[4]);
            // Always nullable, so every value carries its length (SqlClient reads NOT NULL columns
            // as fixed-length types), and a NOT NULL column may still give NULL through a join.
            UShort(0x01 | (c.Table != null ? 0x08 : 0) | (c.Identity ? 0x10 : 0));
            switch (c.Kind)
            {
                case Kind.Int: Byte(0x26); Byte(4); break;
                case Kind.BigInt: Byte(0x26); Byte(8); break;
                case Kind.Bit: Byte(0x68); Byte(1); break;
                case Kind.Float: Byte(0x6D); Byte(8); break;
                case Kind.DateTime: Byte(0x6F); Byte(8); break;
                case Kind.Decimal: Byte(0x6A); Byte((byte)c.DecimalLength); Byte((byte)c.Precision); Byte((byte)c.Scale); break;
                default: Byte(0xE7); UShort(c.Length * 2); Bytes(Collation); break;
            }
            Bytes(BVarChar(c.Name));
        }
    }

    /// <summary>TABNAME and COLINFO, which SqlClient reads for CommandBehavior.KeyInfo.</summary>
    public void BrowseInfo(Column[] columns)
    {
        var tables = columns.Where(c => c.Table != null).Select(c => c.Table).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        var names = new List<byte>();
        foreach (string table in tables) { names.Add(1); names.AddRange(UsVarChar(table)); }
        Token(0xA4, names.ToArray());
        var info = new List<byte>();
        for (int i = 0; i < columns.Length; i++)
        {
            Column c = columns[i];
            bool renamed = c.Table != null && c.BaseName != c.Name;
            info.Add((byte)(i + 1));
            info.Add((byte)(c.Table == null ? 0 : tables.FindIndex(t => t.Equals(c.Table, StringComparison.OrdinalIgnoreCase)) + 1));
            info.Add((byte)((c.Table == null ? 0x04 : 0) | (c.Key ? 0x08 : 0) | (renamed ? 0x20 : 0)));
            if (renamed) info.AddRange(BVarChar(c.BaseName));
        }
        Token(0xA5, info.ToArray());
    }

    public void Row(Column[] columns, object[] values)
    {
        Byte(0xD1);
        for (int i = 0; i < columns.Length; i++)
        {
            byte[] data = values[i] == null ? null : Value(columns[i], values[i]);
            if (columns[i].Kind == Kind.NVarChar) UShort(data == null ? 0xFFFF : data.Length);
            else Byte((byte)(data == null ? 0 : data.Length));
            if (data != null) Bytes(data);
        }
    }

    /// <summary>A value's bytes, which the row writes after their length.</summary>
    static byte[] Value(Column column, object v)
    {
        switch (column.Kind)
        {
            case Kind.NVarChar: return Encoding.Unicode.GetBytes((string)v);
            case Kind.Int: return BitConverter.GetBytes((int)v);
            case Kind.BigInt: return BitConverter.GetBytes((long)v);
            case Kind.Bit: return new[] { (byte)((bool)v ? 1 : 0) };
            case Kind.Float: return BitConverter.GetBytes((double)v);
            case Kind.DateTime:
                var t = (DateTime)v;
                return BitConverter.GetBytes((t.Date - new DateTime(1900, 1, 1)).Days)
                    .Concat(BitConverter.GetBytes((uint)Math.Round(t.TimeOfDay.TotalMilliseconds * 0.3))).ToArray();
            default:
                decimal d = (decimal)v;
                byte[] magnitude = new BigInteger(Math.Round(Math.Abs(d) * (decimal)Math.Pow(10, column.Scale))).ToByteArray();
                var data = new byte[column.DecimalLength];
                data[0] = (byte)(d < 0 ? 0 : 1);
                Array.Copy(magnitude, 0, data, 1, Math.Min(magnitude.Length, data.Length - 1));
                return data;
        }
    }
}

/// <summary>Reads the RPC parameters that SqlClient sends: their TYPE_INFO and value.</summary>
class TdsReader
{
    readonly byte[] p;
    int pos;

    public TdsReader(byte[] payload, int position) { p = payload; pos = position; }
    public bool More => pos < p.Length;
    public byte Peek => p[pos];
    public byte Byte() => p[pos++];
    public ushort UShort() { pos += 2; return BitConverter.ToUInt16(p, pos - 2); }
    int Int() { pos += 4; return BitConverter.ToInt32(p, pos - 4); }
    byte[] Take(int n) { var b = new byte[n]; Array.Copy(p, pos, b, 0, n); pos += n; return b; }
    public string Chars(int count) => Encoding.Unicode.GetString(Take(2 * count));

    public object TypedValue()
    {
        byte type = Byte();
        switch (type)
        {
            case 0x26: case 0x68: case 0x6D: case 0x6F:
            {
                Byte();
                int n = Byte();
                if (n == 0) return null;
                byte[] b = Take(n);
                var day0 = new DateTime(1900, 1, 1);
                switch (type)
                {
                    case 0x68: return b[0] != 0;
                    case 0x6D: return n == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b);
                    case 0x6F: return n == 4 ? day0.AddDays(BitConverter.ToUInt16(b, 0)).AddMinutes(BitConverter.ToUInt16(b, 2))
                        : day0.AddDays(BitConverter.ToInt32(b, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) / 0.3));
                    default: return n == 1 ? b[0] : n == 2 ? BitConverter.ToInt16(b) : n == 4 ? BitConverter.ToInt32(b) : BitConverter.ToInt64(b);
                }
            }
            case 0x6A: case 0x6C:
            {
                Byte();
                Byte();
                int scale = Byte();
                int n = Byte();
                if (n == 0) return null;
                bool positive = Byte() == 1;
                var magnitude = new BigInteger(Take(n - 1).Concat(new byte[] { 0 }).ToArray());
                decimal value = (decimal)magnitude / (decimal)Math.Pow(10, scale);
                return positive ? value : -value;
            }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
            {
                int max = UShort();
                bool text = type != 0xA5 && type != 0xAD;
                if (text) Take(5);
                byte[] data;
                if (max == 0xFFFF)
                {
                    pos += 8;
                    if (BitConverter.ToUInt64(p, pos - 8) == ulong.MaxValue) return null;
                    var chunks = new MemoryStream();
                    for (int n = Int(); n != 0; n = Int()) chunks.Write(Take(n));
                    data = chunks.ToArray();
                }
                else
                {
                    int n = UShort();
                    if (n == 0xFFFF) return null;
                    data = Take(n);
                }
                if (!text) return data;
                return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(data) : Encoding.Latin1.GetString(data);
            }
            case 0x63: case 0x23:
            {
                Int();
                Take(5);
                int n = Int();
                if (n == -1) return null;
                byte[] data = Take(n);
                return type == 0x63 ? Encoding.Unicode.GetString(data) : Encoding.Latin1.GetString(data);
            }
            default:
                throw new FormatException("SQL Server replacement: parameter type 0x" + type.ToString("X2") + " is not supported");
        }
    }
}
