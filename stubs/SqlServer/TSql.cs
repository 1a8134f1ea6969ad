// Stand-in for Microsoft SQL Server (a TDS server that runs T-SQL on PostgreSQL).
// This file: the T-SQL lexer, the batch splitter and the token-based T-SQL -> PostgreSQL rewriter.
// Identifiers become quoted lower-case PostgreSQL names; helper functions/operators live in schema "ss" (see Pg.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SqlServerStandIn;

public enum K { Word, Name, Var, Str, Num, Bin, Op, Comma, Dot, Semi, Group, Raw }

public sealed class Node
{
    public K Kind; public string Text; public List<Node> Kids; public List<string> Parts; public int Pos, End;
    public bool Kw, NoCall, Lit, Quoted;
    public Node(K k, string t = null) { Kind = k; Text = t; }
    public bool Is(string w) => Kind == K.Word && string.Equals(Text, w, StringComparison.OrdinalIgnoreCase);
    public bool IsAny(params string[] ws) => Kind == K.Word && ws.Any(w => string.Equals(Text, w, StringComparison.OrdinalIgnoreCase));
    public bool IsOp(string o) => Kind == K.Op && Text == o;
    public bool IsIdent => Kind == K.Name || (Kind == K.Word && !Kw && !TSql.Reserved.Contains(Text));
    public string Ident => Kind == K.Name ? Parts[^1] : Text;
    public static Node Raw(string s, bool lit = false) => new Node(K.Raw, s) { Lit = lit };
    public static Node Grp(List<Node> kids) => new Node(K.Group) { Kids = kids };
    public static Node Id(string name) => new Node(K.Name) { Parts = new List<string> { name }, Quoted = true };
}

public sealed class SqlErr : Exception
{
    public int Number; public byte State, Class;
    public SqlErr(int number, string msg, byte cls = 16, byte state = 1) : base(msg) { Number = number; Class = cls; State = state; }
}

public static class TSql
{
    public static readonly HashSet<string> Reserved = new(StringComparer.OrdinalIgnoreCase) {
        "ADD","ALL","ALTER","AND","ANY","AS","ASC","AUTHORIZATION","BACKUP","BEGIN","BETWEEN","BREAK","BROWSE","BULK","BY","CASCADE","CASE",
        "CHECK","CHECKPOINT","CLOSE","CLUSTERED","COALESCE","COLLATE","COLUMN","COMMIT","COMPUTE","CONSTRAINT","CONTAINS","CONTINUE","CONVERT",
        "CREATE","CROSS","CURRENT","CURRENT_DATE","CURRENT_TIME","CURRENT_TIMESTAMP","CURRENT_USER","CURSOR","DATABASE","DBCC","DEALLOCATE",
        "DECLARE","DEFAULT","DELETE","DENY","DESC","DISTINCT","DISTRIBUTED","DOUBLE","DROP","DUMP","ELSE","END","ERRLVL","ESCAPE","EXCEPT","EXEC",
        "EXECUTE","EXISTS","EXIT","EXTERNAL","FETCH","FILE","FILLFACTOR","FOR","FOREIGN","FREETEXT","FROM","FULL","FUNCTION","GOTO","GRANT",
        "GROUP","HAVING","HOLDLOCK","IDENTITY","IDENTITY_INSERT","IDENTITYCOL","IF","IN","INDEX","INNER","INSERT","INTERSECT","INTO","IS","JOIN",
        "KEY","KILL","LEFT","LIKE","LINENO","LOAD","MERGE","NATIONAL","NOCHECK","NONCLUSTERED","NOT","NULL","NULLIF","OF","OFF","OFFSETS","ON",
        "OPEN","OPTION","OR","ORDER","OUTER","OVER","PERCENT","PIVOT","PLAN","PRECISION","PRIMARY","PRINT","PROC","PROCEDURE","PUBLIC",
        "RAISERROR","READ","RECONFIGURE","REFERENCES","REPLICATION","RESTORE","RESTRICT","RETURN","REVERT","REVOKE","RIGHT","ROLLBACK","ROWCOUNT",
        "ROWGUIDCOL","RULE","SAVE","SCHEMA","SELECT","SESSION_USER","SET","SETUSER","SHUTDOWN","SOME","STATISTICS","SYSTEM_USER","TABLE",
        "TABLESAMPLE","TEXTSIZE","THEN","TO","TOP","TRAN","TRANSACTION","TRIGGER","TRUNCATE","TRY_CONVERT","UNION","UNIQUE","UNPIVOT","UPDATE",
        "USE","USER","VALUES","VARYING","VIEW","WAITFOR","WHEN","WHERE","WHILE","WITH","WRITETEXT",
        // not reserved in T-SQL, but syntax words here (never plain column names in this code base)
        "APPLY","OUTPUT"
    };
    public static readonly HashSet<string> Starters = new(StringComparer.OrdinalIgnoreCase) {
        "SELECT","INSERT","UPDATE","DELETE","DECLARE","SET","IF","WHILE","BEGIN","COMMIT","ROLLBACK","SAVE","CREATE","ALTER","DROP","TRUNCATE",
        "PRINT","EXEC","EXECUTE","USE","RETURN","WITH","MERGE","GRANT","RAISERROR" };

