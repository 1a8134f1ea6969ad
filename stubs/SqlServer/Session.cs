// Stand-in for Microsoft SQL Server (a TDS server that runs T-SQL on PostgreSQL).
// This file: one client session = one PostgreSQL connection. Runs a batch statement by statement
// (rewritten by TSql.cs), keeps SQL Server's session state (transaction, variables, SCOPE_IDENTITY, @@ROWCOUNT, NOCOUNT)
// and hands results to a sink (the TDS writer, or nothing for schema scripts).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Npgsql;

namespace SqlServerStandIn;

/// <summary>A result column: name as SQL Server gives it and the SQL Server type ("int", "nvarchar(50)", "decimal(18,2)", ...).</summary>
public sealed class Col { public string Name, Type; }

public interface ISink
{
    void Result(List<Col> cols, List<object[]> rows);
    void Done(int curCmd, long rows, bool count);      // end of one statement
    void Error(SqlErr e);
    void TxChange(byte type, long id);                 // 8 begin, 9 commit, 10 rollback
    void DbChange(string db);
}

public sealed class NullSink : ISink
{
    public int Errors;
    public void Result(List<Col> cols, List<object[]> rows) { }
    public void Done(int curCmd, long rows, bool count) { }
    public void Error(SqlErr e) => Errors++;
    public void TxChange(byte type, long id) { }
    public void DbChange(string db) { }
}

public sealed class Session : IRewriteContext, IDisposable
{
    public const int CmdSelect = 0xC1, CmdInsert = 0xC3, CmdDelete = 0xC4, CmdUpdate = 0xC5;
    readonly Databases dbs; readonly string who;
    DbMeta meta; NpgsqlConnection pg; NpgsqlTransaction tx;
    static long txCounter;
    public long TxId { get; private set; }
    readonly Dictionary<string, Node> vars = new(StringComparer.OrdinalIgnoreCase);
    readonly Dictionary<string, (string b, List<string> args)> varTypes = new(StringComparer.OrdinalIgnoreCase);
    Dictionary<string, Node> prms = new(StringComparer.OrdinalIgnoreCase);
    decimal? lastIdentity, scopeIdentity; long rowcount; bool nocount;   // @@IDENTITY is per session, SCOPE_IDENTITY() per batch
    volatile NpgsqlCommand current; public volatile bool Cancelled;
    string lastPg, curOrig;

    public Session(Databases dbs, DbMeta meta, string who) { this.dbs = dbs; this.who = who; Use(meta); }
    public string DatabaseName => meta.Name;

    void Use(DbMeta m)
    {
        // Switching database here rolls back any open transaction and opens a new connection,
        // unlike SQL Server, where a USE inside a transaction leaves that transaction open.
        if (tx != null) { try { tx.Rollback(); } catch { } tx = null; }
        pg?.Dispose();
        meta = m; pg = new NpgsqlConnection(dbs.ConnString(m.PgName)); pg.Open();
    }

    public void Dispose() { try { tx?.Rollback(); } catch { } pg?.Dispose(); }

    public void Cancel() { Cancelled = true; try { current?.Cancel(); } catch { } }

    /// <summary>sp_reset_connection: what a pooled connection gets when it is reused.</summary>
    public void Reset(bool keepTx)
    {
        if (!keepTx && tx != null) { try { tx.Rollback(); } catch { } tx = null; TxId = 0; }
        vars.Clear(); varTypes.Clear(); lastIdentity = scopeIdentity = null; rowcount = 0; nocount = false;
    }

