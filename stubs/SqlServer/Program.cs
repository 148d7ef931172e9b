// Stands in for the ERP's Microsoft SQL Server. It speaks enough TDS on 127.0.0.1 for
// System.Data.SqlClient (login, SQL batches, sp_executesql, stored procedures, transactions) and runs
// the statements on SQLite after rewriting the T-SQL the code sends. One SQLite file per database name
// asked for at login, made from seed/*.sql (run in file-name order) on first use; the seed's
// CREATE PROCEDURE blocks are the stored procedures the code calls (see README.md).
// Usage: dotnet SqlServerStandIn.dll [port=1433] [dataDir=../data beside bin]
using System;
using System.Collections.Generic;
using System.Data;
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
    public static string DataDir, SeedDir;
    static readonly object CreateLock = new object();

    static void Main(string[] args)
    {
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
        string home = AppContext.BaseDirectory;
        DataDir = Path.GetFullPath(args.Length > 1 ? args[1] : Path.Combine(home, "..", "data"));
        SeedDir = Path.GetFullPath(Path.Combine(home, "..", "seed"));
        if (!Directory.Exists(SeedDir)) SeedDir = Path.Combine(home, "seed");
        Directory.CreateDirectory(DataDir);
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"SQL Server stand-in on 127.0.0.1,{port}; data {DataDir}; seed {SeedDir}");
        while (true)
        {
            var client = listener.AcceptTcpClient();
            client.NoDelay = true;
            new Thread(() => new Session(client).Run()) { IsBackground = true }.Start();
        }
    }

    /// <summary>Opens the database file of that name, making it from the seed when it is new.</summary>
    public static SqliteConnection Open(string name)
    {
        // A database name with no file yet is created from the seed at login, unlike SQL Server,
        // which refuses a login to a database that does not exist. Names that differ only in
        // characters other than word characters and '-' share one file.
        string safe = Regex.Replace(name, @"[^\w\-]", "_");
        string path = Path.Combine(DataDir, safe + ".db");
        lock (CreateLock)
        {
            if (!File.Exists(path))
            {
                string tmp = path + ".new";
                File.Delete(tmp);
                try
                {
                    using (var c = Connect(tmp)) Seed(c);
                    File.Move(tmp, path);
                }
                finally { File.Delete(tmp); }
            }
        }
        return Connect(path);
    }

    static SqliteConnection Connect(string path)
    {
        var c = new SqliteConnection($"Data Source={path};Pooling=False;Default Timeout=60");
        c.Open();
        // GETDATE returns the DateText string, so its result compares and sorts as text, not as a
        // datetime value as in SQL Server.
        c.CreateFunction("GETDATE", () => Session.DateText(DateTime.Now));
        return c;
    }

    static readonly Regex ProcRx = new Regex(@"^\s*CREATE\s+(?:OR\s+ALTER\s+)?PROC(?:EDURE)?\s+(?:dbo\.)?(\w+)\s+AS(?:\s+BEGIN)?[ \t]*\r?\n(.*?)^\s*END\s*;?[ \t]*$",
        RegexOptions.Multiline | RegexOptions.Singleline | RegexOptions.IgnoreCase);

    static void Seed(SqliteConnection c)
    {
        Exec(c, "PRAGMA journal_mode=WAL; CREATE TABLE _procedures (NAME TEXT PRIMARY KEY COLLATE NOCASE, BODY TEXT);");
        foreach (var file in Directory.GetFiles(SeedDir, "*.sql").OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal))
        {
            string text = File.ReadAllText(file);
            try
            {
                using (var tx = c.BeginTransaction())
                {
                    foreach (Match m in ProcRx.Matches(text))
                    {
                        var cmd = new SqliteCommand("INSERT OR REPLACE INTO _procedures VALUES (@n, @b)", c, tx);
                        cmd.Parameters.AddWithValue("@n", m.Groups[1].Value);
                        cmd.Parameters.AddWithValue("@b", m.Groups[2].Value);
                        cmd.ExecuteNonQuery();
                    }
                    string rest = ProcRx.Replace(text, "");
                    if (rest.Trim().Length > 0) new SqliteCommand(rest, c, tx).ExecuteNonQuery();
                    tx.Commit();
                }
            }
            catch (Exception e) { throw new Exception($"seed {Path.GetFileName(file)}: {e.Message}", e); }
        }
    }

    static void Exec(SqliteConnection c, string sql) { using (var cmd = new SqliteCommand(sql, c)) cmd.ExecuteNonQuery(); }
}