    // ---------------- lexer ----------------
    public static List<Node> Lex(string s)
    {
        var stack = new Stack<(List<Node> list, Node grp)>();
        var cur = new List<Node>(); Node curGrp = null;
        int i = 0, n = s.Length;
        while (i < n)
        {
            char c = s[i]; char d = i + 1 < n ? s[i + 1] : '\0'; int start = i;
            if (char.IsWhiteSpace(c)) { i++; continue; }
            if (c == '-' && d == '-') { while (i < n && s[i] != '\n') i++; continue; }
            if (c == '/' && d == '*')
            {
                int depth = 0;
                while (i < n)
                {
                    if (s[i] == '/' && i + 1 < n && s[i + 1] == '*') { depth++; i += 2; }
                    else if (s[i] == '*' && i + 1 < n && s[i + 1] == '/') { depth--; i += 2; if (depth == 0) break; }
                    else i++;
                }
                continue;
            }
            Node t;
            if (c == '(') { var g = new Node(K.Group) { Kids = new List<Node>(), Pos = i }; cur.Add(g); stack.Push((cur, curGrp)); cur = g.Kids; curGrp = g; i++; continue; }
            if (c == ')')
            {
                if (stack.Count == 0) throw new SqlErr(102, "Incorrect syntax near ')'.");
                curGrp.End = i + 1; (cur, curGrp) = stack.Pop(); i++; continue;
            }
            if ((c == 'N' || c == 'n') && d == '\'') { i++; c = '\''; }
            if (c == '\'')
            {
                var sb = new StringBuilder(); i++;
                while (true)
                {
                    if (i >= n) throw new SqlErr(105, "Unclosed quotation mark after the character string '" + sb + "'.");
                    if (s[i] == '\'') { if (i + 1 < n && s[i + 1] == '\'') { sb.Append('\''); i += 2; continue; } i++; break; }
                    sb.Append(s[i++]);
                }
                t = new Node(K.Str, sb.ToString()) { Lit = true };
            }
            else if (c == '[' || c == '"')
            {
                char close = c == '[' ? ']' : '"'; var sb = new StringBuilder(); i++;
                while (true)
                {
                    if (i >= n) throw new SqlErr(105, "Unclosed quotation mark after the character string '" + sb + "'.");
                    if (s[i] == close) { if (i + 1 < n && s[i + 1] == close) { sb.Append(close); i += 2; continue; } i++; break; }
                    sb.Append(s[i++]);
                }
                t = Node.Id(sb.ToString());
            }
            else if (c == '0' && (d == 'x' || d == 'X'))
            {
                i += 2; int b = i; while (i < n && Uri.IsHexDigit(s[i])) i++;
                t = new Node(K.Bin, s.Substring(b, i - b)) { Lit = true };
            }
            else if (char.IsDigit(c) || (c == '.' && char.IsDigit(d)))
            {
                while (i < n && char.IsDigit(s[i])) i++;
                if (i < n && s[i] == '.') { i++; while (i < n && char.IsDigit(s[i])) i++; }
                if (i < n && (s[i] == 'e' || s[i] == 'E') && i + 1 < n && (char.IsDigit(s[i + 1]) || ((s[i + 1] == '+' || s[i + 1] == '-') && i + 2 < n && char.IsDigit(s[i + 2]))))
                { i += 2; while (i < n && char.IsDigit(s[i])) i++; }
                t = new Node(K.Num, s.Substring(start, i - start)) { Lit = true };
            }
            else if (c == '@' || char.IsLetter(c) || c == '_' || c == '#')
            {
                i++; while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '@' || s[i] == '$' || s[i] == '#')) i++;
                string w = s.Substring(start, i - start);
                t = new Node(c == '@' ? K.Var : K.Word, w);
            }
            else if (c == ',') { t = new Node(K.Comma, ","); i++; }
            else if (c == '.') { t = new Node(K.Dot, "."); i++; }
            else if (c == ';') { t = new Node(K.Semi, ";"); i++; }
            else
            {
                string two = i + 1 < n ? s.Substring(i, 2) : "";
                if (two is "<>" or "<=" or ">=" or "!=" or "!<" or "!>" or "+=" or "-=" or "*=" or "/=" or "%=" or "&=" or "|=" or "^=" or "::") { t = new Node(K.Op, two); i += 2; }
                else { t = new Node(K.Op, c.ToString()); i++; }
            }
            t.Pos = start; t.End = i; cur.Add(t);
        }
        if (stack.Count > 0) throw new SqlErr(102, "Incorrect syntax near '('.");
        return cur;
    }

    // ---------------- batch splitting ----------------
    public static List<List<Node>> Split(List<Node> top)
    {
        var res = new List<List<Node>>(); var cur = new List<Node>();
        string verb = null; bool body = false, setSeen = false, whole = false; int block = 0;
        void Flush() { if (cur.Count > 0) res.Add(cur); cur = new List<Node>(); verb = null; body = setSeen = whole = false; block = 0; }
        for (int i = 0; i < top.Count; i++)
        {
            var n = top[i];
            if (n.Kind == K.Semi && !whole && block == 0) { Flush(); continue; }
            if (n.Kind == K.Word && Starters.Contains(n.Text) && cur.Count > 0 && !whole)
            {
                var prev = cur[^1]; string w = n.Text.ToUpperInvariant(); bool cont = false;
                if (prev.IsAny("UNION", "ALL", "EXCEPT", "INTERSECT", "ON", "FOR")) cont = true;
                else if (w == "WITH" && i + 1 < top.Count && (top[i + 1].Kind == K.Group || top[i + 1].Is("TIES"))) cont = true;
                else if (verb == "INSERT" && !body && (w is "SELECT" or "EXEC" or "EXECUTE" or "WITH")) { cont = true; body = true; }
                else if (verb == "UPDATE" && w == "SET" && !setSeen) { cont = true; setSeen = true; }
                else if (verb == "WITH" && !body && (w is "SELECT" or "INSERT" or "UPDATE" or "DELETE" or "MERGE")) { cont = true; body = true; verb = w == "SELECT" ? "WITH" : w; if (w == "INSERT") body = false; if (w == "UPDATE") setSeen = true; }
                else if (verb == "MERGE" || (w == "IF" && verb is "DROP" or "ALTER")) cont = true;
                else if (verb == "IF" && (block > 0 || !body)) cont = true;
                else if (verb == "ALTER" && w is "DROP" or "ALTER" && i + 1 < top.Count && top[i + 1].Is("COLUMN")) cont = true;
                if (!cont) Flush();
            }
            cur.Add(n);
            if (cur.Count == 1) verb = n.Kind == K.Word ? n.Text.ToUpperInvariant() : "(";
            else if (verb == "INSERT" && n.IsAny("VALUES", "DEFAULT")) body = true;
            // IF's condition, then its body: one statement, or BEGIN .. END (CASE .. END nests inside it)
            else if (verb == "IF" && (n.Is("BEGIN") || (body && n.Is("CASE")))) { block++; body = true; }
            else if (verb == "IF" && n.Is("END")) block--;
            else if (verb == "IF" && n.Kind == K.Word && Starters.Contains(n.Text)) body = true;
            else if (verb == "CREATE" && cur.Count <= 4 && n.IsAny("FUNCTION", "PROCEDURE", "PROC", "VIEW", "TRIGGER")) whole = true;
        }
        Flush();
        return res;
    }

    public static List<List<Node>> SplitBy(List<Node> seq, Func<Node, bool> sep)
    {
        var res = new List<List<Node>> { new List<Node>() };
        foreach (var n in seq) { if (sep(n)) res.Add(new List<Node>()); else res[^1].Add(n); }
        return res;
    }
    public static List<List<Node>> Args(List<Node> kids) => kids.Count == 0 ? new List<List<Node>>() : SplitBy(kids, x => x.Kind == K.Comma);

    public static string Original(string src, List<Node> st) =>
        st.Count == 0 ? "" : src.Substring(st[0].Pos, Math.Max(0, Math.Min(src.Length, st[^1].End) - st[0].Pos));

    public static string Lower(string name) => name.ToLowerInvariant();
    public static string Q(string name) => "\"" + Lower(name).Replace("\"", "\"\"") + "\"";
    public static string StrLit(string s) => "'" + s.Replace("\0", "").Replace("'", "''") + "'";

    // ---------------- emission ----------------
    public static string Emit(List<Node> seq)
    {
        var sb = new StringBuilder(); Node prev = null;
        foreach (var n in seq)
        {
            string t = n.Kind switch
            {
                K.Word => n.Kw || Reserved.Contains(n.Text) ? n.Text.ToUpperInvariant() : Q(n.Text),
                K.Name => n.Text ?? string.Join(".", n.Parts.Select(p => p == "*" ? "*" : p == "" ? "" : Q(p))),
                K.Var => throw new SqlErr(137, $"Must declare the scalar variable \"{n.Text}\"."),
                K.Str => StrLit(n.Text),
                K.Bin => "'\\x" + n.Text + "'::bytea",
                K.Op => n.Text switch { "!<" => ">=", "!>" => "<=", "^" => "#", _ => n.Text },
                K.Group => "(" + Emit(n.Kids) + ")",
                _ => n.Text,
            };
            if (sb.Length > 0 && n.Kind != K.Dot && prev?.Kind != K.Dot && !(n.Kind == K.Comma)) sb.Append(' ');
            sb.Append(t); prev = n;
        }
        return sb.ToString();
    }

    // ---------------- result column names (as SQL Server gives them) ----------------
    static readonly string[] ListEnd = { "FROM", "INTO", "WHERE", "GROUP", "HAVING", "ORDER", "UNION", "EXCEPT", "INTERSECT", "OPTION", "FOR", "WINDOW" };

    /// <summary>Index range of the select list that follows the SELECT at index sel (after DISTINCT/TOP).</summary>
    public static (int a, int b) SelectList(List<Node> seq, int sel)
    {
        int j = sel + 1;
        while (j < seq.Count && seq[j].IsAny("ALL", "DISTINCT")) j++;
        if (j < seq.Count && seq[j].Is("TOP"))
        {
            j += 2;
            if (j < seq.Count && seq[j].Is("PERCENT")) j++;
            if (j + 1 < seq.Count && seq[j].Is("WITH") && seq[j + 1].Is("TIES")) j += 2;
        }
        int b = j; while (b < seq.Count && !seq[b].IsAny(ListEnd)) b++;
        return (j, b);
    }

    /// <summary>The name SQL Server gives a select-list item: alias, written column name, "" for an expression, null for a star.</summary>
    public static string ItemName(List<Node> it)
    {
        if (it.Count == 0) return "";
        if (it.Count >= 3 && it[1].IsOp("=") && (IsIdentTok(it[0]) || it[0].Kind == K.Str)) return Bare(it[0]);
        if (it.Count >= 2 && it[^2].Is("AS") && (IsIdentTok(it[^1]) || it[^1].Kind == K.Str)) return Bare(it[^1]);
        if (it[^1].IsOp("*")) return null;
        bool chain = true;
        for (int k = 0; k < it.Count; k++) if (k % 2 == 0 ? !IsIdentTok(it[k]) : it[k].Kind != K.Dot) chain = false;
        if (chain && it.Count % 2 == 1) return Bare(it[^1]);
        if (it.Count >= 2 && (IsIdentTok(it[^1]) || it[^1].Kind == K.Str) && it[^2].Kind != K.Dot && it[^2].Kind != K.Op) return Bare(it[^1]);
        return "";
    }
    static bool IsIdentTok(Node n) => n.Kind == K.Name || (n.Kind == K.Word && !n.Kw && !Reserved.Contains(n.Text));
    static string Bare(Node n) => n.Kind == K.Name ? n.Parts[^1] : n.Text;

    /// <summary>Names of the result columns of a statement (null = star), and every alias written anywhere (lower-case -> spelling).</summary>
    public static List<string> ResultNames(List<Node> st, Dictionary<string, string> aliases)
    {
        CollectAliases(st, aliases);
        int sel = -1;
        for (int i = 0; i < st.Count; i++)
        {
            if (st[i].Is("SELECT")) { sel = i; break; }
            if (st[i].Is("OUTPUT"))
            {
                int b = i + 1; while (b < st.Count && !st[b].IsAny("INTO", "VALUES", "SELECT", "DEFAULT", "FROM", "WHERE")) b++;
                return SplitBy(st.GetRange(i + 1, b - i - 1), x => x.Kind == K.Comma).Select(ItemName).ToList();
            }
        }
        if (sel < 0) return null;
        var (a, e) = SelectList(st, sel);
        return SplitBy(st.GetRange(a, e - a), x => x.Kind == K.Comma).Select(ItemName).ToList();
    }
    static void CollectAliases(List<Node> seq, Dictionary<string, string> aliases)
    {
        for (int i = 0; i < seq.Count; i++)
        {
            if (seq[i].Kind == K.Group) CollectAliases(seq[i].Kids, aliases);
            if (seq[i].Is("SELECT"))
            {
                var (a, e) = SelectList(seq, i);
                foreach (var it in SplitBy(seq.GetRange(a, e - a), x => x.Kind == K.Comma))
                {
                    var nm = ItemName(it);
                    if (!string.IsNullOrEmpty(nm)) aliases.TryAdd(Lower(nm), nm);
                }
            }
        }
    }
}

