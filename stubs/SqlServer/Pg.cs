// Stand-in for Microsoft SQL Server (a TDS server that runs T-SQL on PostgreSQL).
// This file: the PostgreSQL side. One database per Initial Catalog, created on first use from the schema dir
// (schema.sql then seed.sql, T-SQL batches split at GO), the helper objects of schema "ss", and the catalog caches
// (schema spelling and SQL Server type of each column, kept as PostgreSQL column comments "Spelling|sqltype").
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;

namespace SqlServerStandIn;

public sealed class DbMeta
{
    public string Name, PgName;
    public Dictionary<(uint, short), (string name, string type)> Cols = new();
    public Dictionary<string, string> Identity = new();
    volatile bool stale = true; readonly object gate = new();
    public void Invalidate() => stale = true;
    public void Refresh(NpgsqlConnection c)
    {
        if (!stale) return;
        lock (gate)
        {
            if (!stale) return;
            var cols = new Dictionary<(uint, short), (string, string)>(); var ids = new Dictionary<string, string>();
            using (var cmd = new NpgsqlCommand(@"SELECT d.objoid::int8, d.objsubid::int2, d.description FROM pg_description d
                 WHERE d.classoid = 'pg_class'::regclass AND d.objsubid > 0 AND d.description LIKE '%|%'", c))
            using (var r = cmd.ExecuteReader())
                while (r.Read()) { var s = r.GetString(2); int p = s.IndexOf('|'); cols[((uint)r.GetInt64(0), r.GetInt16(1))] = (s[..p], s[(p + 1)..]); }
            using (var cmd = new NpgsqlCommand(@"SELECT c.relname, a.attname FROM pg_attribute a JOIN pg_class c ON c.oid = a.attrelid
                 JOIN pg_namespace n ON n.oid = c.relnamespace WHERE a.attidentity <> '' AND a.attnum > 0 AND NOT a.attisdropped
                 AND (n.nspname = 'public' OR n.nspname LIKE 'pg_temp%')", c))
            using (var r = cmd.ExecuteReader())
                while (r.Read()) ids[r.GetString(0)] = r.GetString(1);
            Cols = cols; Identity = ids; stale = false;
        }
    }
}

public sealed class Databases
{
    readonly Config cfg;
    readonly ConcurrentDictionary<string, DbMeta> dbs = new();
    readonly ConcurrentDictionary<string, object> locks = new();
    public Databases(Config cfg) { this.cfg = cfg; }

    public string ConnString(string pgDb)
    {
        var b = new NpgsqlConnectionStringBuilder(cfg.Pg) { Database = pgDb, SearchPath = "public,ss", CommandTimeout = 0, Timezone = TimeZoneInfo.Local.Id };
        return b.ConnectionString;
    }

    /// <summary>The database for an Initial Catalog: created (schema.sql + seed.sql) if missing, helpers installed once per run.</summary>
    public DbMeta Ensure(string name)
    {
        if (string.IsNullOrEmpty(name)) name = "master";
        string pgName = name.ToLowerInvariant();
        if (dbs.TryGetValue(pgName, out var m)) return m;
        lock (locks.GetOrAdd(pgName, _ => new object()))
        {
            if (dbs.TryGetValue(pgName, out m)) return m;
            // Names longer than 63 characters, or containing a double quote or NUL, are refused
            // here with error 4060, whereas SQL Server accepts database names of up to 128
            // characters.
            if (pgName.Length > 63 || pgName.Any(ch => ch == '"' || ch == '\0')) throw new SqlErr(4060, $"Cannot open database \"{name}\" requested by the login. The login failed.", 11);
            bool created = false;
            using (var c = new NpgsqlConnection(ConnString("postgres")))
            {
                c.Open();
                if (cfg.Fresh) { using var d = new NpgsqlCommand($"DROP DATABASE IF EXISTS \"{pgName}\" WITH (FORCE)", c); d.ExecuteNonQuery(); }
                using var q = new NpgsqlCommand("SELECT 1 FROM pg_database WHERE datname = @n", c); q.Parameters.AddWithValue("n", pgName);
                // An Initial Catalog with no database is created here and filled from the schema
                // dir, whereas SQL Server refuses the login with error 4060.
                if (q.ExecuteScalar() == null)
                {
                    using var cr = new NpgsqlCommand($"CREATE DATABASE \"{pgName}\" TEMPLATE template0 ENCODING 'UTF8'", c); cr.ExecuteNonQuery();
                    created = true;
                }
            }
            m = new DbMeta { Name = name, PgName = pgName };
            try { using var c = new NpgsqlConnection(ConnString(pgName)); c.Open(); using (var cmd = new NpgsqlCommand(Helpers.Sql, c)) cmd.ExecuteNonQuery(); c.ReloadTypes(); }
            catch (Exception e)
            {
                Log.Info($"installing the helper objects into {pgName} failed: {e.Message}");
                if (created) { NpgsqlConnection.ClearAllPools(); using var c = new NpgsqlConnection(ConnString("postgres")); c.Open(); using var d = new NpgsqlCommand($"DROP DATABASE IF EXISTS \"{pgName}\" WITH (FORCE)", c); d.ExecuteNonQuery(); }
                throw;
            }
            if (created)
            {
                Log.Info($"created PostgreSQL database {pgName} for catalog {name}");
                foreach (var f in new[] { "schema.sql", "seed.sql" })
                {
                    var path = Path.Combine(cfg.Schema, f);
                    if (!File.Exists(path)) { Log.Info($"{path} not found, skipped"); continue; }
                    using var s = new Session(this, m, "script:" + f);
                    int failed = SplitGo(File.ReadAllText(path)).Sum(s.RunScript);
                    Log.Info($"ran {path} on {pgName}" + (failed > 0 ? $" ({failed} statements failed, see ERROR entries)" : ""));
                }
            }
            dbs[pgName] = m;
            return m;
        }
    }

    public static IEnumerable<string> SplitGo(string script) =>
        Regex.Split(script, @"^\s*GO\s*(?:--.*)?$", RegexOptions.Multiline | RegexOptions.IgnoreCase).Where(b => !string.IsNullOrWhiteSpace(b));
}

/// <summary>PostgreSQL objects the rewritten SQL relies on (schema ss). Idempotent; run on every database once per run.</summary>
public static class Helpers
{
    public static readonly string Sql = Build();

    static string Op(string op, string l, string r, string fn) => $@"
DO $$ BEGIN IF NOT EXISTS (SELECT 1 FROM pg_operator o JOIN pg_namespace n ON n.oid = o.oprnamespace
  WHERE n.nspname = 'ss' AND o.oprname = '{op}' AND o.oprleft = '{l}'::regtype AND o.oprright = '{r}'::regtype) THEN
  CREATE OPERATOR ss.{op} (LEFTARG = {l}, RIGHTARG = {r}, FUNCTION = {fn}); END IF; END $$;";
    static string Fn(string sig, string ret, string body, string vol = "IMMUTABLE") =>
        $"CREATE OR REPLACE FUNCTION ss.{sig} RETURNS {ret} LANGUAGE sql {vol} AS $f${body}$f$;\n";

    static string Build()
    {
        var sb = new StringBuilder(@"
CREATE EXTENSION IF NOT EXISTS citext;
CREATE SCHEMA IF NOT EXISTS ss;
-- stored procedures as written (CREATE PROCEDURE), run by the stand-in when called
CREATE TABLE IF NOT EXISTS ss.procs (name text PRIMARY KEY, params text, body text);
-- bit columns are boolean: let 1/0 be stored into them (and bools into int columns)
UPDATE pg_cast SET castcontext = 'a' WHERE castcontext = 'e' AND ((castsource = 'integer'::regtype AND casttarget = 'boolean'::regtype) OR (castsource = 'boolean'::regtype AND casttarget = 'integer'::regtype));
");
        // string + string (T-SQL concatenation), case-insensitive result
        sb.Append(Fn("concat_tt(text, text)", "citext", "SELECT CAST($1 || $2 AS citext)"));
        sb.Append(Op("+", "text", "text", "ss.concat_tt"));
        // datetime +/- days
        sb.Append(Fn("ts_addi(timestamp, integer)", "timestamp", "SELECT $1 + $2 * interval '1 day'"));
        sb.Append(Fn("ts_subi(timestamp, integer)", "timestamp", "SELECT $1 - $2 * interval '1 day'"));
        sb.Append(Op("+", "timestamp", "integer", "ss.ts_addi")).Append(Op("-", "timestamp", "integer", "ss.ts_subi"));
        // bit compared with 1/0
        foreach (var (op, pgop) in new[] { ("=", "="), ("<>", "<>") })
        {
            string n = op == "=" ? "eq" : "ne";
            sb.Append(Fn($"bi_{n}(boolean, integer)", "boolean", $"SELECT $1 {pgop} ($2 <> 0)"));
            sb.Append(Fn($"ib_{n}(integer, boolean)", "boolean", $"SELECT ($1 <> 0) {pgop} $2"));
            sb.Append(Op(op, "boolean", "integer", $"ss.bi_{n}")).Append(Op(op, "integer", "boolean", $"ss.ib_{n}"));
            // citext vs text stays case-insensitive
            sb.Append(Fn($"ct_{n}(citext, text)", "boolean", $"SELECT $1 {pgop} CAST($2 AS citext)"));
            sb.Append(Fn($"tc_{n}(text, citext)", "boolean", $"SELECT CAST($1 AS citext) {pgop} $2"));
            sb.Append(Op(op, "citext", "text", $"ss.ct_{n}")).Append(Op(op, "text", "citext", $"ss.tc_{n}"));
        }
        // text compared with numbers: SQL Server converts the string to a number
        sb.Append(Fn("tnum(text)", "numeric", @"SELECT CASE WHEN btrim($1) ~ '^[+-]?([0-9]+\.?[0-9]*|\.[0-9]+)$' THEN CAST(btrim($1) AS numeric) END", "IMMUTABLE STRICT"));
        foreach (var (op, n) in new[] { ("=", "eq"), ("<>", "ne"), ("<", "lt"), (">", "gt"), ("<=", "le"), (">=", "ge") })
        {
            sb.Append(Fn($"tn_{n}(text, numeric)", "boolean", $"SELECT ss.tnum($1) {op} $2"));
            sb.Append(Fn($"nt_{n}(numeric, text)", "boolean", $"SELECT $1 {op} ss.tnum($2)"));
            sb.Append(Op(op, "text", "numeric", $"ss.tn_{n}")).Append(Op(op, "numeric", "text", $"ss.nt_{n}"));
        }
        // ISNULL
        sb.Append(Fn("isnull(anycompatible, anycompatible)", "anycompatible", "SELECT COALESCE($1, $2)"));
        sb.Append(Fn("isnull(boolean, integer)", "boolean", "SELECT COALESCE($1, $2 <> 0)"));
        sb.Append(Fn("isnull(integer, boolean)", "integer", "SELECT COALESCE($1, CAST($2 AS integer))"));
        // CAST/CONVERT to character types (SQL Server's string forms), with length truncation
        sb.Append(Fn("nvarchar(text, integer)", "citext", "SELECT CAST(CASE WHEN $2 < 0 THEN $1 ELSE left($1, $2) END AS citext)"));
        sb.Append(Fn("nvarchar(boolean, integer)", "citext", "SELECT ss.nvarchar(CASE WHEN $1 THEN '1' ELSE '0' END, $2)"));
        sb.Append(Fn("nvarchar(timestamp, integer)", "citext",
            "SELECT ss.nvarchar(to_char($1, 'Mon') || ' ' || lpad(to_char($1, 'FMDD'), 2) || ' ' || to_char($1, 'YYYY') || ' ' || lpad(to_char($1, 'FMHH12'), 2) || ':' || to_char($1, 'MIAM'), $2)"));
        sb.Append(Fn("nvarchar(date, integer)", "citext", "SELECT ss.nvarchar(to_char($1, 'YYYY-MM-DD'), $2)"));
        sb.Append(Fn("nvarchar(uuid, integer)", "citext", "SELECT ss.nvarchar(upper(CAST($1 AS text)), $2)"));
        // Here varbinary turns into PostgreSQL's escape text of the bytes, whereas SQL Server
        // reads the bytes as UTF-16LE, so 0x4100 becomes 'A'.
        sb.Append(Fn("nvarchar(bytea, integer)", "citext", "SELECT ss.nvarchar(encode($1, 'escape'), $2)"));
        // For double precision this gives PostgreSQL's shortest exact text, whereas SQL Server's
        // default style uses at most six significant digits, turning 1234567.0 into 1.23457e+006.
        foreach (var t in new[] { "numeric", "double precision", "integer", "bigint", "smallint", "time", "timestamptz" })
            sb.Append(Fn($"nvarchar({t}, integer)", "citext", "SELECT ss.nvarchar(CAST($1 AS text), $2)"));
        // CONVERT styles
        sb.Append(Fn("fmt(timestamp, integer)", "text", @"SELECT CASE $2
            WHEN 1 THEN to_char($1,'MM/DD/YY') WHEN 101 THEN to_char($1,'MM/DD/YYYY') WHEN 3 THEN to_char($1,'DD/MM/YY') WHEN 103 THEN to_char($1,'DD/MM/YYYY')
            WHEN 4 THEN to_char($1,'DD.MM.YY') WHEN 104 THEN to_char($1,'DD.MM.YYYY') WHEN 5 THEN to_char($1,'DD-MM-YY') WHEN 105 THEN to_char($1,'DD-MM-YYYY')
            WHEN 106 THEN to_char($1,'DD Mon YYYY') WHEN 8 THEN to_char($1,'HH24:MI:SS') WHEN 108 THEN to_char($1,'HH24:MI:SS') WHEN 10 THEN to_char($1,'MM-DD-YY')
            WHEN 110 THEN to_char($1,'MM-DD-YYYY') WHEN 111 THEN to_char($1,'YYYY/MM/DD') WHEN 112 THEN to_char($1,'YYYYMMDD') WHEN 114 THEN to_char($1,'HH24:MI:SS:MS')
            WHEN 20 THEN to_char($1,'YYYY-MM-DD HH24:MI:SS') WHEN 120 THEN to_char($1,'YYYY-MM-DD HH24:MI:SS') WHEN 21 THEN to_char($1,'YYYY-MM-DD HH24:MI:SS.MS')
            WHEN 121 THEN to_char($1,'YYYY-MM-DD HH24:MI:SS.MS') WHEN 126 THEN to_char($1,'YYYY-MM-DD""T""HH24:MI:SS.MS') WHEN 23 THEN to_char($1,'YYYY-MM-DD')
            ELSE CAST(ss.nvarchar($1, -1) AS text) END"));
        foreach (var t in new[] { "text", "numeric", "double precision", "boolean", "uuid" })
            sb.Append(Fn($"fmt({t}, integer)", "text", "SELECT CAST($1 AS text)"));
        // string -> datetime with a style
        sb.Append(Fn("todt(text, integer)", "timestamp", @"SELECT CASE
            WHEN btrim($1) = '' THEN timestamp '1900-01-01'
            WHEN $2 IN (3,103,4,104,5,105,13,113,131) THEN CAST(to_timestamp(split_part(btrim($1), ' ', 1), 'DD.MM.YYYY') AS timestamp) + COALESCE(CAST(NULLIF(split_part(btrim($1), ' ', 2), '') AS time), time '00:00')
            WHEN $2 IN (1,101,10,110) THEN CAST(to_timestamp(split_part(btrim($1), ' ', 1), 'MM.DD.YYYY') AS timestamp) + COALESCE(CAST(NULLIF(split_part(btrim($1), ' ', 2), '') AS time), time '00:00')
            WHEN $2 = 112 THEN CAST(to_timestamp(btrim($1), 'YYYYMMDD') AS timestamp)
            ELSE CAST(btrim($1) AS timestamp) END"));
        sb.Append(Fn("todt(timestamp, integer)", "timestamp", "SELECT $1"));
        sb.Append(Fn("todt(timestamptz, integer)", "timestamp", "SELECT CAST($1 AS timestamp)"));
        sb.Append(Fn("todt(date, integer)", "timestamp", "SELECT CAST($1 AS timestamp)"));
        // CAST to integer types: '' -> 0, numbers truncated
        foreach (var (f, t) in new[] { ("int4", "integer"), ("int8", "bigint"), ("int2", "smallint") })
        {
            // A string with a fraction such as '1.5' is cut to 1 here, whereas SQL Server's CAST
            // of that string to an integer type fails with a conversion error; '' gives 0 in both.
            sb.Append(Fn($"{f}(text)", t, $"SELECT CASE WHEN btrim($1) = '' THEN 0 ELSE CAST(trunc(CAST(btrim($1) AS numeric)) AS {t}) END"));
            sb.Append(Fn($"{f}(numeric)", t, $"SELECT CAST(trunc($1) AS {t})"));
            sb.Append(Fn($"{f}(double precision)", t, $"SELECT CAST(trunc($1) AS {t})"));
            foreach (var s in new[] { "integer", "bigint", "smallint" }) sb.Append(Fn($"{f}({s})", t, $"SELECT CAST($1 AS {t})"));
            sb.Append(Fn($"{f}(boolean)", t, $"SELECT CAST(CAST($1 AS integer) AS {t})"));
        }
        // ISNULL with a string replacement converts it to the first argument's type ('' -> 0, '' -> 1900-01-01)
        sb.Append(Fn("isnull(integer, text)", "integer", "SELECT COALESCE($1, ss.int4($2))"));
        sb.Append(Fn("isnull(bigint, text)", "bigint", "SELECT COALESCE($1, ss.int8($2))"));
        sb.Append(Fn("isnull(timestamp, text)", "timestamp", "SELECT COALESCE($1, ss.todt($2, 0))"));
        // CAST(x AS binary(n)) / varbinary(n): nvarchar is UTF-16LE, binary pads with zeros
        sb.Append(Fn("utf16(text)", "bytea", @"SELECT COALESCE(string_agg(CASE WHEN c < 65536 THEN decode(lpad(to_hex(c & 255), 2, '0') || lpad(to_hex(c >> 8), 2, '0'), 'hex')
            ELSE decode(lpad(to_hex((55296 + ((c - 65536) >> 10)) & 255), 2, '0') || lpad(to_hex((55296 + ((c - 65536) >> 10)) >> 8), 2, '0')
                     || lpad(to_hex((56320 + ((c - 65536) & 1023)) & 255), 2, '0') || lpad(to_hex((56320 + ((c - 65536) & 1023)) >> 8), 2, '0'), 'hex') END, ''::bytea ORDER BY i), ''::bytea)
            FROM (SELECT i, ascii(substr($1, i, 1)) AS c FROM generate_series(1, length($1)) i) s", "IMMUTABLE STRICT"));
        sb.Append(Fn("fixlen(bytea, integer, boolean)", "bytea", @"SELECT CASE WHEN $1 IS NULL THEN NULL WHEN $2 < 0 THEN $1 WHEN length($1) >= $2 THEN substring($1 from 1 for $2)
            WHEN $3 THEN $1 || decode(repeat('00', $2 - length($1)), 'hex') ELSE $1 END"));
        sb.Append(Fn("binary(text, integer, boolean)", "bytea", "SELECT ss.fixlen(ss.utf16(CASE WHEN $2 < 0 THEN $1 ELSE left($1, ($2 + 1) / 2) END), $2, $3)"));
        sb.Append(Fn("binary(bytea, integer, boolean)", "bytea", "SELECT ss.fixlen($1, $2, $3)"));
        sb.Append(Fn("binary(integer, integer, boolean)", "bytea", "SELECT ss.fixlen(decode(lpad(to_hex($1), 8, '0'), 'hex'), $2, $3)"));
        // string functions
        sb.Append(Fn("charindex(citext, citext, integer)", "integer", @"SELECT CASE WHEN $1 IS NULL OR $2 IS NULL THEN NULL WHEN COALESCE($3, 1) <= 1 THEN strpos($2, $1)
            ELSE (SELECT CASE WHEN p = 0 THEN 0 ELSE p + $3 - 1 END FROM (SELECT strpos(CAST(substr($2, $3) AS citext), $1) AS p) s) END"));
        // Only plain and exponent numbers count here, whereas SQL Server's ISNUMERIC also returns
        // 1 for strings such as '$' or '-'.
        sb.Append(Fn("isnumeric(text)", "integer", @"SELECT CASE WHEN $1 ~ '^\s*[+-]?([0-9]+\.?[0-9]*|\.[0-9]+)([eE][+-]?[0-9]+)?\s*$' THEN 1 ELSE 0 END"));
        // PATINDEX: the position of a LIKE pattern (% _ [..]), 0 when it doesn't match
        sb.Append(Fn("like_re(text)", "text", @"SELECT replace(replace(regexp_replace($1, '([.^$*+?(){}|\\])', '\\\1', 'g'), '%', '.*'), '_', '.')"));
        sb.Append(Fn("patindex(text, text)", "integer", @"SELECT COALESCE((SELECT length(m[1]) + 1 FROM regexp_match($2, (CASE WHEN left($1, 1) = '%' THEN '^(.*?)' ELSE '^()' END)
            || ss.like_re(regexp_replace($1, '^%|%$', '', 'g')) || (CASE WHEN right($1, 1) = '%' THEN '' ELSE '$' END), 'i') m), 0)"));
        // For a path that selects an object or array, this returns its JSON text, whereas
        // JSON_VALUE in SQL Server's default lax mode returns NULL.
        sb.Append(Fn("json_value(text, text)", "citext", "SELECT CAST(jsonb_path_query_first(CAST($1 AS jsonb), CAST($2 AS jsonpath)) #>> '{}' AS citext)"));
        // Every character counts as two bytes here, so a character outside the BMP gives 2 where
        // SQL Server's nvarchar gives 4, and varchar data gives twice SQL Server's one byte per
        // character.
        sb.Append(Fn("datalength(text)", "integer", "SELECT 2 * length($1)"));
        sb.Append(Fn("datalength(bytea)", "integer", "SELECT length($1)"));
        // dates
        sb.Append(Fn("dateadd(text, double precision, timestamp)", "timestamp", @"SELECT $3 + CASE
            WHEN $1 IN ('year','yy','yyyy') THEN make_interval(years => CAST(trunc($2) AS integer))
            WHEN $1 IN ('quarter','qq','q') THEN make_interval(months => 3 * CAST(trunc($2) AS integer))
            WHEN $1 IN ('month','mm','m') THEN make_interval(months => CAST(trunc($2) AS integer))
            WHEN $1 IN ('week','wk','ww') THEN make_interval(weeks => CAST(trunc($2) AS integer))
            WHEN $1 IN ('day','dd','d','dayofyear','dy','y','weekday','dw','w') THEN make_interval(days => CAST(trunc($2) AS integer))
            WHEN $1 IN ('hour','hh') THEN make_interval(hours => CAST(trunc($2) AS integer))
            WHEN $1 IN ('minute','mi','n') THEN make_interval(mins => CAST(trunc($2) AS integer))
            WHEN $1 IN ('second','ss','s') THEN make_interval(secs => trunc($2))
            WHEN $1 IN ('millisecond','ms') THEN make_interval(secs => trunc($2) / 1000.0)
            END"));
        sb.Append(Fn("dateadd(text, double precision, date)", "date", "SELECT CAST(ss.dateadd($1, $2, CAST($3 AS timestamp)) AS date)"));
        sb.Append(Fn("dateadd(text, double precision, text)", "timestamp", "SELECT ss.dateadd($1, $2, CAST($3 AS timestamp))"));
        sb.Append(Fn("datediff(text, timestamp, timestamp)", "integer", @"SELECT CAST(CASE
            WHEN $1 IN ('year','yy','yyyy') THEN date_part('year', $3) - date_part('year', $2)
            WHEN $1 IN ('quarter','qq','q') THEN (date_part('year', $3) * 4 + date_part('quarter', $3)) - (date_part('year', $2) * 4 + date_part('quarter', $2))
            WHEN $1 IN ('month','mm','m') THEN (date_part('year', $3) * 12 + date_part('month', $3)) - (date_part('year', $2) * 12 + date_part('month', $2))
            WHEN $1 IN ('week','wk','ww') THEN floor((CAST($3 AS date) - date '1899-12-31') / 7.0) - floor((CAST($2 AS date) - date '1899-12-31') / 7.0)
            WHEN $1 IN ('day','dd','d','dayofyear','dy','y','weekday','dw','w') THEN CAST($3 AS date) - CAST($2 AS date)
            WHEN $1 IN ('hour','hh') THEN (date_part('epoch', date_trunc('hour', $3)) - date_part('epoch', date_trunc('hour', $2))) / 3600
            WHEN $1 IN ('minute','mi','n') THEN (date_part('epoch', date_trunc('minute', $3)) - date_part('epoch', date_trunc('minute', $2))) / 60
            WHEN $1 IN ('second','ss','s') THEN date_part('epoch', date_trunc('second', $3)) - date_part('epoch', date_trunc('second', $2))
            WHEN $1 IN ('millisecond','ms') THEN round((date_part('epoch', $3) - date_part('epoch', $2)) * 1000)
            END AS integer)"));
        sb.Append(Fn("datediff(text, text, text)", "integer", "SELECT ss.datediff($1, CAST($2 AS timestamp), CAST($3 AS timestamp))"));
        // Weekday numbering is fixed here with Sunday as 1, whereas SQL Server's DATEPART(weekday)
        // and week follow the session's SET DATEFIRST.
        sb.Append(Fn("datepart(text, timestamp)", "integer", @"SELECT CAST(CASE
            WHEN $1 IN ('year','yy','yyyy') THEN date_part('year', $2) WHEN $1 IN ('quarter','qq','q') THEN date_part('quarter', $2)
            WHEN $1 IN ('month','mm','m') THEN date_part('month', $2) WHEN $1 IN ('dayofyear','dy','y') THEN date_part('doy', $2)
            WHEN $1 IN ('day','dd','d') THEN date_part('day', $2)
            WHEN $1 IN ('week','wk','ww') THEN floor((date_part('doy', $2) - 1 + date_part('dow', date_trunc('year', $2))) / 7) + 1
            WHEN $1 IN ('weekday','dw','w') THEN date_part('dow', $2) + 1 WHEN $1 IN ('hour','hh') THEN date_part('hour', $2)
            WHEN $1 IN ('minute','mi','n') THEN date_part('minute', $2) WHEN $1 IN ('second','ss','s') THEN floor(date_part('second', $2))
            WHEN $1 IN ('millisecond','ms') THEN floor(date_part('milliseconds', $2)) - 1000 * floor(date_part('second', $2))
            WHEN $1 IN ('iso_week','isowk','isoww') THEN date_part('week', $2) END AS integer)"));
        sb.Append(Fn("datepart(text, date)", "integer", "SELECT ss.datepart($1, CAST($2 AS timestamp))"));
        sb.Append(Fn("datepart(text, text)", "integer", "SELECT ss.datepart($1, CAST($2 AS timestamp))"));
        // Month and day names are always English here, because to_char is used without the TM
        // prefix, whereas SQL Server's DATENAME follows the session language.
        sb.Append(Fn("datename(text, timestamp)", "citext", @"SELECT CAST(CASE WHEN $1 IN ('month','mm','m') THEN to_char($2, 'FMMonth')
            WHEN $1 IN ('weekday','dw','w') THEN to_char($2, 'FMDay') ELSE CAST(ss.datepart($1, $2) AS text) END AS citext)"));
        sb.Append(Fn("datename(text, text)", "citext", "SELECT ss.datename($1, CAST($2 AS timestamp))"));
        // ROUND keeps the argument type
        sb.Append(Fn("round(numeric, integer)", "numeric", "SELECT round($1, $2)"));
        sb.Append(Fn("round(double precision, integer)", "double precision", "SELECT CAST(round(CAST($1 AS numeric), $2) AS double precision)"));
        sb.Append(Fn("round(integer, integer)", "integer", "SELECT CAST(round(CAST($1 AS numeric), $2) AS integer)"));
        sb.Append(Fn("round(bigint, integer)", "bigint", "SELECT CAST(round(CAST($1 AS numeric), $2) AS bigint)"));
        // SUM / AVG with SQL Server's result types (SUM(int) is int, AVG(int) is int, AVG(decimal) has scale >= 6)
        sb.Append(@"
CREATE OR REPLACE AGGREGATE ss.sum(integer) (SFUNC = int4pl, STYPE = integer);
CREATE OR REPLACE AGGREGATE ss.sum(bigint) (SFUNC = int8pl, STYPE = bigint);
CREATE OR REPLACE AGGREGATE ss.sum(numeric) (SFUNC = numeric_add, STYPE = numeric);
CREATE OR REPLACE AGGREGATE ss.sum(double precision) (SFUNC = float8pl, STYPE = double precision);
");
        sb.Append(Fn("sum_i2(integer, smallint)", "integer", "SELECT CASE WHEN $2 IS NULL THEN $1 ELSE COALESCE($1, 0) + $2 END"));
        sb.Append(Fn("sum_r(double precision, real)", "double precision", "SELECT CASE WHEN $2 IS NULL THEN $1 ELSE COALESCE($1, 0) + $2 END"));
        sb.Append(Fn("avg_int(bigint[])", "integer", "SELECT CASE WHEN $1[1] = 0 THEN NULL ELSE CAST($1[2] / $1[1] AS integer) END"));
        sb.Append(Fn("avg_acc(numeric[], numeric)", "numeric[]", "SELECT CASE WHEN $2 IS NULL THEN $1 ELSE ARRAY[$1[1] + 1, $1[2] + $2] END"));
        sb.Append(Fn("avg_num(numeric[])", "numeric", "SELECT CASE WHEN $1[1] = 0 THEN NULL ELSE round($1[2] / $1[1], GREATEST(6, scale($1[2]))) END"));
        sb.Append(Fn("avg_i8(numeric[])", "bigint", "SELECT CASE WHEN $1[1] = 0 THEN NULL ELSE CAST(trunc($1[2] / $1[1]) AS bigint) END"));
        sb.Append(@"
CREATE OR REPLACE AGGREGATE ss.sum(smallint) (SFUNC = ss.sum_i2, STYPE = integer);
CREATE OR REPLACE AGGREGATE ss.sum(real) (SFUNC = ss.sum_r, STYPE = double precision);
CREATE OR REPLACE AGGREGATE ss.avg(integer) (SFUNC = int4_avg_accum, STYPE = bigint[], FINALFUNC = ss.avg_int, INITCOND = '{0,0}');
CREATE OR REPLACE AGGREGATE ss.avg(smallint) (SFUNC = int2_avg_accum, STYPE = bigint[], FINALFUNC = ss.avg_int, INITCOND = '{0,0}');
CREATE OR REPLACE AGGREGATE ss.avg(numeric) (SFUNC = ss.avg_acc, STYPE = numeric[], FINALFUNC = ss.avg_num, INITCOND = '{0,0}');
CREATE OR REPLACE AGGREGATE ss.avg(double precision) (SFUNC = float8_accum, STYPE = double precision[], FINALFUNC = float8_avg, INITCOND = '{0,0,0}');
");
        sb.Append(Fn("avg_acc8(numeric[], bigint)", "numeric[]", "SELECT CASE WHEN $2 IS NULL THEN $1 ELSE ARRAY[$1[1] + 1, $1[2] + $2] END"));
        sb.Append("CREATE OR REPLACE AGGREGATE ss.avg(bigint) (SFUNC = ss.avg_acc8, STYPE = numeric[], FINALFUNC = ss.avg_i8, INITCOND = '{0,0}');\n");
        // catalog functions
        sb.Append(Fn("objname(text)", "text", @"SELECT lower(regexp_replace(regexp_replace($1, '^.*[.]', ''), '[\[\]""]', '', 'g'))"));
        sb.Append(Fn("type_len(text, integer)", "integer", @"SELECT CASE
            WHEN $1 ~ '\(max\)' THEN -1
            WHEN $1 ~ '^n(var)?char\(' THEN 2 * CAST(substring($1 from '\((\d+)') AS integer)
            WHEN $1 ~ '^(var)?(char|binary)\(' THEN CAST(substring($1 from '\((\d+)') AS integer)
            WHEN $1 IN ('nvarchar','nchar') THEN 2 WHEN $1 IN ('varchar','char','binary','varbinary','tinyint','bit') THEN 1
            WHEN $1 ~ '^(decimal|numeric)' THEN CASE WHEN COALESCE(CAST(substring($1 from '\((\d+)') AS integer), 18) <= 9 THEN 5
                 WHEN COALESCE(CAST(substring($1 from '\((\d+)') AS integer), 18) <= 19 THEN 9 WHEN COALESCE(CAST(substring($1 from '\((\d+)') AS integer), 18) <= 28 THEN 13 ELSE 17 END
            WHEN $1 IN ('int','real','smallmoney','smalldatetime') THEN 4 WHEN $1 IN ('bigint','float','money','datetime','datetime2') THEN 8
            WHEN $1 = 'smallint' THEN 2 WHEN $1 = 'date' THEN 3 WHEN $1 = 'time' THEN 5 WHEN $1 = 'datetimeoffset' THEN 10
            WHEN $1 IN ('uniqueidentifier','text','ntext','image') THEN 16
            WHEN $2 > 0 THEN $2 ELSE -1 END"));
        sb.Append(Fn("col_length(text, text)", "smallint", @"SELECT CAST(ss.type_len(COALESCE(split_part(col_description(a.attrelid, a.attnum), '|', 2), ''), a.attlen) AS smallint)
            FROM pg_attribute a JOIN pg_class c ON c.oid = a.attrelid JOIN pg_namespace n ON n.oid = c.relnamespace
            WHERE n.nspname = 'public' AND c.relname = ss.objname($1) AND a.attname = ss.objname($2) AND a.attnum > 0 AND NOT a.attisdropped", "STABLE"));
        sb.Append(Fn("object_id(text)", "integer", @"SELECT CAST(c.oid AS integer) FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace
            WHERE n.nspname = 'public' AND c.relname = ss.objname($1)", "STABLE"));
        sb.Append(Fn("sqltype(oid)", "text", @"SELECT CASE $1 WHEN 'integer'::regtype THEN 'int' WHEN 'bigint'::regtype THEN 'bigint' WHEN 'smallint'::regtype THEN 'smallint'
            WHEN 'boolean'::regtype THEN 'bit' WHEN 'numeric'::regtype THEN 'decimal' WHEN 'double precision'::regtype THEN 'float' WHEN 'real'::regtype THEN 'real'
            WHEN 'timestamp'::regtype THEN 'datetime2' WHEN 'date'::regtype THEN 'date' WHEN 'time'::regtype THEN 'time' WHEN 'timestamptz'::regtype THEN 'datetimeoffset'
            WHEN 'uuid'::regtype THEN 'uniqueidentifier' WHEN 'bytea'::regtype THEN 'varbinary' ELSE 'nvarchar' END", "STABLE"));
        // INFORMATION_SCHEMA (names as the schema spells them)
        sb.Append(@"
CREATE OR REPLACE VIEW ss.is_tables AS
SELECT CAST(current_database() AS citext) AS table_catalog, CAST('dbo' AS citext) AS table_schema,
       CAST(COALESCE(obj_description(c.oid, 'pg_class'), c.relname) AS citext) AS table_name,
       CAST(CASE c.relkind WHEN 'v' THEN 'VIEW' ELSE 'BASE TABLE' END AS citext) AS table_type
FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace WHERE n.nspname = 'public' AND c.relkind IN ('r','v','p');
CREATE OR REPLACE VIEW ss.is_columns AS
SELECT CAST(current_database() AS citext) AS table_catalog, CAST('dbo' AS citext) AS table_schema,
       CAST(COALESCE(obj_description(c.oid, 'pg_class'), c.relname) AS citext) AS table_name,
       CAST(COALESCE(NULLIF(split_part(d.description, '|', 1), ''), a.attname) AS citext) AS column_name,
       CAST(a.attnum AS integer) AS ordinal_position,
       CAST(pg_get_expr(ad.adbin, ad.adrelid) AS citext) AS column_default,
       CAST(CASE WHEN a.attnotnull THEN 'NO' ELSE 'YES' END AS citext) AS is_nullable,
       CAST(COALESCE(NULLIF(regexp_replace(split_part(d.description, '|', 2), '\(.*$', ''), ''), ss.sqltype(a.atttypid)) AS citext) AS data_type,
       CASE WHEN split_part(d.description, '|', 2) ~ '(char|text|xml)' THEN CASE WHEN split_part(d.description, '|', 2) ~ '^n' AND ss.type_len(split_part(d.description, '|', 2), -1) > 0
            THEN ss.type_len(split_part(d.description, '|', 2), -1) / 2 ELSE ss.type_len(split_part(d.description, '|', 2), -1) END END AS character_maximum_length,
       CAST(CASE WHEN a.atttypid = 'numeric'::regtype AND a.atttypmod > 0 THEN ((a.atttypmod - 4) >> 16) & 65535 END AS integer) AS numeric_precision,
       CAST(CASE WHEN a.atttypid = 'numeric'::regtype AND a.atttypmod > 0 THEN (a.atttypmod - 4) & 65535 END AS integer) AS numeric_scale
FROM pg_attribute a JOIN pg_class c ON c.oid = a.attrelid JOIN pg_namespace n ON n.oid = c.relnamespace
     LEFT JOIN pg_description d ON d.objoid = a.attrelid AND d.classoid = 'pg_class'::regclass AND d.objsubid = a.attnum
     LEFT JOIN pg_attrdef ad ON ad.adrelid = a.attrelid AND ad.adnum = a.attnum
WHERE n.nspname = 'public' AND c.relkind IN ('r','v','p') AND a.attnum > 0 AND NOT a.attisdropped;
");
        foreach (var (v, cols) in new[] {
            ("is_tables", "TABLE_CATALOG|nvarchar(128) TABLE_SCHEMA|nvarchar(128) TABLE_NAME|nvarchar(128) TABLE_TYPE|varchar(10)"),
            ("is_columns", "TABLE_CATALOG|nvarchar(128) TABLE_SCHEMA|nvarchar(128) TABLE_NAME|nvarchar(128) COLUMN_NAME|nvarchar(128) ORDINAL_POSITION|int COLUMN_DEFAULT|nvarchar(4000) IS_NULLABLE|varchar(3) DATA_TYPE|nvarchar(128) CHARACTER_MAXIMUM_LENGTH|int NUMERIC_PRECISION|tinyint NUMERIC_SCALE|int") })
            foreach (var c in cols.Split(' '))
                sb.Append($"COMMENT ON COLUMN ss.{v}.{c.Split('|')[0].ToLowerInvariant()} IS '{c}';\n");
        return sb.ToString();
    }
}

public static class Log
{
    static readonly object gate = new();
    public static string File;
    public static bool Trace;
    static void Write(string s)
    {
        lock (gate)
        {
            try { System.IO.File.AppendAllText(File, s); } catch { Console.Error.Write(s); }
        }
    }
    public static void Info(string msg) => Write($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} INFO {msg}\n");
    public static void Stmt(string db, string tsql, string pg) { if (Trace) Write($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} SQL db={db}\n  T-SQL: {Indent(tsql)}\n  PG:    {Indent(pg)}\n"); }
    /// <summary>A statement that failed; a duplicate key or an undeclared variable, which SQL Server refuses the same way, is logged as REFUSED.</summary>
    public static void Error(string db, string tsql, string pg, string error, string kind = "ERROR") =>
        Write($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {kind} db={db}\n  T-SQL: {Indent(tsql)}\n  PG:    {Indent(pg ?? "(not translated)")}\n  Error: {Indent(error)}\n");
    static string Indent(string s) => (s ?? "").Trim().Replace("\n", "\n         ");
}