/// <summary>Type of a column or parameter as TDS describes it (TYPE_INFO).</summary>
class TypeInfo
{
    public byte Type, Prec, Scale;
    public int MaxLen;
    public byte[] Coll;
    public bool Plp => MaxLen == 0xFFFF && (Type == 0xE7 || Type == 0xA7 || Type == 0xA5);
    public static TypeInfo Of(byte type, int len) => new TypeInfo { Type = type, MaxLen = len };
}

class Param
{
    public string Name;
    public bool Output;
    public TypeInfo T;
    public object Value;
}

class Session
{
    static readonly byte[] Collation = { 0x15, 0x04, 0xD0, 0x00, 0x00 };     // Polish, code page 1250
    static readonly Encoding Cp1250 = Encoding.GetEncoding(1250);
    static readonly DateTime Base1900 = new DateTime(1900, 1, 1);
    readonly TcpClient client;
    readonly NetworkStream net;
    readonly MemoryStream outMs = new MemoryStream();
    readonly BinaryWriter w;
    SqliteConnection db;
    string dbName;
    int packetSize = 4096;
    long tranId;
    bool inTran;
    readonly Dictionary<string, string> declTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    public Session(TcpClient c) { client = c; net = c.GetStream(); w = new BinaryWriter(outMs, Encoding.Unicode); }

    public void Run()
    {
        try
        {
            while (true)
            {
                if (!ReadMessage(out byte type, out byte status, out byte[] data)) break;
                // A reset-connection request only rolls back an open transaction here; SQL Server
                // also resets the rest of the session's state.
                if ((status & 0x08) != 0 && (status & 0x10) == 0 && inTran) { Sql("ROLLBACK"); inTran = false; }
                try
                {
                    switch (type)
                    {
                        case 0x12: PreLogin(); break;
                        case 0x10: Login(data); break;
                        case 0x01: Batch(data); break;
                        case 0x03: Rpc(data); break;
                        case 0x0E: TransactionRequest(data); break;
                        // An attention is acknowledged, but nothing is cancelled: each request has
                        // already run to its end before the next message is read.
                        case 0x06: Done(0xFD, 0x20, 0, 0); break;
                        default: throw new Exception($"TDS message type {type:X2} is not supported");
                    }
                }
                catch (Exception e)
                {
                    // Every failure outside login is reported as error 50000 (state 1, severity
                    // 16) with the SQLite or rewrite message, not with SQL Server's own error
                    // numbers.
                    Error(type == 0x10 ? 4060 : 50000, e.Message);
                    Done(type == 0x03 ? (byte)0xFE : (byte)0xFD, 0x02, 0, 0);
                }
                Flush();
                if (type == 0x10 && db == null) break;
            }
        }
        catch (IOException) { }
        catch (Exception e) { Console.Error.WriteLine(e); }
        finally { db?.Dispose(); client.Close(); }
    }

    // ---- packets ----
    bool ReadMessage(out byte type, out byte status, out byte[] data)
    {
        var ms = new MemoryStream();
        type = 0; status = 0;
        var h = new byte[8];
        bool first = true;
        while (true)
        {
            if (!ReadExact(h, 8)) { data = null; return false; }
            var body = new byte[((h[2] << 8) | h[3]) - 8];
            if (!ReadExact(body, body.Length)) { data = null; return false; }
            ms.Write(body, 0, body.Length);
            if (first) { type = h[0]; status = h[1]; first = false; }
            if ((h[1] & 0x01) != 0) break;
        }
        data = ms.ToArray();
        return true;
    }

    bool ReadExact(byte[] b, int n)
    {
        for (int off = 0; off < n;)
        {
            int r = net.Read(b, off, n - off);
            if (r <= 0) return false;
            off += r;
        }
        return true;
    }