/// <summary>What the rewriter needs from the session: variables/parameters and session values.</summary>
public interface IRewriteContext
{
    Node Var(string name);                 // literal for @param/@variable or null
    string ScopeIdentity { get; }          // literal (numeric) or "NULL": last identity of this batch
    string SessionIdentity { get; }        // @@IDENTITY: last identity of the session
    string DatabaseName { get; }
    string IdentityColumn(string table);   // lower-case column name or null
}

public sealed class PgStmt
{
    public string Verb, Sql, Table; public List<string> Names, Cols; public Dictionary<string, string> Aliases = new();
    public bool Returning, Ddl;
    public List<(string table, string col, string spelling, string type)> Comments = new();
    public string TableSpelling;
}

/// <summary>T-SQL -> PostgreSQL rewriting, one statement at a time. Each step is a small pass over a token sequence.</summary>
public sealed class Rewriter
{
    readonly IRewriteContext ctx;
    public Rewriter(IRewriteContext ctx) { this.ctx = ctx; }

    static readonly HashSet<string> Hints = new(StringComparer.OrdinalIgnoreCase) {
        "NOLOCK","READUNCOMMITTED","UPDLOCK","ROWLOCK","HOLDLOCK","READPAST","TABLOCK","TABLOCKX","PAGLOCK","XLOCK","NOWAIT","FORCESEEK",
        "SERIALIZABLE","READCOMMITTED","REPEATABLEREAD","INDEX","NOEXPAND","FASTFIRSTROW","FORCESCAN","READCOMMITTEDLOCK","SNAPSHOT" };
    static readonly HashSet<string> WordFuncs = new(StringComparer.OrdinalIgnoreCase) { "LEFT", "RIGHT", "CONVERT", "COALESCE", "NULLIF", "TRY_CONVERT" };
    const string Now = "CAST(statement_timestamp() AS timestamp(3))";

    public PgStmt Translate(List<Node> st)
    {
        var r = new PgStmt { Verb = st[0].Kind == K.Word ? st[0].Text.ToUpperInvariant() : "SELECT" };
        r.Names = TSql.ResultNames(st, r.Aliases);
        switch (r.Verb)
        {
            case "CREATE": case "ALTER": case "DROP": case "TRUNCATE": r.Ddl = true; r.Sql = Ddl(st, r); break;
            case "INSERT": r.Sql = Insert(st, r); break;
            case "DELETE":
                if (st.Count > 1 && !st[1].Is("FROM")) st.Insert(1, new Node(K.Word, "FROM"));
                r.Sql = Emit(st); break;
            case "UPDATE": r.Sql = Emit(UpdateTargets(st)); break;
            case "WITH":
                for (int i = 1; i < st.Count; i++) // CTE names (with column lists) are no calls
                    if ((i == 1 || st[i - 1].Kind == K.Comma) && st[i].IsIdent) st[i].NoCall = true;
                    else if (st[i].IsAny("SELECT", "INSERT", "UPDATE", "DELETE")) break;
                r.Sql = Emit(st); break;
            default: r.Sql = Emit(st); break;
        }
        return r;
    }

    public string Emit(List<Node> seq) => TSql.Emit(Seq(seq));

    // ---------------- the passes ----------------
    public List<Node> Seq(List<Node> seq)
    {
        seq = StripHints(seq);
        seq = ForXmlPath(seq);
        MarkKeywords(seq);
        seq = Top(seq);
        seq = SelectAliases(seq);
        seq = Chains(seq);
        var o = new List<Node>();
        for (int i = 0; i < seq.Count; i++)
        {
            var n = seq[i];
            bool callable = !n.NoCall && i + 1 < seq.Count && seq[i + 1].Kind == K.Group &&
                            (n.Kind == K.Name || (n.Kind == K.Word && WordFuncs.Contains(n.Text)));
            if (callable)
            {
                var args = TSql.Args(seq[i + 1].Kids); int used = 2; List<Node> over = null;
                if (i + 3 < seq.Count && seq[i + 2].Is("OVER") && seq[i + 3].Kind == K.Group)
                {
                    foreach (var k in seq[i + 3].Kids) if (k.IsAny("PARTITION", "ROWS", "RANGE", "UNBOUNDED", "PRECEDING", "FOLLOWING", "CURRENT", "ROW")) k.Kw = true;
                    over = new List<Node> { Node.Raw("OVER"), Node.Grp(Seq(seq[i + 3].Kids)) }; used = 4;
                }
                o.AddRange(Call(n, args, over)); i += used - 1; continue;
            }
            switch (n.Kind)
            {
                case K.Group: o.Add(Node.Grp(Seq(n.Kids))); break;
                case K.Var: o.Add(VarNode(n.Text)); break;
                case K.Word when n.Is("CURRENT_TIMESTAMP"): o.Add(Node.Raw(Now)); break;
                // CURRENT_USER, SESSION_USER and USER always become the literal 'dbo' here. SQL
                // Server instead gives the database user name of the current session.
                case K.Word when n.IsAny("CURRENT_USER", "SESSION_USER", "USER"): o.Add(Node.Raw("'dbo'", true)); break;
                // SYSTEM_USER becomes one fixed string literal here. SQL Server instead gives the
                // login name of the current connection.
                case K.Word when n.Is("SYSTEM_USER"): o.Add(Node.Raw("'britevan'", true)); break;
                // A COLLATE clause is dropped together with its collation name, so the expression
                // keeps its PostgreSQL collation (citext compares case-insensitively). SQL Server
                // would apply the named collation to the expression.
                case K.Word when n.Is("COLLATE") && i + 1 < seq.Count: i++; break;
                default: o.Add(n); break;
            }
        }
        return o;
    }

