// STAND-IN for SQL Server (which can't be had here): a small replacement that answers the SQL
// Browser for instance SQLEXPRESS on 127.0.0.1 and speaks only the TDS that this project's
// SqlClient sends, handing storage and querying to SQLite. Database AWS_V5 and the central
// database Tanks (reached as Tanks.AWS_V5.[dbo].) are made fresh at each start from the schema
// script that ships with 002_MaterialPackageBarcodePrint.
// Start: dotnet run --project stubs/SqlServerReplacement [-- schema.sql]
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerReplacement;

static class Program
{
    public static string MainDb, TanksDb;

    /// <summary>Declared type, key and identity of each column, by table and column.</summary>
    public static readonly Dictionary<string, Dictionary<string, ColumnInfo>> Catalog = new(StringComparer.OrdinalIgnoreCase);

    static int Main(string[] args)
    {
        string schema = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "AWS_V5.sql");
        string dir = Path.Combine(Path.GetTempPath(), "SqlServerReplacement");
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
        Directory.CreateDirectory(dir);
        MainDb = Path.Combine(dir, "AWS_V5.db");
        TanksDb = Path.Combine(dir, "Tanks.db");
        string script = File.ReadAllText(schema);
        foreach (string db in new[] { MainDb, TanksDb })
        {
            using var connection = new SqliteConnection("Data Source=" + db + ";Pooling=False");
            connection.Open();
            Run(connection, "PRAGMA journal_mode=WAL");
            foreach (string statement in TSql.Split(script)) Run(connection, TSql.Translate(statement));
        }
        LoadCatalog();

        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 1434));
        new Thread(() => Browser(udp, port)) { IsBackground = true }.Start();
        Console.WriteLine("SQL Server replacement: 127.0.0.1\\SQLEXPRESS on TCP port " + port + ", data in " + dir);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => new TdsSession(client).Run()) { IsBackground = true }.Start();
        }
    }

    static void Run(SqliteConnection connection, string sql)
    {
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        command.ExecuteNonQuery();
    }

    static void LoadCatalog()
    {
        using var connection = new SqliteConnection("Data Source=" + MainDb + ";Pooling=False");
        connection.Open();
        var tables = new List<string>();
        using (var command = connection.CreateCommand())
        {
            command.CommandText = "SELECT name FROM sqlite_master WHERE type='table' AND name NOT LIKE 'sqlite%'";
            using var reader = command.ExecuteReader();
            while (reader.Read()) tables.Add(reader.GetString(0));
        }
        foreach (string table in tables)
        {
            var columns = Catalog[table] = new Dictionary<string, ColumnInfo>(StringComparer.OrdinalIgnoreCase);
            using var command = connection.CreateCommand();
            command.CommandText = "PRAGMA table_info([" + table + "])";
            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                string type = reader.GetString(2);
                bool key = reader.GetInt64(5) > 0;
                columns[reader.GetString(1)] = new ColumnInfo(type, key,
                    key && type.Equals("INTEGER", StringComparison.OrdinalIgnoreCase));
            }
        }
    }

    /// <summary>SQL Browser (SSRP) on UDP 127.0.0.1:1434: a CLNT_UCAST_INST request for
    /// SQLEXPRESS gets the instance's TCP port.</summary>
    static void Browser(UdpClient udp, int port)
    {
        while (true)
        {
            var remote = new IPEndPoint(IPAddress.Any, 0);
            byte[] request = udp.Receive(ref remote);
            if (request.Length < 2 || (request[0] != 0x04 && request[0] != 0x03 && request[0] != 0x02)) continue;
            if (request[0] == 0x04 && !Encoding.ASCII.GetString(request, 1, request.Length - 1).TrimEnd('\0')
                    .Equals("SQLEXPRESS", StringComparison.OrdinalIgnoreCase)) continue;
            byte[] text = Encoding.ASCII.GetBytes("ServerName;" + Environment.MachineName
                + ";InstanceName;SQLEXPRESS;IsClustered;No;Version;11.0.3128.0;tcp;" + port + ";;");
            byte[] answer = new byte[3 + text.Length];
            answer[0] = 0x05;
            BitConverter.GetBytes((ushort)text.Length).CopyTo(answer, 1);
            text.CopyTo(answer, 3);
            udp.Send(answer, answer.Length, remote);
        }
    }
}

record ColumnInfo(string Type, bool Key, bool Identity);