    // ---------------- IRewriteContext ----------------
    public Node Var(string name)
    {
        if (name.StartsWith("@@"))
            switch (name.ToUpperInvariant())
            {
                case "@@ROWCOUNT": return Node.Raw(rowcount.ToString(CultureInfo.InvariantCulture), true);
                // @@TRANCOUNT here can only be 0 or 1, unlike SQL Server, where each nested BEGIN
                // TRANSACTION raises it by one.
                case "@@TRANCOUNT": return Node.Raw(tx != null ? "1" : "0", true);
            }
        return vars.TryGetValue(name, out var v) ? v : prms.TryGetValue(name, out v) ? v : null;
    }
    public string ScopeIdentity => scopeIdentity?.ToString(CultureInfo.InvariantCulture) ?? "NULL";
    public string SessionIdentity => lastIdentity?.ToString(CultureInfo.InvariantCulture) ?? "NULL";
    public string IdentityColumn(string table) { meta.Refresh(pg); return meta.Identity.TryGetValue(table, out var c) ? c : null; }

    // ---------------- transactions (TDS transaction manager and T-SQL) ----------------
    public long Begin(System.Data.IsolationLevel iso, ISink sink)
    {
        // A BEGIN while a transaction is already open does nothing and returns the same id, unlike
        // SQL Server, which nests the transaction and raises @@TRANCOUNT.
        if (tx == null) { tx = pg.BeginTransaction(iso); TxId = Interlocked.Increment(ref txCounter); sink.TxChange(8, TxId); }
        return TxId;
    }
    public void Commit(ISink sink)
    {
        if (tx == null) throw new SqlErr(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
        // COMMIT here always commits the whole PostgreSQL transaction, unlike SQL Server, where a
        // COMMIT inside nested BEGINs only lowers @@TRANCOUNT and the work is committed by the
        // outermost one.
        var id = TxId; try { tx.Commit(); } finally { tx = null; TxId = 0; } sink.TxChange(9, id);
    }
    public void Rollback(ISink sink)
    {
        if (tx == null) throw new SqlErr(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
        var id = TxId; try { tx.Rollback(); } finally { tx = null; TxId = 0; } sink.TxChange(10, id);
    }

    // ---------------- batches ----------------
    /// <summary>Runs a T-SQL batch. Stops at the first failing statement (its error is logged and sent), or goes on
    /// when continueOnError (schema scripts). Returns the number of failed statements.</summary>
    public int Execute(string sql, Dictionary<string, Node> parameters, ISink sink, bool continueOnError = false)
    {
        var proc = ProcRe.Match(sql);
        if (proc.Success) return CreateProcedure(sql, proc, sink);
        prms = parameters ?? new Dictionary<string, Node>(StringComparer.OrdinalIgnoreCase);
        vars.Clear(); varTypes.Clear(); scopeIdentity = null;
        List<List<Node>> stmts;
        try { stmts = TSql.Split(TSql.Lex(sql)); }
        catch (SqlErr e) { Log.Error(meta.Name + " " + who, sql, null, $"{e.Number}: {e.Message}"); sink.Error(e); return 1; }
        int failed = 0;
        foreach (var st in stmts)
        {
            if (Cancelled) break;
            lastPg = null;
            string orig = curOrig = TSql.Original(sql, st);
            try { Statement(st, sink); }
            catch (Exception ex)
            {
                var e = Map(ex, orig);
                if (Cancelled) break;
                failed++;
                Log.Error(meta.Name + " " + who, orig, lastPg, $"{e.Number}: {e.Message}" + (ex is PostgresException pe ? $" [PG {pe.SqlState}: {pe.MessageText}]" : ex is SqlErr ? "" : $" [{ex.GetType().Name}]"), e.Number is 2627 or 137 ? "REFUSED" : "ERROR");
                sink.Error(e);
                // Without continueOnError the batch ends at the first failing statement, unlike
                // SQL Server, where many errors, such as a constraint violation, end only that
                // statement and the rest of the batch still runs unless XACT_ABORT is on.
                if (!continueOnError) break;
            }
        }
        return failed;
    }

    // ---------------- stored procedures ----------------
    static readonly Regex ProcRe = new(@"^\s*(?:--[^\n]*\n\s*)*CREATE\s+PROC(?:EDURE)?\s+(?<name>[^\s(]+)\s*(?<params>.*?)\s+AS\s+(?:BEGIN\b(?<body>.*)\bEND\s*;?\s*$|(?<body>.*)$)",
        RegexOptions.Singleline | RegexOptions.IgnoreCase);
    static string ProcName(string name) => name.Split('.')[^1].Trim('[', ']').ToLowerInvariant();

    /// <summary>CREATE PROCEDURE: its parameters and body are kept as written (ss.procs) and run as a batch when called.</summary>
    int CreateProcedure(string sql, Match m, ISink sink)
    {
        try
        {
            // An existing procedure of the same name is overwritten by the upsert, unlike SQL
            // Server, where CREATE PROCEDURE on an existing name fails with error 2714.
            using var cmd = new NpgsqlCommand("INSERT INTO ss.procs (name, params, body) VALUES ($1, $2, $3) ON CONFLICT (name) DO UPDATE SET params = EXCLUDED.params, body = EXCLUDED.body", pg, tx);
            cmd.Parameters.AddWithValue(ProcName(m.Groups["name"].Value)); cmd.Parameters.AddWithValue(m.Groups["params"].Value); cmd.Parameters.AddWithValue(m.Groups["body"].Value);
            cmd.ExecuteNonQuery();
            sink.Done(0, 0, false); return 0;
        }
        catch (Exception ex) { var e = Map(ex, sql); Log.Error(meta.Name + " " + who, sql, null, $"{e.Number}: {e.Message}"); sink.Error(e); return 1; }
    }

    /// <summary>EXEC of a stored procedure (RPC): the arguments become the body's parameters, OUTPUT parameters are
    /// declared before the body and their values returned.</summary>
    public List<(string name, string value)> ExecProc(string name, List<(string name, object value, string kind)> args, ISink sink)
    {
        string pars, body;
        using (var cmd = new NpgsqlCommand("SELECT params, body FROM ss.procs WHERE name = $1", pg, tx))
        {
            cmd.Parameters.AddWithValue(ProcName(name));
            using var r = cmd.ExecuteReader();
            if (!r.Read()) throw new SqlErr(2812, $"Could not find stored procedure '{name}'.");
            pars = r.GetString(0); body = r.GetString(1);
        }
        var prm = new Dictionary<string, Node>(StringComparer.OrdinalIgnoreCase);
        var outs = new List<string>(); var declare = new StringBuilder();
        int depth = 0, start = 0;
        var decls = new List<string>();
        for (int i = 0; i <= pars.Length; i++)
        {
            if (i == pars.Length || (pars[i] == ',' && depth == 0)) { if (pars[start..i].Trim().Length > 0) decls.Add(pars[start..i].Trim()); start = i + 1; }
            else if (pars[i] == '(') depth++; else if (pars[i] == ')') depth--;
        }
        foreach (var d in decls)
        {
            var pm = Regex.Match(d, @"^(?<n>@\w+)\s+(?:AS\s+)?(?<t>.+?)(?:\s*=\s*(?<def>.+?))?(?<out>\s+OUT(?:PUT)?)?$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            string n = pm.Groups["n"].Value;
            if (pm.Groups["out"].Success) { outs.Add(n); declare.Append($"DECLARE {n} {pm.Groups["t"].Value};\n"); continue; }
            var a = args.FirstOrDefault(x => string.Equals(x.name, n, StringComparison.OrdinalIgnoreCase));
            if (a.name != null) prm[n] = Params.Literal(a.value, a.kind);
            else if (pm.Groups["def"].Success) prm[n] = Node.Raw(pm.Groups["def"].Value, true);
            else throw new SqlErr(201, $"Procedure or function '{name}' expects parameter '{n}', which was not supplied.");
        }
        Execute(declare + body, prm, sink);
        return outs.Select(o => (o, vars.TryGetValue(o, out var v) && v.Kind == K.Str ? v.Text : null)).ToList();
    }

    /// <summary>Runs one GO batch of a schema script; failed statements are logged and skipped.</summary>
    public int RunScript(string batch) => Execute(batch, null, new NullSink(), true);

    void Statement(List<Node> st, ISink sink)
    {
        string verb = st[0].Kind == K.Word ? st[0].Text.ToUpperInvariant() : "";
        switch (verb)
        {
            case "SET": Set(st, sink); return;
            case "DECLARE": Declare(st); sink.Done(0, 0, false); return;
            // Only BEGIN TRAN or BEGIN TRANSACTION is matched, so a bare BEGIN ... END block
            // outside an IF reaches the syntax error below, while SQL Server runs it. T-SQL BEGIN
            // always asks for ReadCommitted, even after a SET TRANSACTION ISOLATION LEVEL.
            case "BEGIN" when st.Count > 1 && st[1].IsAny("TRAN", "TRANSACTION"):
                Begin(System.Data.IsolationLevel.ReadCommitted, sink); sink.Done(0, 0, false); return;
            case "COMMIT": Commit(sink); sink.Done(0, 0, false); return;
            case "ROLLBACK": Rollback(sink); sink.Done(0, 0, false); return;
            // Both are accepted without effect, unlike SQL Server, where SAVE TRANSACTION sets a
            // savepoint that can later be rolled back to, and PRINT sends its text to the client
            // as an informational message.
            case "SAVE": case "PRINT": sink.Done(0, 0, false); return;
            case "USE":
                var db = st[1].Ident; Use(dbs.Ensure(db)); sink.DbChange(meta.Name); sink.Done(0, 0, false); return;
            case "SELECT" when st.Count > 2 && st[1].Kind == K.Var && st[2].IsOp("="):
                AssignSelect(st); sink.Done(0, 0, false); return;
            case "SELECT": case "INSERT": case "UPDATE": case "DELETE": case "WITH": case "CREATE": case "ALTER": case "DROP": case "TRUNCATE": case "MERGE":
                Query(st, sink); return;
            case "IF": If(st, sink); return;
            case "":
                if (st[0].Kind == K.Group) { Query(st, sink); return; }
                break;
        }
        throw new SqlErr(156, $"Incorrect syntax near the keyword '{(st[0].Text ?? st[0].Ident)}'. (This statement form is not supported by the SQL Server stand-in.)");
    }

    /// <summary>IF cond stmt, or IF cond BEGIN stmts END: the condition is evaluated on PostgreSQL and the body runs when it holds.</summary>
    void If(List<Node> st, ISink sink)
    {
        int b = st.FindIndex(1, x => x.Kind == K.Word && TSql.Starters.Contains(x.Text));
        if (b < 2) throw new SqlErr(156, "Incorrect syntax near the keyword 'IF'.");
        var q = new List<Node> { Node.Raw("SELECT (") }; q.AddRange(st.GetRange(1, b - 1)); q.Add(Node.Raw(")"));
        var sql = new Rewriter(this).Emit(q); lastPg = sql;
        bool holds;
        using (var cmd = new NpgsqlCommand(sql, pg, tx)) holds = cmd.ExecuteScalar() is true;
        var body = st.GetRange(b, st.Count - b);
        if (body[0].Is("BEGIN")) body = body.GetRange(1, body.FindLastIndex(x => x.Is("END")) - 1);
        // A false condition only reports Done and runs nothing; an ELSE branch is not looked for.
        if (!holds) { sink.Done(0, 0, false); return; }
        foreach (var s in TSql.Split(body)) Statement(s, sink);
    }

    void Set(List<Node> st, ISink sink)
    {
        if (st.Count > 2 && st[1].Kind == K.Var)
        {
            int eq = 2; if (!st[eq].Kind.Equals(K.Op)) throw new SqlErr(102, "Incorrect syntax near 'SET'.");
            var expr = st.Skip(3).ToList();
            if (st[eq].Text.Length == 2) expr = new List<Node> { st[1], new Node(K.Op, st[eq].Text[..1]), Node.Grp(expr) };
            Assign(st[1].Text, expr);
        }
        else if (st.Count > 3 && st[1].Is("IDENTITY_INSERT") && st[^1].Is("OFF"))
        {
            var t = TSql.Lower(st[^2].Ident); var col = IdentityColumn(t);
            if (col != null) Resync(t, col);
        }
        else if (st.Count > 2 && st[1].Is("NOCOUNT")) nocount = st[2].Is("ON");
        // other SET options (ANSI_NULLS, QUOTED_IDENTIFIER, DATEFORMAT, XACT_ABORT, TRANSACTION ISOLATION LEVEL, ...) are accepted as they are
        sink.Done(0, 0, false);
    }

    void Declare(List<Node> st)
    {
        foreach (var d in TSql.SplitBy(st.Skip(1).ToList(), x => x.Kind == K.Comma))
        {
            if (d.Count < 2 || d[0].Kind != K.Var) throw new SqlErr(102, "Incorrect syntax near 'DECLARE'.");
            int i = 1; if (d[i].Is("AS")) i++;
            if (d[i].Is("TABLE")) throw new SqlErr(156, "Table variables are not supported by the SQL Server stand-in.");
            int eq = d.FindIndex(x => x.IsOp("="));
            var (b, args) = Rewriter.ParseType(d.GetRange(i, (eq < 0 ? d.Count : eq) - i));
            varTypes[d[0].Text] = (b, args);
            vars[d[0].Text] = Rewriter.IsCharType(b) ? new Node(K.Word, "NULL") { Lit = true } : Node.Raw($"CAST(NULL AS {Rewriter.PgType(b, args)})", true);
            if (eq > 0) Assign(d[0].Text, d.Skip(eq + 1).ToList());
        }
    }

    /// <summary>SET @v = expr: evaluated on PostgreSQL, kept as a literal of the declared type.</summary>
    void Assign(string name, List<Node> expr)
    {
        if (!varTypes.TryGetValue(name, out var t)) throw new SqlErr(137, $"Must declare the scalar variable \"{name}\".");
        var sql = "SELECT CAST((" + new Rewriter(this).Emit(expr) + ") AS text)";
        lastPg = sql;
        using var cmd = new NpgsqlCommand(sql, pg, tx);
        SetVar(name, t, cmd.ExecuteScalar());
    }
    void SetVar(string name, (string b, List<string> args) t, object v)
    {
        string pgType = Rewriter.PgType(t.b, t.args);
        if (v == null || v is DBNull) vars[name] = Rewriter.IsCharType(t.b) ? new Node(K.Word, "NULL") { Lit = true } : Node.Raw($"CAST(NULL AS {pgType})", true);
        else if (Rewriter.IsCharType(t.b)) vars[name] = new Node(K.Str, Convert.ToString(v, CultureInfo.InvariantCulture)) { Lit = true };
        else vars[name] = Node.Raw($"CAST({TSql.StrLit(Convert.ToString(v, CultureInfo.InvariantCulture))} AS {pgType})", true);
    }

    /// <summary>SELECT @a = x, @b = y FROM ...: the last row wins.</summary>
    void AssignSelect(List<Node> st)
    {
        var (a, e) = TSql.SelectList(st, 0);
        var items = TSql.SplitBy(st.GetRange(a, e - a), x => x.Kind == K.Comma);
        var names = new List<string>(); var q = new List<Node>(st.Take(a));
        for (int i = 0; i < items.Count; i++)
        {
            var it = items[i];
            if (it.Count < 3 || it[0].Kind != K.Var || !it[1].IsOp("=")) throw new SqlErr(141, "A SELECT statement that assigns a value to a variable must not be combined with data-retrieval operations.");
            if (!varTypes.ContainsKey(it[0].Text)) throw new SqlErr(137, $"Must declare the scalar variable \"{it[0].Text}\".");
            names.Add(it[0].Text);
            if (i > 0) q.Add(new Node(K.Comma, ","));
            q.Add(Node.Raw("CAST((")); q.AddRange(it.Skip(2)); q.Add(Node.Raw(") AS text)"));
        }
        q.AddRange(st.Skip(e));
        var sql = new Rewriter(this).Emit(q); lastPg = sql;
        using var cmd = new NpgsqlCommand(sql, pg, tx);
        using var r = cmd.ExecuteReader();
        object[] last = null;
        while (r.Read()) { last = new object[r.FieldCount]; r.GetValues(last); }
        if (last != null) for (int i = 0; i < names.Count; i++) SetVar(names[i], varTypes[names[i]], last[i]);
    }

    void Resync(string table, string col)
    {
        using var cmd = new NpgsqlCommand($"SELECT setval(pg_get_serial_sequence('{TSql.Q(table).Replace("'", "''")}', '{col.Replace("'", "''")}'), (SELECT COALESCE(MAX({TSql.Q(col)}), 0) FROM {TSql.Q(table)}) + 1, false)", pg, tx);
        cmd.ExecuteNonQuery();
    }

    // ---------------- queries and DML ----------------
    void Query(List<Node> st, ISink sink)
    {
        var r = new Rewriter(this).Translate(st);
        string sql = r.Sql; string idCol = null;
        if (r.Verb == "INSERT" && !r.Returning && (idCol = IdentityColumn(r.Table)) != null) sql += " RETURNING " + TSql.Q(idCol);
        lastPg = sql;
        Log.Stmt(meta.Name, curOrig, sql);
        meta.Refresh(pg);
        if (tx != null) tx.Save("ss_stmt");
        try
        {
            long affected; int count = 0;
            using (var cmd = new NpgsqlCommand(sql, pg, tx) { CommandTimeout = 0 })
            {
                current = cmd;
                if (Cancelled) throw new OperationCanceledException();
                using var rdr = cmd.ExecuteReader();
                do
                {
                    if (rdr.FieldCount == 0) continue;
                    var rows = new List<object[]>();
                    while (rdr.Read())
                    {
                        var row = new object[rdr.FieldCount];
                        for (int i = 0; i < row.Length; i++) row[i] = Value(rdr, i);
                        rows.Add(row);
                    }
                    count += rows.Count;
                    if (idCol != null) { if (rows.Count > 0 && rows[^1][0] != null) scopeIdentity = lastIdentity = Convert.ToDecimal(rows[^1][0]); continue; }
                    sink.Result(Columns(rdr, r, rows), rows);
                } while (rdr.NextResult());
                affected = rdr.RecordsAffected;
                current = null;
            }
            if (tx != null) tx.Release("ss_stmt");
            if (r.Ddl)
            {
                meta.Invalidate();
                if (r.Comments.Count > 0 || (r.TableSpelling != null && r.Verb == "CREATE"))
                {
                    var c = new List<string>();
                    if (r.Verb == "CREATE" && r.TableSpelling != null) c.Add($"COMMENT ON TABLE {TSql.Q(r.Table)} IS {TSql.StrLit(r.TableSpelling)}");
                    c.AddRange(r.Comments.Select(x => $"COMMENT ON COLUMN {TSql.Q(x.table)}.{TSql.Q(x.col)} IS {TSql.StrLit(x.spelling + "|" + x.type)}"));
                    using var cc = new NpgsqlCommand(string.Join(";\n", c), pg, tx); cc.ExecuteNonQuery();
                }
            }
            if (r.Verb == "INSERT" && idCol != null && r.Cols != null && r.Cols.Contains(idCol)) Resync(r.Table, idCol);
            bool isSelect = r.Verb is "SELECT" or "WITH" && affected < 0 || (r.Verb == "SELECT");
            rowcount = isSelect ? count : Math.Max(0, affected);
            int cur = r.Verb switch { "INSERT" => CmdInsert, "UPDATE" => CmdUpdate, "DELETE" => CmdDelete, "SELECT" or "WITH" => CmdSelect, _ => 0 };
            if (r.Verb == "WITH" && affected >= 0) cur = sql.Contains("INSERT INTO") ? CmdInsert : CmdUpdate;
            sink.Done(cur, rowcount, !nocount && cur != 0);
        }
        catch
        {
            current = null;
            if (tx != null) { try { tx.Rollback("ss_stmt"); } catch { } }
            throw;
        }
    }

    static object Value(NpgsqlDataReader r, int i)
    {
        if (r.IsDBNull(i)) return null;
        try
        {
            var v = r.GetValue(i);
            return v switch
            {
                DateOnly d => d.ToDateTime(TimeOnly.MinValue),
                TimeOnly t => t.ToTimeSpan(),
                _ => v
            };
        }
        catch (Exception e) when (e is OverflowException || e is InvalidCastException)
        {
            if (r.GetDataTypeName(i) == "numeric") return Numeric(r.GetStream(i));
            try { return r.GetFieldValue<double>(i); } catch { return r.GetFieldValue<string>(i); }
        }
    }

    /// <summary>A numeric with more digits than System.Decimal holds (PostgreSQL keeps every digit of a product or
    /// quotient), from its binary form, rounded to the digits that fit, as SQL Server's decimal(38) would cut it.</summary>
    static decimal Numeric(System.IO.Stream s)
    {
        var b = new byte[s.Length]; s.ReadExactly(b);
        int U(int o) => (b[o] << 8) | b[o + 1];
        int ndigits = U(0), weight = (short)U(2), sign = U(4);
        var n = System.Numerics.BigInteger.Zero;
        for (int k = 0; k < ndigits; k++) n = n * 10000 + U(8 + 2 * k);
        int exp = 4 * (weight - ndigits + 1);
        if (exp > 0) { n *= System.Numerics.BigInteger.Pow(10, exp); exp = 0; }
        var max = (System.Numerics.BigInteger.One << 96) - 1;
        while (-exp > 28 || n > max) { n = (n + 5) / 10; exp++; }
        var bytes = n.ToByteArray(); var w = new int[3];
        for (int k = 0; k < bytes.Length && k < 12; k++) w[k / 4] |= bytes[k] << (8 * (k % 4));
        return new decimal(w[0], w[1], w[2], sign == 0x4000, (byte)-exp);
    }

    /// <summary>Result column names and SQL Server types. Names: alias / written column name from the select list,
    /// for star columns the schema's spelling (column comment); types: the declared SQL Server type, else from the PostgreSQL type.</summary>
    List<Col> Columns(NpgsqlDataReader rdr, PgStmt r, List<object[]> rows)
    {
        var schema = rdr.GetColumnSchema();
        var cols = new List<Col>(); var names = r.Names;
        int stars = names?.Count(n => n == null) ?? 0, fixedItems = names?.Count(n => n != null) ?? 0;
        int starWidth = stars == 1 ? schema.Count - fixedItems : -1;
        bool positional = names != null && (stars == 0 ? names.Count == schema.Count : stars == 1 && starWidth >= 0);
        int item = 0, inStar = 0;
        for (int i = 0; i < schema.Count; i++)
        {
            var f = schema[i];
            (string name, string type) decl = default;
            bool hasDecl = f.TableOID is uint oid && oid != 0 && f.ColumnAttributeNumber is short att && meta.Cols.TryGetValue((oid, att), out decl);
            string pgName = f.ColumnName, name = null;
            if (positional)
            {
                if (names[item] != null) { name = names[item]; item++; }
                else if (++inStar >= starWidth) { item++; inStar = 0; }
            }
            if (name == null)
            {
                if (hasDecl && string.Equals(decl.name, pgName, StringComparison.OrdinalIgnoreCase)) name = decl.name;
                else if (r.Aliases.TryGetValue(pgName, out var a)) name = a;
                else name = pgName == "?column?" ? "" : pgName;
            }
            cols.Add(new Col { Name = name, Type = hasDecl ? decl.type : PgToSql(f, rows, i) });
        }
        return cols;
    }

    static string PgToSql(Npgsql.Schema.NpgsqlDbColumn f, List<object[]> rows, int i)
    {
        switch (f.DataTypeName)
        {
            case "integer": return "int";
            case "bigint": case "oid": return "bigint";
            case "smallint": return "smallint";
            case "boolean": return "bit";
            case "double precision": return "float";
            case "real": return "real";
            case "numeric":
                if (f.NumericPrecision is int p && p > 0) return $"decimal({p},{f.NumericScale ?? 0})";
                int scale = 0;
                foreach (var row in rows) if (row[i] is decimal d) scale = Math.Max(scale, (decimal.GetBits(d)[3] >> 16) & 0xFF);
                return $"decimal(38,{scale})";
            case "timestamp without time zone": return "datetime2";
            case "timestamp with time zone": return "datetimeoffset";
            case "date": return "date";
            case "time without time zone": return "time";
            case "uuid": return "uniqueidentifier";
            case "bytea": return "varbinary(max)";
            default: return "nvarchar(max)";
        }
    }

    /// <summary>PostgreSQL errors as SQL Server errors (number, message).</summary>
    SqlErr Map(Exception ex, string tsql)
    {
        if (ex is SqlErr se) return se;
        if (ex is OperationCanceledException) return new SqlErr(0, "Operation cancelled by user.", 11);
        if (ex is not PostgresException pe) return new SqlErr(50000, ex.Message);
        string Spell(string lower)
        {
            int at = tsql.IndexOf(lower, StringComparison.OrdinalIgnoreCase);
            return at >= 0 ? tsql.Substring(at, lower.Length) : lower;
        }
        string Quoted(string msg) { int a = msg.IndexOf('"'), b = a >= 0 ? msg.IndexOf('"', a + 1) : -1; return b > a ? msg.Substring(a + 1, b - a - 1) : ""; }
        switch (pe.SqlState)
        {
            case "42P01": return new SqlErr(208, $"Invalid object name '{Spell(Quoted(pe.MessageText))}'.");
            case "42703": return new SqlErr(207, $"Invalid column name '{Spell(Quoted(pe.MessageText).Split('.')[^1])}'.");
            case "42883": return new SqlErr(195, $"'{pe.MessageText}' is not a recognized built-in function name or operator. ");
            case "42601": return new SqlErr(102, $"Incorrect syntax: {pe.MessageText}.", 15);
            case "23505": return new SqlErr(2627, $"Violation of PRIMARY KEY or UNIQUE KEY constraint '{pe.ConstraintName}'. Cannot insert duplicate key in object 'dbo.{Spell(pe.TableName ?? "")}'. {pe.Detail}", 14);
            case "23502": return new SqlErr(515, $"Cannot insert the value NULL into column '{Spell(pe.ColumnName ?? "")}', table '{meta.Name}.dbo.{Spell(pe.TableName ?? "")}'; column does not allow nulls. INSERT fails.");
            case "23503": return new SqlErr(547, $"The statement conflicted with the FOREIGN KEY constraint \"{pe.ConstraintName}\". {pe.Detail}");
            case "23514": return new SqlErr(547, $"The statement conflicted with the CHECK constraint \"{pe.ConstraintName}\".");
            case "22P02": case "22007": case "22008": return new SqlErr(245, $"Conversion failed: {pe.MessageText}.");
            case "22003": return new SqlErr(8115, $"Arithmetic overflow error: {pe.MessageText}.");
            case "22012": return new SqlErr(8134, "Divide by zero error encountered.");
            case "22001": return new SqlErr(8152, "String or binary data would be truncated.");
            case "57014": return new SqlErr(0, "Operation cancelled by user.", 11);
            case "40P01": return new SqlErr(1205, "Transaction was deadlocked on lock resources with another process and has been chosen as the deadlock victim. Rerun the transaction.", 13);
            case "42P07": return new SqlErr(2714, $"There is already an object named '{Spell(Quoted(pe.MessageText))}' in the database.");
            default: return new SqlErr(50000, pe.MessageText);
        }
    }
}