    Node VarNode(string name)
    {
        switch (name.ToUpperInvariant())
        {
            case "@@IDENTITY": return Node.Raw("CAST(" + ctx.SessionIdentity + " AS numeric(38,0))", true);
            // @@ERROR is always 0 here. SQL Server gives the error number raised by the previous
            // statement, and 0 only when that statement succeeded.
            case "@@ERROR": return Node.Raw("0", true);
            case "@@SPID": return Node.Raw("pg_backend_pid()", true);
            case "@@VERSION": return Node.Raw("'Microsoft SQL Server 2019 (stand-in over PostgreSQL)'", true);
            // @@SERVERNAME is the fixed text 'localhost' here, rather than the name of the server
            // instance as in SQL Server.
            case "@@SERVERNAME": return Node.Raw("'localhost'", true);
        }
        return ctx.Var(name) ?? throw new SqlErr(137, $"Must declare the scalar variable \"{name}\".");
    }

    /// <summary>Drops table hints: WITH (NOLOCK), (NOLOCK), OPTION (...).</summary>
    static List<Node> StripHints(List<Node> seq)
    {
        bool IsHint(Node g) => g.Kind == K.Group && g.Kids.Count > 0 && g.Kids.Where(k => k.Kind != K.Comma && k.Kind != K.Group && !k.IsOp("=")).All(k => k.Kind == K.Word && Hints.Contains(k.Text)) && g.Kids[0].Kind == K.Word && Hints.Contains(g.Kids[0].Text);
        var o = new List<Node>();
        for (int i = 0; i < seq.Count; i++)
        {
            var n = seq[i];
            // Table hints are removed without effect here. SQL Server uses them to choose locking,
            // isolation and access paths, so NOLOCK reads or UPDLOCK locking do not happen.
            if (n.Is("WITH") && i + 1 < seq.Count && IsHint(seq[i + 1])) { i++; continue; }
            // Every OPTION (...) clause is dropped whatever it holds. SQL Server applies those
            // query hints (MAXDOP, RECOMPILE and the like) to the plan.
            if (n.Is("OPTION") && i + 1 < seq.Count && seq[i + 1].Kind == K.Group) { i++; continue; }
            if (IsHint(n) && o.Count > 0 && (o[^1].Kind is K.Name or K.Word) && !o[^1].IsAny("IN", "VALUES", "AS")) continue;
            o.Add(n);
        }
        return o;
    }

    /// <summary>SELECT x [AS [text()]] FROM .. [ORDER BY ..] FOR XML PATH('') -> SELECT string_agg(x, '' ORDER BY ..) FROM ..: the rows joined into one string (with spaces for AS 'data()').</summary>
    static List<Node> ForXmlPath(List<Node> seq)
    {
        int f = seq.FindIndex(n => n.Is("FOR")), from = seq.FindIndex(n => n.Is("FROM")), ord = seq.FindIndex(n => n.Is("ORDER"));
        if (f < 0 || f + 3 >= seq.Count || !seq[f + 1].Is("XML") || !seq[f + 2].Is("PATH") || !seq[0].Is("SELECT") || from < 0) return seq;
        var item = seq.GetRange(1, from - 1);
        int a = item.FindLastIndex(n => n.Is("AS"));
        // a column named 'data()' gives its values separated by spaces
        string sep = a > 0 && a + 1 < item.Count && item[a + 1].Kind == K.Str && item[a + 1].Text == "data()" ? "' '" : "''";
        if (a > 0) item = item.GetRange(0, a);
        var order = ord > from ? seq.GetRange(ord, f - ord) : new List<Node>();
        // The rows are only concatenated as text. Unlike SQL Server, characters such as &, < and >
        // are not entitized. A column alias other than 'data()' is simply discarded instead of
        // producing an XML element of that name.
        return L(seq[0], "string_agg(CAST(", item, "AS text), " + sep, order, ")", seq.GetRange(from, (ord > from ? ord : f) - from), seq.Skip(f + 4).ToList());
    }

    /// <summary>Contextual keywords: OFFSET .. ROWS FETCH NEXT .. ROWS ONLY.</summary>
    static void MarkKeywords(List<Node> seq)
    {
        for (int i = 0; i < seq.Count; i++)
            if (seq[i].Is("OFFSET") && seq.Skip(i + 1).Any(x => x.IsAny("ROW", "ROWS")))
                for (int j = i; j < seq.Count; j++)
                    if (seq[j].IsAny("OFFSET", "ROW", "ROWS", "FETCH", "NEXT", "FIRST", "ONLY")) seq[j].Kw = true;
    }

    /// <summary>SELECT TOP n / TOP (n) -> LIMIT n at the end of that query.</summary>
    List<Node> Top(List<Node> seq)
    {
        for (int i = 0; i < seq.Count; i++)
        {
            if (!seq[i].Is("SELECT")) continue;
            int j = i + 1; while (j < seq.Count && seq[j].IsAny("ALL", "DISTINCT")) j++;
            if (j + 1 >= seq.Count || !seq[j].Is("TOP")) continue;
            var cnt = seq[j + 1]; int rm = 2;
            bool pct = j + 2 < seq.Count && seq[j + 2].Is("PERCENT"); if (pct) rm++;
            if (j + rm + 1 < seq.Count && seq[j + rm].Is("WITH") && seq[j + rm + 1].Is("TIES")) rm += 2;
            seq = new List<Node>(seq); seq.RemoveRange(j, rm);
            // PERCENT and WITH TIES were removed before LIMIT is written. TOP 10 PERCENT therefore
            // yields at most 10 rows, and rows tying with the last are cut off. SQL Server returns
            // that share of the rows, or includes every tying row.
            int e = j; while (e < seq.Count && !seq[e].IsAny("UNION", "EXCEPT", "INTERSECT", "FOR", "OPTION")) e++;
            seq.Insert(e, Node.Raw("LIMIT")); seq.Insert(e + 1, cnt.Kind == K.Group ? cnt : Node.Grp(new List<Node> { cnt }));
        }
        return seq;
    }

    /// <summary>Select-list items "name = expr" and "expr 'alias'" become "expr AS name".</summary>
    static List<Node> SelectAliases(List<Node> seq)
    {
        for (int i = 0; i < seq.Count; i++)
        {
            if (!seq[i].Is("SELECT")) continue;
            var (a, b) = TSql.SelectList(seq, i);
            var items = TSql.SplitBy(seq.GetRange(a, b - a), x => x.Kind == K.Comma);
            bool changed = false;
            foreach (var it in items)
            {
                if (it.Count >= 3 && it[1].IsOp("=") && (it[0].IsIdent || it[0].Kind == K.Str))
                {
                    var name = it[0]; it.RemoveRange(0, 2); it.Add(new Node(K.Word, "AS")); it.Add(Node.Id(name.Kind == K.Str ? name.Text : name.Ident)); changed = true;
                }
                else if (it.Count >= 2 && it[^1].Kind == K.Str && it[^2].Kind is not K.Op and not K.Comma)
                { var s = it[^1]; it[^1] = Node.Id(s.Text); if (!it[^2].Is("AS")) it.Insert(it.Count - 1, new Node(K.Word, "AS")); changed = true; }
            }
            if (!changed) continue;
            var nl = new List<Node>(seq.Take(a));
            for (int k = 0; k < items.Count; k++) { if (k > 0) nl.Add(new Node(K.Comma, ",")); nl.AddRange(items[k]); }
            int newB = nl.Count; nl.AddRange(seq.Skip(b)); seq = nl; i = newB - 1;
        }
        return seq;
    }