    void Flush()
    {
        byte[] data = outMs.ToArray();
        outMs.SetLength(0);
        int max = packetSize - 8, off = 0;
        byte id = 1;
        do
        {
            int n = Math.Min(max, data.Length - off);
            bool last = off + n >= data.Length;
            net.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)((n + 8) & 0xFF), 0, 0, id++, 0 }, 0, 8);
            net.Write(data, off, n);
            off += n;
        } while (off < data.Length);
    }

    // ---- login ----
    void PreLogin()
    {
        // VERSION, ENCRYPTION = 2 (not supported: no TLS at all), MARS = 0
        w.Write(new byte[] { 0x00, 0, 16, 0, 6, 0x01, 0, 22, 0, 1, 0x04, 0, 23, 0, 1, 0xFF, 15, 0, 0x07, 0xD0, 0, 0, 0x02, 0x00 });
    }

    void Login(byte[] d)
    {
        packetSize = Math.Max(512, Math.Min(32767, BitConverter.ToInt32(d, 8)));
        int off = BitConverter.ToUInt16(d, 68), len = BitConverter.ToUInt16(d, 70);
        // Only the packet size and the database name are read from the login record; unlike SQL
        // Server, it never checks the user name or password.
        dbName = len > 0 ? Encoding.Unicode.GetString(d, off, len * 2) : "master";
        try { db = Program.Open(dbName); }
        catch (Exception e) { throw new Exception($"Cannot open database \"{dbName}\" requested by the login. {e.Message}"); }
        EnvStr(1, dbName, "master");
        EnvStr(2, "polski", "");
        EnvBytes(7, Collation, new byte[0]);
        EnvStr(4, packetSize.ToString(), packetSize.ToString());
        string prog = "SQL Server";
        w.Write((byte)0xAD); w.Write((ushort)(1 + 4 + 1 + prog.Length * 2 + 4));
        w.Write((byte)1); w.Write(new byte[] { 0x74, 0, 0, 0x04 }); BVar(prog); w.Write(new byte[] { 15, 0, 0x07, 0xD0 });
        Done(0xFD, 0, 0, 0);
    }

    // ---- requests ----
    static int SkipHeaders(byte[] d) => d.Length >= 4 ? BitConverter.ToInt32(d, 0) : 0;

    void Batch(byte[] d)
    {
        int p = SkipHeaders(d);
        string sql = Encoding.Unicode.GetString(d, p, d.Length - p);
        int count = Execute(sql, new List<Param>(), false);
        Done(0xFD, (ushort)(count >= 0 ? 0x10 : 0), 0, count);
    }

    void Rpc(byte[] d)
    {
        int p = SkipHeaders(d);
        while (p < d.Length)
        {
            string name;
            int n = U16(d, ref p);
            // Of procedures sent by id, only sp_executesql (10) runs; any other, such as
            // sp_prepare (11), becomes a name like #11 that RunProcedure does not find.
            if (n == 0xFFFF) { int id = U16(d, ref p); name = id == 10 ? "sp_executesql" : "#" + id; }
            else { name = Encoding.Unicode.GetString(d, p, n * 2); p += n * 2; }
            p += 2;                                             // option flags
            var ps = new List<Param>();
            while (p < d.Length && d[p] != 0xFF && d[p] != 0x80)
            {
                var prm = new Param();
                int nl = d[p++];
                prm.Name = Encoding.Unicode.GetString(d, p, nl * 2); p += nl * 2;
                prm.Output = (d[p++] & 0x01) != 0;
                prm.T = ReadTypeInfo(d, ref p);
                prm.Value = ReadValue(d, ref p, prm.T);
                ps.Add(prm);
            }
            if (p < d.Length) p++;                               // batch separator
            RunProcedure(name.Replace("[", "").Replace("]", "").Split('.').Last(), ps);
        }
    }

    void RunProcedure(string name, List<Param> ps)
    {
        string body;
        var args = ps;
        if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
        {
            body = Convert.ToString(ps[0].Value);
            // The second sp_executesql argument, the parameter declaration list, is skipped, so
            // its types are neither applied nor checked.
            args = ps.Skip(2).ToList();
        }
        else
        {
            using (var cmd = new SqliteCommand("SELECT BODY FROM _procedures WHERE NAME = @n", db))
            {
                cmd.Parameters.AddWithValue("@n", name);
                body = cmd.ExecuteScalar() as string;
            }
            if (body == null)
            {
                Error(2812, $"Could not find stored procedure '{name}'.");
                Done(0xFE, 0x02, 0, 0);
                return;
            }
        }
        int count = Execute(body, args, true);
        // The return status is always written as 0, whatever the body does.
        w.Write((byte)0x79); w.Write(0);
        for (int i = 0; i < ps.Count; i++)
        {
            var prm = ps[i];
            if (!prm.Output) continue;
            w.Write((byte)0xAC); w.Write((ushort)i); BVar(prm.Name); w.Write((byte)0x01);
            w.Write(0); w.Write((ushort)0); WriteTypeInfo(prm.T); WriteValue(prm.T, prm.Value);
        }
        Done(0xFE, (ushort)(count >= 0 ? 0x10 : 0), 0, count);
    }

    void TransactionRequest(byte[] d)
    {
        int p = SkipHeaders(d);
        int kind = U16(d, ref p);
        string name = kind == 5 ? Encoding.Unicode.GetString(d, p + 2, d[p + 1] * 2) : p < d.Length ? Encoding.Unicode.GetString(d, p + 1, d[p] * 2) : "";
        byte[] desc = BitConverter.GetBytes(tranId);
        switch (kind)
        {
            case 5:                                             // BEGIN
                // A BEGIN inside an open transaction starts nothing and returns the current
                // descriptor, so transactions do not nest, unlike SQL Server's @@TRANCOUNT.
                if (!inTran) { Sql("BEGIN IMMEDIATE"); inTran = true; desc = BitConverter.GetBytes(++tranId); }
                EnvBytes(8, desc, new byte[0]);
                break;
            case 7:                                             // COMMIT
                if (inTran) Sql("COMMIT");
                inTran = false;
                EnvBytes(9, new byte[0], desc);
                break;
            case 8:                                             // ROLLBACK (to a savepoint when named)
                if (name.Length > 0) { Sql($"ROLLBACK TO \"{name}\""); break; }
                if (inTran) Sql("ROLLBACK");
                inTran = false;
                EnvBytes(10, new byte[0], desc);
                break;
            case 9: Sql($"SAVEPOINT \"{name}\""); break;        // SAVE
            default: throw new Exception($"Transaction request {kind} is not supported");
        }
        Done(0xFD, 0, 0, 0);
    }

    void Sql(string sql) { using (var cmd = new SqliteCommand(sql, db)) cmd.ExecuteNonQuery(); }

    // ---- running statements ----
    /// <summary>Runs the rewritten statements; result sets go to the client, except one whose columns are
    /// all OUTPUT parameters: it sets their values. Returns the rows changed, -1 when none.</summary>
    int Execute(string sql, List<Param> ps, bool inProc)
    {
        string text = Rewrite(sql, out var names);
        using (var cmd = new SqliteCommand(text, db))
        {
            foreach (var n in names)
            {
                var prm = ps.FirstOrDefault(x => x.Name.TrimStart('@').Equals(n.Substring(1), StringComparison.OrdinalIgnoreCase));
                // A parameter the text uses but the request does not send is bound as NULL, where
                // SQL Server would fail on an undeclared variable.
                cmd.Parameters.AddWithValue(n, ToSqlite(prm?.Value));
            }
            using (var r = cmd.ExecuteReader())
            {
                do
                {
                    if (r.FieldCount == 0) continue;
                    var cols = Enumerable.Range(0, r.FieldCount).Select(r.GetName).ToArray();
                    var schema = r.GetSchemaTable();
                    var decls = schema.Rows.Cast<DataRow>().Select(x => x["BaseColumnName"] is string bc && x["BaseTableName"] is string bt ? DeclType(bt, bc) : null).ToArray();
                    var rows = new List<object[]>();
                    while (r.Read()) { var v = new object[r.FieldCount]; r.GetValues(v); rows.Add(v); }
                    // A result set whose columns all name OUTPUT parameters is not sent. Its first
                    // row becomes their values, or NULL when it has no rows. In SQL Server, output
                    // values come only from assignments.
                    var outs = cols.Select(c => ps.FirstOrDefault(x => x.Output && x.Name.TrimStart('@').Equals(c.TrimStart('@'), StringComparison.OrdinalIgnoreCase))).ToArray();
                    if (outs.All(o => o != null))
                    {
                        for (int i = 0; i < cols.Length; i++) outs[i].Value = rows.Count > 0 ? rows[0][i] : null;
                        continue;
                    }
                    SendResult(cols, decls, rows);
                    Done(inProc ? (byte)0xFF : (byte)0xFD, 0x11, 0xC1, rows.Count);
                } while (r.NextResult());
                return r.RecordsAffected;
            }
        }
    }

    static object ToSqlite(object v)
    {
        switch (v)
        {
            case null: return DBNull.Value;
            // Decimals reach SQLite as double, keeping about 15 to 17 significant digits instead
            // of SQL Server's exact value. For example, 12345678901234567.89 loses its cents.
            case decimal m: return (double)m;
            case bool b: return b ? 1L : 0L;
            case DateTime t: return DateText(t);
            default: return v;
        }
    }

    /// <summary>Dates are stored as text that sorts: the day alone at midnight, else with the time.</summary>
    public static string DateText(DateTime t) =>
        t.ToString(t.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : t.Millisecond == 0 ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);

    static readonly Regex TopRx = new Regex(@"\bselect(\s+distinct)?\s+top\s*\(?\s*(\d+)\s*\)?", RegexOptions.IgnoreCase);
    static readonly Regex[] Drops = {
        new Regex(@"\b(dbo|\[dbo\])\.", RegexOptions.IgnoreCase),
        new Regex(@"\bwith\s*\(\s*nolock\s*\)", RegexOptions.IgnoreCase) };
    static readonly Regex IsNullRx = new Regex(@"\bisnull\s*\(", RegexOptions.IgnoreCase);
    static readonly Regex CastDateRx = new Regex(@"\bcast\s*\(\s*([\w\.\[\]]+)\s+as\s+(?:small)?datetime2?\s*\)", RegexOptions.IgnoreCase);
    static readonly Regex DateLitRx = new Regex(@"^'((?:19|20)\d\d)(0[1-9]|1[0-2])(0[1-9]|[12]\d|3[01])'$");
    static readonly Regex CompareEndRx = new Regex(@"(<|>|=|\bbetween|\band)\s*$", RegexOptions.IgnoreCase);
    static readonly Regex DateRx = new Regex(@"^\d{4}-\d\d-\d\d( \d\d:\d\d:\d\d(\.\d{1,3})?)?$");
    static readonly Regex ParamRx = new Regex(@"@\w+");

    /// <summary>T-SQL the code sends -> SQLite, outside string literals only; names = @parameters used.</summary>
    public static string Rewrite(string sql, out List<string> names)
    {
        var sb = new StringBuilder();
        names = new List<string>();
        string limit = null;
        int i = 0;
        while (i < sql.Length)
        {
            int q = sql.IndexOf('\'', i);
            string code = sql.Substring(i, (q < 0 ? sql.Length : q) - i);
            // Only a single TOP in the text becomes a LIMIT, appended to the end of the whole
            // text. A second TOP empties the limit, so a batch of two SELECT TOP 5 queries returns
            // all rows of both.
            code = TopRx.Replace(code, m => { limit = limit == null ? m.Groups[2].Value : ""; return "select" + m.Groups[1].Value + " "; });
            foreach (var rx in Drops) code = rx.Replace(code, "");
            code = IsNullRx.Replace(code, "ifnull(");
            code = CastDateRx.Replace(code, "$1");
            foreach (Match m in ParamRx.Matches(code)) if (!names.Contains(m.Value)) names.Add(m.Value);
            if (q >= 0 && Regex.IsMatch(code, @"(^|\W)[Nn]$")) code = code.Substring(0, code.Length - 1);
            sb.Append(code);
            if (q < 0) break;
            int j = q + 1;
            while (j < sql.Length && (sql[j] != '\'' || (j + 1 < sql.Length && sql[j + 1] == '\''))) j += sql[j] == '\'' ? 2 : 1;
            string lit = sql.Substring(q, Math.Min(j + 1, sql.Length) - q);
            var dm = DateLitRx.Match(lit);
            // A compact date literal after a comparison, such as d >= '20240131', becomes
            // '2024-01-31' to match stored DateText values. Elsewhere, for example as an INSERT
            // value, it stays '20240131', which SQL Server would still read as a date.
            if (dm.Success && CompareEndRx.IsMatch(sb.ToString())) lit = $"'{dm.Groups[1]}-{dm.Groups[2]}-{dm.Groups[3]}'";
            sb.Append(lit);
            i = j + 1;
        }
        string result = sb.ToString();
        if (!string.IsNullOrEmpty(limit)) result = result.TrimEnd().TrimEnd(';') + " LIMIT " + limit;
        return result;
    }

    // ---- results ----
    void SendResult(string[] cols, string[] decls, List<object[]> rows)
    {
        var types = new TypeInfo[cols.Length];
        for (int i = 0; i < cols.Length; i++) types[i] = ColumnType(decls[i], rows.Select(x => x[i]).Where(v => !(v is DBNull)).ToList());
        w.Write((byte)0x81); w.Write((ushort)cols.Length);
        for (int i = 0; i < cols.Length; i++)
        {
            w.Write(0); w.Write((ushort)0x0001); WriteTypeInfo(types[i]); BVar(cols[i]);
        }
        foreach (var row in rows)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < cols.Length; i++) WriteValue(types[i], row[i]);
        }
    }

    string DeclType(string table, string col)
    {
        string key = table + "." + col;
        if (!declTypes.TryGetValue(key, out var t))
        {
            using (var cmd = new SqliteCommand("SELECT type FROM pragma_table_info(@t) WHERE name = @c COLLATE NOCASE", db))
            {
                cmd.Parameters.AddWithValue("@t", table); cmd.Parameters.AddWithValue("@c", col);
                t = declTypes[key] = (cmd.ExecuteScalar() as string ?? "").ToUpperInvariant();
            }
        }
        return t;
    }

    /// <summary>The declared type picks the TDS type where the values fit it; else a guess from the values.</summary>
    static TypeInfo ColumnType(string decl, List<object> vals)
    {
        bool ints = vals.All(v => v is long), nums = vals.All(v => v is long || v is double);
        bool small = vals.All(v => v is long l && l >= int.MinValue && l <= int.MaxValue);
        TypeInfo text = TypeInfo.Of(0xE7, vals.Any(v => Convert.ToString(v, CultureInfo.InvariantCulture).Length > 4000) ? 0xFFFF : 8000);
        text.Coll = Collation;
        if (!string.IsNullOrEmpty(decl))
        {
            if (decl.Contains("BIGINT") && ints) return TypeInfo.Of(0x26, 8);
            if (decl.Contains("BIT") || decl.Contains("BOOL")) { if (ints) return TypeInfo.Of(0x68, 1); }
            else if (decl.Contains("INT") && ints) return TypeInfo.Of(0x26, small ? 4 : 8);
            if ((decl.Contains("DEC") || decl.Contains("NUMERIC") || decl.Contains("MONEY")) && nums)
            {
                var m = Regex.Match(decl, @"\((\d+)\s*(?:,\s*(\d+))?\)");
                byte prec = m.Success ? byte.Parse(m.Groups[1].Value) : (byte)19, scale = m.Success && m.Groups[2].Success ? byte.Parse(m.Groups[2].Value) : (byte)4;
                return new TypeInfo { Type = 0x6A, MaxLen = 17, Prec = prec, Scale = scale };
            }
            if ((decl.Contains("DATE") || decl.Contains("TIME")) && vals.All(v => v is string s && DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out _)))
                return TypeInfo.Of(0x6F, 8);
            if ((decl.Contains("FLOA") || decl.Contains("REAL") || decl.Contains("DOUB")) && nums) return TypeInfo.Of(0x6D, 8);
            if (decl.Contains("CHAR") || decl.Contains("TEXT") || decl.Contains("CLOB")) return text;
        }
        // Types come from the declared SQLite type and this result's values, not from a fixed
        // schema. An undeclared column with no non-null values is sent as int, and one query can
        // give different types from run to run.
        if (vals.Count == 0) return TypeInfo.Of(0x26, 4);
        if (ints) return TypeInfo.Of(0x26, small ? 4 : 8);
        if (nums) return TypeInfo.Of(0x6D, 8);
        if (vals.All(v => v is string s && DateRx.IsMatch(s))) return TypeInfo.Of(0x6F, 8);
        if (vals.All(v => v is byte[])) return TypeInfo.Of(0xA5, vals.Any(v => ((byte[])v).Length > 8000) ? 0xFFFF : 8000);
        return text;
    }

    // ---- TYPE_INFO and values ----
    static int U16(byte[] d, ref int p) { int v = BitConverter.ToUInt16(d, p); p += 2; return v; }

    static TypeInfo ReadTypeInfo(byte[] d, ref int p)
    {
        var t = new TypeInfo { Type = d[p++] };
        switch (t.Type)
        {
            case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x6E: case 0x24: t.MaxLen = d[p++]; break;
            case 0x6A: case 0x6C: t.MaxLen = d[p++]; t.Prec = d[p++]; t.Scale = d[p++]; break;
            case 0xE7: case 0xA7: case 0xAF: case 0xEF: t.MaxLen = U16(d, ref p); t.Coll = d.Skip(p).Take(5).ToArray(); p += 5; break;
            case 0xA5: case 0xAD: t.MaxLen = U16(d, ref p); break;
            case 0x63: case 0x23: t.MaxLen = BitConverter.ToInt32(d, p); p += 4; t.Coll = d.Skip(p).Take(5).ToArray(); p += 5; break;
            case 0x22: t.MaxLen = BitConverter.ToInt32(d, p); p += 4; break;
            default: throw new Exception($"Parameter type {t.Type:X2} is not supported");
        }
        return t;
    }

    static object ReadValue(byte[] d, ref int p, TypeInfo t)
    {
        int len = 0;
        byte[] bytes;
        if (t.Plp)
        {
            if (BitConverter.ToUInt64(d, p) == ulong.MaxValue) { p += 8; return null; }
            p += 8;
            var ms = new MemoryStream();
            while (true) { int n = BitConverter.ToInt32(d, p); p += 4; if (n == 0) break; ms.Write(d, p, n); p += n; }
            bytes = ms.ToArray();
            len = bytes.Length;
        }
        else
        {
            switch (t.Type)
            {
                case 0x63: case 0x23: case 0x22: len = BitConverter.ToInt32(d, p); p += 4; if (len == -1) return null; break;
                case 0xE7: case 0xA7: case 0xAF: case 0xEF: case 0xA5: case 0xAD: len = U16(d, ref p); if (len == 0xFFFF) return null; break;
                default: len = d[p++]; if (len == 0) return null; break;
            }
            bytes = d.Skip(p).Take(len).ToArray();
            p += len;
        }
        switch (t.Type)
        {
            case 0x26: return len == 1 ? bytes[0] : len == 2 ? BitConverter.ToInt16(bytes, 0) : len == 4 ? BitConverter.ToInt32(bytes, 0) : BitConverter.ToInt64(bytes, 0);
            case 0x68: return bytes[0] != 0;
            case 0x6D: return len == 4 ? BitConverter.ToSingle(bytes, 0) : BitConverter.ToDouble(bytes, 0);
            case 0x6F:
                return len == 4 ? Base1900.AddDays(BitConverter.ToUInt16(bytes, 0)).AddMinutes(BitConverter.ToUInt16(bytes, 2))
                    : Base1900.AddDays(BitConverter.ToInt32(bytes, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(bytes, 4) * 10 / 3.0));
            case 0x6E:
                long money = len == 4 ? BitConverter.ToInt32(bytes, 0) : ((long)BitConverter.ToInt32(bytes, 0) << 32) | BitConverter.ToUInt32(bytes, 4);
                return money / 10000m;
            case 0x6A: case 0x6C:
                var b = new byte[16];
                Array.Copy(bytes, 1, b, 0, Math.Min(16, len - 1));
                return new decimal(BitConverter.ToInt32(b, 0), BitConverter.ToInt32(b, 4), BitConverter.ToInt32(b, 8), bytes[0] == 0, t.Scale);
            case 0x24: return new Guid(bytes).ToString();
            case 0xA7: case 0xAF: case 0x23: return Cp1250.GetString(bytes);
            case 0xA5: case 0xAD: case 0x22: return bytes;
            default: return Encoding.Unicode.GetString(bytes);
        }
    }

    void WriteTypeInfo(TypeInfo t)
    {
        w.Write(t.Type);
        switch (t.Type)
        {
            case 0x6A: case 0x6C: w.Write((byte)t.MaxLen); w.Write(t.Prec); w.Write(t.Scale); break;
            case 0xE7: case 0xA7: case 0xAF: case 0xEF: w.Write((ushort)t.MaxLen); w.Write(t.Coll ?? Collation); break;
            case 0xA5: case 0xAD: w.Write((ushort)t.MaxLen); break;
            default: w.Write((byte)t.MaxLen); break;
        }
    }

    void WriteValue(TypeInfo t, object v)
    {
        if (v is DBNull) v = null;
        bool chars = t.Type == 0xE7 || t.Type == 0xA7 || t.Type == 0xAF || t.Type == 0xEF || t.Type == 0xA5 || t.Type == 0xAD;
        if (chars)
        {
            byte[] b = v == null ? null : v as byte[] ?? (t.Type == 0xA7 || t.Type == 0xAF ? Cp1250 : Encoding.Unicode)
                .GetBytes(v is DateTime dt ? DateText(dt) : Convert.ToString(v, CultureInfo.InvariantCulture));
            if (t.Plp)
            {
                if (b == null) { w.Write(ulong.MaxValue); return; }
                w.Write((ulong)b.Length);
                if (b.Length > 0) { w.Write(b.Length); w.Write(b); }
                w.Write(0);
                return;
            }
            if (b == null) { w.Write((ushort)0xFFFF); return; }
            if (b.Length > t.MaxLen) Array.Resize(ref b, t.MaxLen & ~1);
            w.Write((ushort)b.Length); w.Write(b);
            return;
        }
        if (v == null) { w.Write((byte)0); return; }
        switch (t.Type)
        {
            case 0x26:
                long l = Convert.ToInt64(v, CultureInfo.InvariantCulture);
                w.Write((byte)t.MaxLen);
                if (t.MaxLen == 1) w.Write((byte)l); else if (t.MaxLen == 2) w.Write((short)l); else if (t.MaxLen == 4) w.Write((int)l); else w.Write(l);
                break;
            case 0x68: w.Write((byte)1); w.Write((byte)(Convert.ToInt64(v) != 0 ? 1 : 0)); break;
            case 0x6D:
                double f = Convert.ToDouble(v, CultureInfo.InvariantCulture);
                w.Write((byte)t.MaxLen);
                if (t.MaxLen == 4) w.Write((float)f); else w.Write(f);
                break;
            case 0x6F:
                DateTime d = v is DateTime x ? x : DateTime.Parse(Convert.ToString(v), CultureInfo.InvariantCulture);
                w.Write((byte)t.MaxLen);
                if (t.MaxLen == 4) { w.Write((ushort)(d.Date - Base1900).Days); w.Write((ushort)d.TimeOfDay.TotalMinutes); break; }
                uint ticks = (uint)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3);
                w.Write((d.Date - Base1900).Days); w.Write(ticks);
                break;
            case 0x6E:
                long money = (long)Math.Round(Convert.ToDecimal(v, CultureInfo.InvariantCulture) * 10000m);
                w.Write((byte)t.MaxLen);
                if (t.MaxLen == 4) w.Write((int)money); else { w.Write((int)(money >> 32)); w.Write((uint)money); }
                break;
            case 0x6A: case 0x6C:
                decimal m = Math.Round(Convert.ToDecimal(v, CultureInfo.InvariantCulture), t.Scale);
                int[] bits = decimal.GetBits(decimal.Truncate(Math.Abs(m) * (decimal)Math.Pow(10, t.Scale)));
                // Decimals always go out at the 17-byte length whatever their precision, whereas
                // SQL Server sends 5, 9, 13 or 17 bytes by precision.
                w.Write((byte)17); w.Write((byte)(m < 0 ? 0 : 1)); w.Write(bits[0]); w.Write(bits[1]); w.Write(bits[2]); w.Write(0);
                break;
            case 0x24: w.Write((byte)16); w.Write(Guid.Parse(Convert.ToString(v)).ToByteArray()); break;
            default: throw new Exception($"Type {t.Type:X2} cannot be sent");
        }
    }

    // ---- tokens ----
    void BVar(string s) { w.Write((byte)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }

    void EnvStr(byte type, string nv, string ov)
    {
        w.Write((byte)0xE3); w.Write((ushort)(3 + 2 * (nv.Length + ov.Length))); w.Write(type); BVar(nv); BVar(ov);
    }

    void EnvBytes(byte type, byte[] nv, byte[] ov)
    {
        w.Write((byte)0xE3); w.Write((ushort)(3 + nv.Length + ov.Length)); w.Write(type);
        w.Write((byte)nv.Length); w.Write(nv); w.Write((byte)ov.Length); w.Write(ov);
    }

    void Done(byte token, ushort status, ushort curCmd, long count)
    {
        w.Write(token); w.Write(status); w.Write(curCmd); w.Write(Math.Max(0, count));
    }

    void Error(int number, string msg)
    {
        Console.Error.WriteLine($"[{dbName}] error {number}: {msg}");
        string server = "127.0.0.1";
        w.Write((byte)0xAA); w.Write((ushort)(4 + 1 + 1 + 2 + 2 * msg.Length + 1 + 2 * server.Length + 1 + 4));
        w.Write(number); w.Write((byte)1); w.Write((byte)16);
        w.Write((ushort)msg.Length); w.Write(Encoding.Unicode.GetBytes(msg)); BVar(server); BVar(""); w.Write(0);
    }
}