    /// <summary>Identifier chains a.b.c become one Name; "dbo." / "db.dbo." prefixes are dropped; INFORMATION_SCHEMA maps to ss views.</summary>
    static List<Node> Chains(List<Node> seq)
    {
        var o = new List<Node>();
        for (int i = 0; i < seq.Count; i++)
        {
            var n = seq[i];
            if (!n.IsIdent) { o.Add(n); continue; }
            var parts = new List<string> { n.Ident }; bool quoted = n.Kind == K.Name; bool noCall = n.NoCall;
            while (i + 1 < seq.Count && seq[i + 1].Kind == K.Dot)
            {
                if (i + 2 < seq.Count && (seq[i + 2].IsIdent || seq[i + 2].IsOp("*") || seq[i + 2].Kind == K.Word)) { parts.Add(seq[i + 2].Kind == K.Op ? "*" : seq[i + 2].Ident); i += 2; }
                else if (i + 2 < seq.Count && seq[i + 2].Kind == K.Dot) { parts.Add(""); i += 1; }
                else break;
            }
            int dbo = parts.FindLastIndex(p => p.Equals("dbo", StringComparison.OrdinalIgnoreCase) || p == "");
            if (dbo >= 0 && dbo < parts.Count - 1) { parts.RemoveRange(0, dbo + 1); quoted = true; }
            var nn = new Node(K.Name) { Parts = parts, Quoted = quoted || parts.Count > 1, NoCall = noCall, Pos = n.Pos, End = n.End };
            if (parts.Count == 2 && parts[0].Equals("INFORMATION_SCHEMA", StringComparison.OrdinalIgnoreCase)) nn.Text = "ss.is_" + TSql.Lower(parts[1]);
            o.Add(nn);
        }
        return o;
    }

    /// <summary>UPDATE t SET a.col = .. -> SET col = ..; col += x -> col = col + x.</summary>
    List<Node> UpdateTargets(List<Node> st)
    {
        int set = st.FindIndex(x => x.Is("SET")); if (set < 0) return st;
        int end = set + 1; while (end < st.Count && !st[end].IsAny("FROM", "WHERE", "OUTPUT", "OPTION")) end++;
        var items = TSql.SplitBy(st.GetRange(set + 1, end - set - 1), x => x.Kind == K.Comma);
        foreach (var it in items)
        {
            int eq = it.FindIndex(x => x.Kind == K.Op && x.Text.EndsWith("=")); if (eq < 1) continue;
            var target = it[eq - 1];
            if (it[eq].Text.Length == 2) { var op = it[eq].Text[..1]; var rhs = it.GetRange(eq + 1, it.Count - eq - 1); it.RemoveRange(eq, it.Count - eq); it.Add(new Node(K.Op, "=")); it.Add(target); it.Add(new Node(K.Op, op)); it.Add(Node.Grp(rhs)); }
            else it[eq].Text = "=";
            it.RemoveRange(0, eq - 1);
        }
        var o = new List<Node>(st.Take(set + 1));
        for (int k = 0; k < items.Count; k++) { if (k > 0) o.Add(new Node(K.Comma, ",")); o.AddRange(items[k]); }
        o.AddRange(st.Skip(end));
        return o;
    }

    /// <summary>INSERT [INTO] t [(cols)] [OUTPUT INSERTED.x] VALUES/SELECT -> INSERT INTO t (cols) ... RETURNING x.</summary>
    string Insert(List<Node> st, PgStmt r)
    {
        st = new List<Node>(st);
        if (st.Count > 1 && !st[1].Is("INTO")) st.Insert(1, new Node(K.Word, "INTO"));
        int t = 2; st[t].NoCall = true;
        var nameToks = new List<Node> { st[t] }; int k = t + 1;
        while (k + 1 < st.Count && st[k].Kind == K.Dot) { nameToks.Add(st[k]); nameToks.Add(st[k + 1]); k += 2; }
        var tn = Chains(nameToks)[0]; r.Table = TSql.Lower(tn.Parts[^1]);
        if (k < st.Count && st[k].Kind == K.Group) r.Cols = TSql.Args(st[k].Kids).Select(a => TSql.Lower(a[^1].Ident)).ToList();
        string returning = null;
        int outp = st.FindIndex(x => x.Is("OUTPUT"));
        if (outp > 0)
        {
            int b = outp + 1; while (b < st.Count && !st[b].IsAny("INTO", "VALUES", "SELECT", "DEFAULT", "EXEC", "EXECUTE")) b++;
            var items = st.GetRange(outp + 1, b - outp - 1);
            st.RemoveRange(outp, b - outp);
            for (int i = 0; i + 1 < items.Count; i++) if (items[i].IsAny("INSERTED", "DELETED") && items[i + 1].Kind == K.Dot) { items.RemoveRange(i, 2); i--; }
            returning = "RETURNING " + Emit(items); r.Returning = true;
        }
        var sql = Emit(st);
        return returning == null ? sql : sql + " " + returning;
    }

    // ---------------- function calls ----------------
    static List<Node> L(params object[] xs)
    {
        var o = new List<Node>();
        foreach (var x in xs)
            if (x is string s) o.Add(Node.Raw(s)); else if (x is Node n) o.Add(n); else if (x is List<Node> l) o.AddRange(l);
        return o;
    }
    static List<Node> Join(IEnumerable<List<Node>> args)
    {
        var o = new List<Node>(); bool first = true;
        foreach (var a in args) { if (!first) o.Add(new Node(K.Comma, ",")); o.AddRange(a); first = false; }
        return o;
    }
    static bool IsLiteral(List<Node> a) => a.Count == 1 && (a[0].Lit || a[0].Is("NULL"));
    static string Part(List<Node> a) => TSql.StrLit((a.Count > 0 ? (a[0].Kind == K.Str ? a[0].Text : a[0].Ident ?? a[0].Text) : "").ToLowerInvariant());

    List<Node> Call(Node fn, List<List<Node>> args, List<Node> over)
    {
        string name = fn.Kind == K.Word ? fn.Text : fn.Parts[^1];
        bool builtin = fn.Kind == K.Word || (fn.Parts.Count == 1 && !fn.Quoted);
        List<Node> A(int i) => i < args.Count ? Seq(args[i]) : throw new SqlErr(174, $"The {name} function requires {i + 1} argument(s).");
        List<Node> All() => Join(args.Select(Seq));
        over ??= new List<Node>();
        if (!builtin) return L(fn.Text ?? string.Join(".", fn.Parts.Select(TSql.Q)), Node.Grp(All()), over);
        switch (name.ToUpperInvariant())
        {
            case "ISNULL":
            case "COALESCE" when args.Count == 2:
                return IsLiteral(A(0)) ? L("COALESCE", Node.Grp(All())) : L("ss.isnull", Node.Grp(All()));
            // SYSDATETIME and SYSUTCDATETIME are cut to timestamp(3) here. SQL Server returns
            // datetime2(7), with 100-nanosecond precision, for them.
            case "GETDATE": case "SYSDATETIME": case "CURRENT_TIMESTAMP": return L(Now);
            case "GETUTCDATE": case "SYSUTCDATETIME": return L("CAST(timezone('UTC', statement_timestamp()) AS timestamp(3))");
            case "CAST": case "TRY_CAST":
                {
                    var inner = args.Count == 1 ? args[0] : throw new SqlErr(102, "Incorrect syntax near 'CAST'.");
                    int asAt = inner.FindLastIndex(x => x.Is("AS"));
                    if (asAt < 1) throw new SqlErr(102, "Incorrect syntax near 'CAST'.");
                    return Convert(inner.GetRange(asAt + 1, inner.Count - asAt - 1), Seq(inner.GetRange(0, asAt)), null);
                }
            case "CONVERT": case "TRY_CONVERT":
                return Convert(args[0], A(1), args.Count > 2 ? A(2) : null);
            case "COUNT": return L("CAST(count", Node.Grp(All()), over, "AS integer)");
            case "COUNT_BIG": return L("count", Node.Grp(All()), over);
            case "SUM": return L("ss.sum", Node.Grp(All()), over);
            case "AVG": return L("ss.avg", Node.Grp(All()), over);
            case "LEN": return L("length(rtrim(CAST(", A(0), "AS text)))");
            case "DATALENGTH": return L("ss.datalength", Node.Grp(A(0)));
            case "LEFT": case "RIGHT": return L("CAST(" + name.ToLowerInvariant() + "(CAST(", A(0), "AS text),", A(1), ") AS citext)");
            case "SUBSTRING": return L("CAST(substring(CAST(", A(0), "AS text),", A(1), ",", A(2), ") AS citext)");
            case "CHARINDEX": return L("ss.charindex(", A(0), ",", A(1), ",", args.Count > 2 ? A(2) : L("1"), ")");
            case "REPLACE": return L("replace(CAST(", A(0), "AS citext),", A(1), ",", A(2), ")");
            case "DATEADD": return L("ss.dateadd(" + Part(args[0]) + ",", A(1), ",", A(2), ")");
            case "DATEDIFF": return L("ss.datediff(" + Part(args[0]) + ",", A(1), ",", A(2), ")");
            case "DATEPART": return L("ss.datepart(" + Part(args[0]) + ",", A(1), ")");
            case "YEAR": case "MONTH": case "DAY": return L("ss.datepart('" + name.ToLowerInvariant() + "',", A(0), ")");
            case "DATENAME": return L("ss.datename(" + Part(args[0]) + ",", A(1), ")");
            // Any second argument of EOMONTH (a month offset in SQL Server) is ignored, so the
            // result is always the end of the given date's own month.
            case "EOMONTH": return L("CAST(date_trunc('month', CAST(", A(0), "AS timestamp)) + interval '1 month - 1 day' AS date)");
            case "DATEFROMPARTS": return L("make_date", Node.Grp(All()));
            case "NEWID": return L("gen_random_uuid()");
            // Any third argument makes ROUND truncate here, even 0. SQL Server truncates only when
            // that argument is nonzero, and otherwise rounds.
            case "ROUND": return args.Count > 2 ? L("trunc(CAST(", A(0), "AS numeric),", A(1), ")") : L("ss.round(", A(0), ",", A(1), ")");
            case "IIF": return L("(CASE WHEN", A(0), "THEN", A(1), "ELSE", A(2), "END)");
            // IDENT_CURRENT ignores its table argument and gives the batch's scope identity. SQL
            // Server gives the last identity generated for the named table in any session and
            // scope.
            case "SCOPE_IDENTITY": case "IDENT_CURRENT": return L(Node.Raw("CAST(" + ctx.ScopeIdentity + " AS numeric(38,0))", true));
            case "COL_LENGTH": return L("ss.col_length(", LowerLit(A(0)), ",", LowerLit(A(1)), ")");
            case "OBJECT_ID": return L("ss.object_id(", LowerLit(A(0)), ")");
            // Any argument is ignored and the current database name is always returned. SQL
            // Server's DB_NAME(id) gives the name of the database with that id.
            case "DB_NAME": return L(Node.Raw(TSql.StrLit(ctx.DatabaseName), true));
            // Any id argument is ignored. SQL Server's USER_NAME(id) gives the name of the user
            // with that id rather than always 'dbo'.
            case "USER_NAME": return L(Node.Raw("'dbo'", true));
            case "SUSER_SNAME": case "SUSER_NAME": return L(Node.Raw("'britevan'", true));
            // HOST_NAME is fixed to 'localhost' here. SQL Server gives the workstation name the
            // client sent when connecting.
            case "HOST_NAME": return L(Node.Raw("'localhost'", true));
            case "PATINDEX": return L("ss.patindex(CAST(", A(0), "AS text), CAST(", A(1), "AS text))");
            case "JSON_VALUE": return L("ss.json_value(CAST(", A(0), "AS text),", A(1), ")");
            case "ISNUMERIC": return L("ss.isnumeric(CAST(", A(0), "AS text))");
            case "REPLICATE": return L("repeat", Node.Grp(All()));
            case "SPACE": return L("repeat(' ',", A(0), ")");
            case "CHAR": case "NCHAR": return L("chr", Node.Grp(All()));
            case "UNICODE": return L("ascii", Node.Grp(All()));
            case "STUFF": return L("overlay(CAST(", A(0), "AS text) placing", A(3), "from", A(1), "for", A(2), ")");
            case "LOG": return args.Count > 1 ? L("log(", A(1), ",", A(0), ")") : L("ln", Node.Grp(All()));
            case "LOG10": return L("log", Node.Grp(All()));
            case "CEILING": return L("ceiling", Node.Grp(All()));
            case "SQUARE": return L("power(", A(0), ", 2)");
            case "ATN2": return L("atan2", Node.Grp(All()));
            default: return L(TSql.Lower(name), Node.Grp(All()), over);
        }
    }
    static List<Node> LowerLit(List<Node> a) => a.Count == 1 && a[0].Kind == K.Str ? L(Node.Raw(TSql.StrLit(a[0].Text.ToLowerInvariant()))) : L("lower(", a, ")");

    // ---------------- types ----------------
    /// <summary>Parses a T-SQL type (word [ (args) ]) into base name (lower) and args.</summary>
    public static (string baseName, List<string> args) ParseType(List<Node> t)
    {
        if (t.Count == 0) throw new SqlErr(102, "Incorrect syntax: type expected.");
        string b = (t[0].Kind == K.Name ? t[0].Parts[^1] : t[0].Text).ToLowerInvariant();
        int i = 1;
        if (b == "double" && t.Count > 1 && t[1].Is("PRECISION")) { b = "float"; i = 2; }
        if (t.Count > 2 && t[0].Kind == K.Name && t[0].Parts[0].Equals("dbo", StringComparison.OrdinalIgnoreCase)) b = t[2].Ident.ToLowerInvariant();
        var args = new List<string>();
        if (i < t.Count && t[i].Kind == K.Group) args = TSql.Args(t[i].Kids).Select(a => string.Concat(a.Select(x => x.Text ?? x.Ident)).ToLowerInvariant()).ToList();
        return (b, args);
    }
    public static string SqlTypeText(string b, List<string> args) => args.Count == 0 ? b : b + "(" + string.Join(",", args) + ")";

    /// <summary>T-SQL type -> PostgreSQL type.</summary>
    public static string PgType(string b, List<string> args)
    {
        int A(int i, int d) => i < args.Count && int.TryParse(args[i], out var v) ? v : d;
        // Several types are wider or coarser than in SQL Server. tinyint accepts negatives and
        // values above 255. datetime keeps exact milliseconds instead of steps of 1/300 second.
        // smalldatetime keeps seconds. datetime2 is capped at 6 fractional digits where SQL Server
        // allows 7. Every character type becomes citext, with no length limit or fixed-width
        // padding. rowversion/timestamp becomes plain bytea that no write fills in.
        return b switch
        {
            "int" or "integer" => "integer",
            "bigint" => "bigint",
            "smallint" or "tinyint" => "smallint",
            "bit" => "boolean",
            "decimal" or "numeric" or "dec" => $"numeric({A(0, 18)},{A(1, 0)})",
            "money" => "numeric(19,4)",
            "smallmoney" => "numeric(10,4)",
            "float" => A(0, 53) <= 24 ? "real" : "double precision",
            "real" => "real",
            "date" => "date",
            "datetime" or "smalldatetime" => "timestamp(3)",
            "datetime2" => "timestamp(" + Math.Min(6, A(0, 6)) + ")",
            "time" => "time",
            "datetimeoffset" => "timestamptz",
            "char" or "nchar" or "varchar" or "nvarchar" or "text" or "ntext" or "sysname" or "xml" or "sql_variant" or "hierarchyid" => "citext",
            "uniqueidentifier" => "uuid",
            "binary" or "varbinary" or "image" or "rowversion" or "timestamp" => "bytea",
            _ => throw new SqlErr(2715, $"Column, parameter, or variable: cannot find data type {b}.")
        };
    }
    public static bool IsCharType(string b) => b is "char" or "nchar" or "varchar" or "nvarchar" or "text" or "ntext" or "sysname" or "xml";

    /// <summary>CAST / CONVERT with SQL Server's conversion rules (lengths, truncation, styles).</summary>
    List<Node> Convert(List<Node> typeToks, List<Node> x, List<Node> style)
    {
        var (b, args) = ParseType(typeToks);
        int len = args.Count == 0 ? 30 : args[0] == "max" ? -1 : int.TryParse(args[0], out var v) ? v : 30;
        if (IsCharType(b))
        {
            if (b is "text" or "ntext" or "xml") len = -1;
            var val = style != null ? L("ss.fmt(", x, ",", style, ")") : x;
            return L("ss.nvarchar(", val, "," + len + ")");
        }
        if (b is "binary" or "varbinary") return L("ss.binary(", x, "," + len + "," + (b == "binary" ? "true" : "false") + ")");
        string pg = PgType(b, args);
        switch (b)
        {
            case "int": case "integer": return L("ss.int4(", x, ")");
            case "bigint": return L("ss.int8(", x, ")");
            case "smallint": case "tinyint": return L("ss.int2(", x, ")");
            case "date": case "datetime": case "smalldatetime": case "datetime2": case "time":
                return style != null ? L("CAST(ss.todt(", x, ",", style, ") AS " + pg + ")") : L("CAST(ss.todt(", x, ", 0) AS " + pg + ")");
            default: return L("CAST(", x, "AS " + pg + ")");
        }
    }

    // ---------------- DDL ----------------
    string Ddl(List<Node> st, PgStmt r)
    {
        var w1 = st.Count > 1 ? st[1] : null;
        if (st[0].Is("CREATE") && w1 != null && w1.Is("TABLE")) return CreateTable(st, r);
        if (st[0].Is("ALTER") && w1 != null && w1.Is("TABLE")) return AlterTable(st, r);
        if (st[0].Is("CREATE") && w1 != null && w1.Is("FUNCTION")) return CreateFunction(st);
        if (st[0].Is("TRUNCATE")) return Emit(st) + " RESTART IDENTITY";
        int idx = st.FindIndex(x => x.Is("INDEX"));
        if (st[0].Is("CREATE") && idx > 0 && idx <= 3)
        {   // CREATE [UNIQUE] [NON]CLUSTERED INDEX name ON t (cols) [INCLUDE (..)] [WITH (..)] [ON fg]
            bool uniq = st.Take(idx).Any(x => x.Is("UNIQUE"));
            var tbl = Chains(new List<Node> { st[idx + 3] })[0]; int k = idx + 4;
            while (k < st.Count && st[k].Kind == K.Dot) k += 2;
            var cols = st[k].Kids;
            string tname = TSql.Lower(tbl.Parts[^1]);
            // The index name is prefixed with the table name because PostgreSQL index names share
            // one namespace per schema, whereas SQL Server scopes them per table. INCLUDE columns,
            // WITH options, a filter WHERE and an ON filegroup clause are not emitted.
            return $"CREATE {(uniq ? "UNIQUE " : "")}INDEX {TSql.Q(tname + "_" + st[idx + 1].Ident)} ON {TSql.Q(tname)} ({TSql.Emit(Chains(cols))})";
        }
        if (st[0].Is("DROP") && idx == 1 && st.Any(x => x.Is("ON")))
        {
            int on = st.FindIndex(x => x.Is("ON"));
            var tbl = Chains(st.GetRange(on + 1, st.Count - on - 1))[0];
            return "DROP INDEX " + TSql.Q(TSql.Lower(tbl.Parts[^1]) + "_" + st[2].Ident);
        }
        return Emit(st);
    }

    string TableName(List<Node> st, int at, out int next, PgStmt r)
    {
        var toks = new List<Node> { st[at] }; next = at + 1;
        while (next + 1 < st.Count && st[next].Kind == K.Dot) { toks.Add(st[next]); toks.Add(st[next + 1]); next += 2; }
        var n = Chains(toks)[0]; r.TableSpelling = n.Parts[^1]; r.Table = TSql.Lower(n.Parts[^1]);
        return TSql.Q(r.Table);
    }

    string CreateTable(List<Node> st, PgStmt r)
    {
        string tname = TableName(st, 2, out int k, r);
        if (k >= st.Count || st[k].Kind != K.Group) throw new SqlErr(102, "Incorrect syntax near 'TABLE'.");
        var defs = new List<string>();
        foreach (var el in TSql.Args(st[k].Kids)) if (el.Count > 0) defs.Add(Element(el, r));
        // Global ## tables also start with '#', so they become session-local TEMP tables here. SQL
        // Server makes ## tables visible to all sessions.
        bool temp = r.Table.StartsWith("#");
        return $"CREATE {(temp ? "TEMP " : "")}TABLE {tname} ({string.Join(", ", defs)})";
    }

    string AlterTable(List<Node> st, PgStmt r)
    {
        string tname = TableName(st, 2, out int k, r);
        if (k < st.Count && st[k].Is("ADD"))
        {
            var parts = TSql.SplitBy(st.Skip(k + 1).ToList(), x => x.Kind == K.Comma);
            return $"ALTER TABLE {tname} " + string.Join(", ", parts.Select(el => (el[0].IsAny("CONSTRAINT", "PRIMARY", "UNIQUE", "FOREIGN", "CHECK") ? "ADD " : "ADD COLUMN ") + Element(el, r)));
        }
        if (k + 2 < st.Count && st[k].Is("ALTER") && st[k + 1].Is("COLUMN"))
        {
            var el = st.Skip(k + 2).ToList(); string col = el[0].Ident;
            var (b, args) = ParseType(el.Skip(1).TakeWhile(x => !x.IsAny("NULL", "NOT", "COLLATE")).ToList());
            r.Comments.Add((r.Table, TSql.Lower(col), col, SqlTypeText(b, args)));
            bool notNull = el.Select((x, i) => x.Is("NOT") && i + 1 < el.Count && el[i + 1].Is("NULL")).Any(z => z);
            return $"ALTER TABLE {tname} ALTER COLUMN {TSql.Q(col)} TYPE {PgType(b, args)}, ALTER COLUMN {TSql.Q(col)} {(notNull ? "SET" : "DROP")} NOT NULL";
        }
        return Emit(st);
    }

    /// <summary>CREATE FUNCTION name (@p type, ..) RETURNS type AS BEGIN RETURN (expr) END: a scalar
    /// function whose body is one expression becomes a PostgreSQL SQL function ($n for @p); so does an
    /// inline table function (RETURNS TABLE AS RETURN (SELECT ..)).</summary>
    string CreateFunction(List<Node> st)
    {
        int g = st.FindIndex(2, x => x.Kind == K.Group), ret = st.FindIndex(g, x => x.Is("RETURN")), end = st.FindLastIndex(x => x.Is("END"));
        int retType = st.FindIndex(g, x => x.Is("RETURNS")), asIdx = st.FindIndex(retType, x => x.Is("AS"));
        bool table = retType >= 0 && retType + 1 < st.Count && st[retType + 1].Is("TABLE");
        if (g < 0 || ret < 0 || (!table && end < ret) || retType < 0 || asIdx < 0) throw new SqlErr(102, "Incorrect syntax near 'FUNCTION': only a body of one RETURN expression is supported.", 15);
        var name = Chains(st.GetRange(2, g - 2))[0];
        var pars = TSql.Args(st[g].Kids);
        var numbers = pars.Select((p, i) => (p[0].Text, i + 1)).ToDictionary(x => x.Text, x => x.Item2, StringComparer.OrdinalIgnoreCase);
        List<Node> Bind(List<Node> seq) => seq.Select(n => n.Kind == K.Var && numbers.TryGetValue(n.Text, out int k) ? Node.Raw("$" + k, true)
            : n.Kind == K.Group ? Node.Grp(Bind(n.Kids)) : n).ToList();
        string Type(List<Node> t) { var (b, a) = ParseType(t); return PgType(b, a); }
        string args = string.Join(", ", pars.Select(p => Type(p.Skip(1).ToList())));
        if (table)
        {
            // RETURNS TABLE AS RETURN (SELECT ..): the rows' type is a view of the query with NULL parameters.
            var body = st.Skip(ret + 1).ToList();
            if (body.Count == 1 && body[0].Kind == K.Group) body = body[0].Kids;
            var types = pars.Select(p => Type(p.Skip(1).ToList())).ToList();
            List<Node> Nulls(List<Node> seq) => seq.Select(n => n.Kind == K.Var && numbers.TryGetValue(n.Text, out int k) ? Node.Raw($"CAST(NULL AS {types[k - 1]})", true)
                : n.Kind == K.Group ? Node.Grp(Nulls(n.Kids)) : n).ToList();
            string view = "ss." + TSql.Q("tvf_" + name.Parts[^1].ToLowerInvariant());
            return $"CREATE OR REPLACE VIEW {view} AS SELECT * FROM {Emit(new List<Node> { Node.Grp(Nulls(body)) })} AS tvf; "
                + $"CREATE OR REPLACE FUNCTION {TSql.Q(name.Parts[^1])}({args}) RETURNS SETOF {view} LANGUAGE sql AS $fn$ SELECT * FROM {Emit(new List<Node> { Node.Grp(Bind(body)) })} AS tvf $fn$";
        }
        return $"CREATE OR REPLACE FUNCTION {TSql.Q(name.Parts[^1])}({args}) RETURNS {Type(st.GetRange(retType + 1, asIdx - retType - 1))} LANGUAGE sql AS $fn$ SELECT {Emit(Bind(st.GetRange(ret + 1, end - ret - 1)))} $fn$";
    }

    /// <summary>A column definition or table constraint of CREATE/ALTER TABLE.</summary>
    string Element(List<Node> el, PgStmt r)
    {
        if (el[0].IsAny("CONSTRAINT", "PRIMARY", "UNIQUE", "FOREIGN", "CHECK", "INDEX")) return Constraint(el);
        string col = el[0].Ident;
        int i = 1; var typeToks = new List<Node> { el[i++] };
        if (i < el.Count && el[i].Is("PRECISION")) typeToks.Add(el[i++]);
        if (i < el.Count && el[i].Kind == K.Group) typeToks.Add(el[i++]);
        var sb = new StringBuilder(TSql.Q(col));
        if (typeToks[0].Is("AS")) // computed column: of the type of its outer CAST(.. AS type), else text
        {
            var expr = typeToks.Count > 1 ? typeToks[1] : el[2]; var k = expr.Kids;
            int asAt = k is { Count: 2 } && k[0].Is("CAST") && k[1].Kind == K.Group ? k[1].Kids.FindLastIndex(x => x.Is("AS")) : -1;
            string pgType = "text";
            if (asAt >= 1)
            {
                var (cb, ca) = ParseType(k[1].Kids.Skip(asAt + 1).ToList());
                r.Comments.Add((r.Table, TSql.Lower(col), col, SqlTypeText(cb, ca)));
                pgType = PgType(cb, ca);
            }
            return sb + " " + pgType + " GENERATED ALWAYS AS (" + Emit(new List<Node> { expr }) + ") STORED";
        }
        var (b, args) = ParseType(typeToks);
        sb.Append(' ').Append(PgType(b, args));
        r.Comments.Add((r.Table, TSql.Lower(col), col, SqlTypeText(b, args)));
        for (; i < el.Count; i++)
        {
            var n = el[i];
            if (n.Is("IDENTITY"))
            {
                string seed = "1", inc = "1";
                if (i + 1 < el.Count && el[i + 1].Kind == K.Group) { var a = TSql.Args(el[i + 1].Kids); seed = TSql.Emit(a[0]); if (a.Count > 1) inc = TSql.Emit(a[1]); i++; }
                // GENERATED BY DEFAULT accepts explicit values for this column at any time. SQL
                // Server rejects them unless SET IDENTITY_INSERT is ON for the table.
                sb.Append($" GENERATED BY DEFAULT AS IDENTITY (START WITH {seed} INCREMENT BY {inc})");
            }
            else if (n.Is("NOT") && i + 1 < el.Count && el[i + 1].Is("NULL")) { sb.Append(" NOT NULL"); i++; }
            else if (n.Is("NULL")) sb.Append(" NULL");
            else if (n.Is("CONSTRAINT")) i++;
            else if (n.Is("DEFAULT"))
            {
                int e = i + 1;
                if (e < el.Count && el[e].Kind == K.Op) e++;
                e++; if (e < el.Count && el[e].Kind == K.Group && el[e - 1].Kind != K.Group) e++;
                sb.Append(" DEFAULT ").Append(Emit(el.GetRange(i + 1, e - i - 1))); i = e - 1;
            }
            else if (n.IsAny("PRIMARY", "UNIQUE"))
            {
                sb.Append(n.Is("PRIMARY") ? " PRIMARY KEY" : " UNIQUE"); if (n.Is("PRIMARY")) i++;
                while (i + 1 < el.Count && el[i + 1].IsAny("CLUSTERED", "NONCLUSTERED", "ASC", "DESC")) i++;
            }
            else if (n.Is("REFERENCES") || n.Is("CHECK"))
            {
                int e = i + 1; while (e < el.Count && !el[e].IsAny("NOT", "NULL", "DEFAULT", "CONSTRAINT", "PRIMARY", "UNIQUE", "IDENTITY", "COLLATE")) e++;
                if (n.Is("REFERENCES")) el[i + 1].NoCall = true;
                sb.Append(' ').Append(Emit(el.GetRange(i, e - i))); i = e - 1;
            }
            else if (n.Is("COLLATE")) i++;
            // ROWGUIDCOL, SPARSE, NOT FOR REPLICATION, filegroups: ignored
        }
        return sb.ToString();
    }

    string Constraint(List<Node> el)
    {
        var o = new List<Node>();
        for (int i = 0; i < el.Count; i++)
        {
            var n = el[i];
            if (n.IsAny("CLUSTERED", "NONCLUSTERED")) continue;
            if (n.Is("WITH") && i + 1 < el.Count && el[i + 1].Kind == K.Group) { i++; continue; }
            if (n.Is("ON") && i + 1 < el.Count && !el[i + 1].IsAny("DELETE", "UPDATE")) { i++; continue; }
            if (n.Kind == K.Group && o.Count > 0 && o[^1].IsAny("KEY", "UNIQUE")) { o.Add(Node.Grp(n.Kids.Where(x => !x.IsAny("ASC", "DESC")).ToList())); continue; }
            if (n.Is("REFERENCES") && i + 1 < el.Count) el[i + 1].NoCall = true;
            o.Add(n);
        }
        return Emit(o);
    }
}
