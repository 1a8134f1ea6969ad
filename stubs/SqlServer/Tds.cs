// Stand-in for Microsoft SQL Server (a TDS server that runs T-SQL on PostgreSQL).
// This file: the TDS 7.4 protocol as System.Data.SqlClient speaks it: PRELOGIN (no TLS), LOGIN7, SQL batches,
// RPC (sp_executesql with typed parameters), transaction manager requests, attention; replies as token streams.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Threading.Tasks;

namespace SqlServerStandIn;

/// <summary>Builds a TDS token stream.</summary>
public sealed class TokenWriter : ISink
{
    public readonly MemoryStream Ms = new(); readonly BinaryWriter w;
    public bool Rpc; public bool Failed;
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS
    public TokenWriter(bool rpc = false) { w = new BinaryWriter(Ms, Encoding.Unicode); Rpc = rpc; }

    void BVarChar(string s) { s ??= ""; w.Write((byte)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }
    void WithLen(byte token, Action<BinaryWriter> body)
    {
        var m = new MemoryStream(); body(new BinaryWriter(m, Encoding.Unicode));
        w.Write(token); w.Write((ushort)m.Length); w.Write(m.ToArray());
    }

    public void EnvChange(byte type, string nv, string ov) => WithLen(0xE3, b => { b.Write(type); b.Write((byte)nv.Length); b.Write(Encoding.Unicode.GetBytes(nv)); b.Write((byte)ov.Length); b.Write(Encoding.Unicode.GetBytes(ov)); });
    public void EnvChangeBin(byte type, byte[] nv, byte[] ov) => WithLen(0xE3, b => { b.Write(type); b.Write((byte)nv.Length); b.Write(nv); b.Write((byte)ov.Length); b.Write(ov); });
    public void LoginAck() => WithLen(0xAD, b =>
    {
        b.Write((byte)1); b.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        const string prog = "Microsoft SQL Server"; b.Write((byte)prog.Length); b.Write(Encoding.Unicode.GetBytes(prog));
        b.Write(new byte[] { 15, 0, 0x07, 0xD0 });
    });
    public void Message(bool error, int number, byte state, byte cls, string msg) => WithLen(error ? (byte)0xAA : (byte)0xAB, b =>
    {
        b.Write(number); b.Write(state); b.Write(cls);
        b.Write((ushort)msg.Length); b.Write(Encoding.Unicode.GetBytes(msg));
        // Every message names the server "localhost", gives an empty procedure name and uses line
        // number 1, unlike SQL Server, which reports its own server name and the procedure and
        // line that raised the message.
        const string srv = "localhost"; b.Write((byte)srv.Length); b.Write(Encoding.Unicode.GetBytes(srv));
        b.Write((byte)0); b.Write(1);
    });
    public void DoneToken(byte token, ushort status, ushort cmd, long rows) { w.Write(token); w.Write(status); w.Write(cmd); w.Write(rows); }
    public void ReturnStatus(int v) { w.Write((byte)0x79); w.Write(v); }
    readonly List<(string name, string value)> outputs = new();
    /// <summary>An OUTPUT parameter of a procedure (nvarchar), sent after the return status.</summary>
    public void ReturnValue(string name, string value) => outputs.Add((name, value));

    // ISink
    public void Error(SqlErr e) { Failed = true; Message(true, e.Number, e.State, e.Class, e.Message); }
    public void Done(int curCmd, long rows, bool count) => DoneToken(Rpc ? (byte)0xFF : (byte)0xFD, (ushort)(0x01 | (count ? 0x10 : 0)), (ushort)curCmd, count ? rows : 0);
    public void TxChange(byte type, long id)
    {
        var idb = BitConverter.GetBytes(id);
        if (type == 8) EnvChangeBin(8, idb, Array.Empty<byte>()); else EnvChangeBin(type, Array.Empty<byte>(), idb);
    }
    public void DbChange(string db) => EnvChange(1, db, "master");
    public void Final()
    {
        ushort st = (ushort)(Failed ? 0x02 : 0);
        if (Rpc)
        {
            // The return status is always 0, or -6 after any error, and each OUTPUT value goes out
            // as nvarchar(4000) with ordinals counted from 0; SQL Server sends the procedure's own
            // RETURN value and each OUTPUT parameter with its declared type and ordinal.
            ReturnStatus(Failed ? -6 : 0);
            for (int i = 0; i < outputs.Count; i++)
            {
                w.Write((byte)0xAC); w.Write((ushort)i); BVarChar(outputs[i].name); w.Write((byte)1); w.Write(0u); w.Write((ushort)0x0009);
                w.Write((byte)0xE7); w.Write((ushort)8000); w.Write(Collation);
                if (outputs[i].value == null) w.Write((ushort)0xFFFF);
                else { var v = Encoding.Unicode.GetBytes(outputs[i].value); w.Write((ushort)v.Length); w.Write(v); }
            }
            outputs.Clear();
            DoneToken(0xFE, st, 0, 0);
        }
        else DoneToken(0xFD, st, 0, 0);
    }

    public void Result(List<Col> cols, List<object[]> rows)
    {
        var types = cols.Select((c, i) => WireType.From(c.Type, rows, i)).ToArray();
        w.Write((byte)0x81); w.Write((ushort)cols.Count);
        for (int i = 0; i < cols.Count; i++)
        {
            w.Write(0u); w.Write((ushort)0x0009); types[i].WriteInfo(w); BVarChar(cols[i].Name);
        }
        foreach (var row in rows)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < cols.Count; i++) types[i].WriteValue(w, row[i]);
        }
    }
}

/// <summary>A SQL Server type on the wire (TYPE_INFO + value encoding).</summary>
public sealed class WireType
{
    public byte Tds; public int Len; public byte Prec, Scale; public bool Plp;
    public static WireType From(string sqlType, List<object[]> rows, int col)
    {
        var (b, args) = ParseSqlType(sqlType);
        int A(int i, int d) => i < args.Count && int.TryParse(args[i], out var v) ? v : d;
        switch (b)
        {
            case "int": return new WireType { Tds = 0x26, Len = 4 };
            case "bigint": return new WireType { Tds = 0x26, Len = 8 };
            case "smallint": return new WireType { Tds = 0x26, Len = 2 };
            case "tinyint": return new WireType { Tds = 0x26, Len = 1 };
            case "bit": return new WireType { Tds = 0x68, Len = 1 };
            case "float": return new WireType { Tds = 0x6D, Len = A(0, 53) <= 24 ? 4 : 8 };
            case "real": return new WireType { Tds = 0x6D, Len = 4 };
            // smallmoney and smalldatetime go out in the 8-byte money and datetime forms, unlike
            // SQL Server, which sends them as 4-byte values.
            case "money": case "smallmoney": return new WireType { Tds = 0x6E, Len = 8 };
            case "datetime": case "smalldatetime": return new WireType { Tds = 0x6F, Len = 8 };
            case "datetime2": return new WireType { Tds = 0x2A, Scale = 7 };
            case "date": return new WireType { Tds = 0x28 };
            case "time": return new WireType { Tds = 0x29, Scale = 7 };
            case "datetimeoffset": return new WireType { Tds = 0x2B, Scale = 7 };
            case "uniqueidentifier": return new WireType { Tds = 0x24, Len = 16 };
            case "decimal": case "numeric": case "dec":
                {
                    int p = A(0, 18), s = A(1, 0);
                    // Scale and precision follow the row values, not only the declared type. For
                    // decimal(10,2) with a row holding 1.2345, the scale becomes 4 and the
                    // precision stays 10. SQL Server always sends the declared precision and
                    // scale.
                    foreach (var r in rows) if (r[col] is decimal d) s = Math.Max(s, (decimal.GetBits(d)[3] >> 16) & 0xFF);
                    // one scale for all rows, under which each row's digits still fit the 28 that SqlClient reads into a decimal
                    foreach (var r in rows) if (r[col] is decimal d) s = Math.Min(s, Math.Max(0, 28 - decimal.Truncate(Math.Abs(d)).ToString(CultureInfo.InvariantCulture).TrimStart('0').Length));
                    p = Math.Max(p, Math.Min(38, s + 1)); if (p > 38) p = 38;
                    return new WireType { Tds = 0x6A, Prec = (byte)p, Scale = (byte)s, Len = p <= 9 ? 5 : p <= 19 ? 9 : p <= 28 ? 13 : 17 };
                }
            case "binary": case "varbinary": case "image": case "timestamp": case "rowversion":
                {
                    int n = args.Count > 0 && args[0] != "max" ? A(0, 8000) : b == "image" || args.Count > 0 ? -1 : 8000;
                    int longest = rows.Max(r => (r[col] as byte[])?.Length ?? 0);
                    if (n < 0 || longest > 8000) return new WireType { Tds = 0xA5, Plp = true, Len = 0xFFFF };
                    return new WireType { Tds = 0xA5, Len = Math.Max(1, Math.Max(n, longest)) };
                }
            default: // every character type is sent as nvarchar
                {
                    int n = args.Count > 0 && args[0] != "max" ? A(0, 4000) : (b is "text" or "ntext" or "xml" || args.Count > 0) ? -1 : 4000;
                    int longest = 0;
                    foreach (var r in rows) if (r[col] != null) longest = Math.Max(longest, Str(r[col]).Length);
                    if (n < 0 || longest > 4000) return new WireType { Tds = 0xE7, Plp = true, Len = 0xFFFF };
                    // The declared length is widened to the longest value in the result, and a
                    // type given without a length gets 4000 characters, whereas SQL Server sends
                    // the declared length.
                    return new WireType { Tds = 0xE7, Len = 2 * Math.Max(1, Math.Max(n, longest)) };
                }
        }
    }
    static (string, List<string>) ParseSqlType(string t)
    {
        int p = t.IndexOf('(');
        if (p < 0) return (t.Trim().ToLowerInvariant(), new List<string>());
        return (t[..p].Trim().ToLowerInvariant(), t[(p + 1)..].TrimEnd(')').Split(',').Select(x => x.Trim().ToLowerInvariant()).ToList());
    }
    static string Str(object v) => v switch
    {
        string s => s, bool bo => bo ? "1" : "0", DateTime d => d.ToString("yyyy-MM-dd HH:mm:ss.fffffff", CultureInfo.InvariantCulture),
        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture), _ => v.ToString()
    };

    public void WriteInfo(BinaryWriter w)
    {
        w.Write(Tds);
        switch (Tds)
        {
            case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24: w.Write((byte)Len); break;
            case 0x6A: w.Write((byte)Len); w.Write(Prec); w.Write(Scale); break;
            case 0x29: case 0x2A: case 0x2B: w.Write(Scale); break;
            case 0xE7: w.Write((ushort)Len); w.Write(TokenWriter.Collation); break;
            case 0xA5: w.Write((ushort)Len); break;
        }
    }

    static readonly DateTime Base1900 = new(1900, 1, 1);
    public void WriteValue(BinaryWriter w, object v)
    {
        if (v == null)
        {
            if (Plp) w.Write(ulong.MaxValue);
            else if (Tds is 0xE7 or 0xA5) w.Write((ushort)0xFFFF);
            else w.Write((byte)0);
            return;
        }
        var inv = CultureInfo.InvariantCulture;
        switch (Tds)
        {
            case 0x26:
                w.Write((byte)Len);
                long l = v is bool bb ? (bb ? 1 : 0) : Convert.ToInt64(v, inv);
                if (Len == 1) w.Write((byte)l); else if (Len == 2) w.Write((short)l); else if (Len == 4) w.Write((int)l); else w.Write(l);
                break;
            case 0x68: w.Write((byte)1); w.Write((byte)(v is bool b ? (b ? 1 : 0) : Convert.ToInt64(v, inv) != 0 ? 1 : 0)); break;
            case 0x6D:
                w.Write((byte)Len);
                if (Len == 4) w.Write(Convert.ToSingle(v, inv)); else w.Write(Convert.ToDouble(v, inv));
                break;
            case 0x6E:
                {
                    w.Write((byte)8); long m = (long)decimal.Round(Convert.ToDecimal(v, inv) * 10000m);
                    w.Write((int)(m >> 32)); w.Write((uint)(m & 0xFFFFFFFF)); break;
                }
            case 0x6F:
                {
                    var d = ToDateTime(v); w.Write((byte)8);
                    long ticks300 = (long)Math.Round(d.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
                    int days = (int)(d.Date - Base1900).TotalDays;
                    if (ticks300 >= 300L * 86400) { days++; ticks300 = 0; }
                    w.Write(days); w.Write((uint)ticks300); break;
                }
            case 0x28: w.Write((byte)3); WriteDate(w, ToDateTime(v)); break;
            case 0x29: w.Write((byte)5); WriteTime(w, v is TimeSpan ts ? ts.Ticks : ToDateTime(v).TimeOfDay.Ticks); break;
            case 0x2A: { var d = ToDateTime(v); w.Write((byte)8); WriteTime(w, d.TimeOfDay.Ticks); WriteDate(w, d); break; }
            case 0x2B:
                {
                    // A DateTime of any kind is taken as UTC with a zero offset.
                    var o = v is DateTimeOffset dto ? dto : v is DateTime dt ? new DateTimeOffset(DateTime.SpecifyKind(dt, DateTimeKind.Utc)) : DateTimeOffset.Parse(Str(v), inv);
                    var u = o.UtcDateTime; w.Write((byte)10); WriteTime(w, u.TimeOfDay.Ticks); WriteDate(w, u); w.Write((short)o.Offset.TotalMinutes); break;
                }
            case 0x24: w.Write((byte)16); w.Write((v is Guid g ? g : Guid.Parse(Str(v))).ToByteArray()); break;
            case 0x6A:
                {
                    decimal d = Convert.ToDecimal(v, inv);
                    var bits = decimal.GetBits(d); int sc = (bits[3] >> 16) & 0xFF; bool neg = bits[3] < 0;
                    var mag = new BigInteger((uint)bits[0]) | (new BigInteger((uint)bits[1]) << 32) | (new BigInteger((uint)bits[2]) << 64);
                    if (Scale > sc) mag *= BigInteger.Pow(10, Scale - sc); else if (Scale < sc) mag = BigInteger.Divide(mag + BigInteger.Pow(10, sc - Scale) / 2, BigInteger.Pow(10, sc - Scale));
                    var bytes = mag.ToByteArray(isUnsigned: true, isBigEndian: false);
                    w.Write((byte)Len); w.Write((byte)(neg && !mag.IsZero ? 0 : 1));
                    var buf = new byte[Len - 1]; Array.Copy(bytes, buf, Math.Min(bytes.Length, buf.Length)); w.Write(buf);
                    break;
                }
            case 0xE7:
                {
                    var data = Encoding.Unicode.GetBytes(Str(v));
                    if (Plp) WritePlp(w, data); else { w.Write((ushort)data.Length); w.Write(data); }
                    break;
                }
            case 0xA5:
                {
                    // A value that is not a byte array is sent in a binary column as its UTF-8
                    // text.
                    var data = v as byte[] ?? Encoding.UTF8.GetBytes(Str(v));
                    if (Plp) WritePlp(w, data); else { w.Write((ushort)data.Length); w.Write(data); }
                    break;
                }
        }
    }
    static DateTime ToDateTime(object v) => v switch { DateTime d => d, DateTimeOffset o => o.DateTime, _ => DateTime.Parse(Str(v), CultureInfo.InvariantCulture) };
    static void WriteDate(BinaryWriter w, DateTime d) { int days = (int)(d.Date - DateTime.MinValue).TotalDays; w.Write((byte)days); w.Write((byte)(days >> 8)); w.Write((byte)(days >> 16)); }
    static void WriteTime(BinaryWriter w, long ticks) { for (int i = 0; i < 5; i++) w.Write((byte)(ticks >> (8 * i))); }
    static void WritePlp(BinaryWriter w, byte[] data)
    {
        w.Write((ulong)data.Length);
        for (int off = 0; off < data.Length; off += 0x8000) { int n = Math.Min(0x8000, data.Length - off); w.Write(n); w.Write(data, off, n); }
        w.Write(0);
    }
}

/// <summary>Reads RPC parameter values (TYPE_INFO + value) and turns them into PostgreSQL literals.</summary>
public static class Params
{
    static readonly DateTime Base1900 = new(1900, 1, 1);

    public static (object value, string kind) Read(BinaryReader r)
    {
        byte t = r.ReadByte(); int len = 0; byte scale = 0;
        switch (t)
        {
            case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24: len = r.ReadByte(); break;
            case 0x6A: case 0x6C: case 0x37: case 0x3F: len = r.ReadByte(); r.ReadByte(); scale = r.ReadByte(); break;
            case 0x28: break;
            case 0x29: case 0x2A: case 0x2B: scale = r.ReadByte(); break;
            case 0xE7: case 0xA7: case 0xEF: case 0xAF: len = r.ReadUInt16(); r.ReadBytes(5); break;
            case 0xA5: case 0xAD: len = r.ReadUInt16(); break;
            case 0x63: case 0x23: len = r.ReadInt32(); r.ReadBytes(5); break;
            case 0x22: len = r.ReadInt32(); break;
            case 0xF1: if (r.ReadByte() == 1) { r.ReadBytes(r.ReadByte() * 2); r.ReadBytes(r.ReadByte() * 2); r.ReadBytes(r.ReadUInt16() * 2); } len = 0xFFFF; break;
            case 0x30: case 0x32: len = 1; break;
            case 0x34: len = 2; break;
            case 0x38: case 0x3B: case 0x7A: case 0x3A: len = 4; break;
            case 0x7F: case 0x3E: case 0x3C: case 0x3D: len = 8; break;
            case 0x1F: return (null, "null");
            default: throw new SqlErr(8016, $"The incoming tabular data stream (TDS) remote procedure call (RPC) protocol stream is incorrect. Parameter type 0x{t:X2} is not supported by the SQL Server stand-in.");
        }
        bool fixedType = t is 0x30 or 0x32 or 0x34 or 0x38 or 0x3B or 0x7A or 0x3A or 0x7F or 0x3E or 0x3C or 0x3D;
        switch (t)
        {
            case 0xE7: case 0xA7: case 0xEF: case 0xAF: case 0xA5: case 0xAD: case 0xF1:
                {
                    byte[] data;
                    if (len == 0xFFFF) data = ReadPlp(r);
                    else { int n = r.ReadUInt16(); data = n == 0xFFFF ? null : r.ReadBytes(n); }
                    if (data == null) return (null, "null");
                    if (t is 0xA5 or 0xAD) return (data, "binary");
                    return (t is 0xA7 or 0xAF ? Encoding.Latin1.GetString(data) : Encoding.Unicode.GetString(data), "string");
                }
            case 0x63: case 0x23: case 0x22:
                {
                    int n = r.ReadInt32(); if (n == -1) return (null, "null");
                    var data = r.ReadBytes(n);
                    if (t == 0x22) return (data, "binary");
                    return (t == 0x63 ? Encoding.Unicode.GetString(data) : Encoding.Latin1.GetString(data), "string");
                }
        }
        int vlen = fixedType ? len : r.ReadByte();
        if (t == 0x28 && vlen == 0) return (null, "null");
        if (vlen == 0) return (null, "null");
        switch (t)
        {
            case 0x26: case 0x30: case 0x34: case 0x38: case 0x7F:
                return (vlen switch { 1 => (long)r.ReadByte(), 2 => r.ReadInt16(), 4 => r.ReadInt32(), _ => r.ReadInt64() }, "int");
            case 0x68: case 0x32: return (r.ReadByte() != 0, "bit");
            case 0x6D: case 0x3B: case 0x3E: return (vlen == 4 ? (double)r.ReadSingle() : r.ReadDouble(), "float");
            case 0x6E: case 0x3C: case 0x7A:
                if (vlen == 4) return (r.ReadInt32() / 10000m, "decimal");
                { long hi = r.ReadInt32(); long lo = r.ReadUInt32(); return (((hi << 32) | lo) / 10000m, "decimal"); }
            case 0x6F: case 0x3D: case 0x3A:
                if (vlen == 4) { int dd = r.ReadUInt16(), mins = r.ReadUInt16(); return (Base1900.AddDays(dd).AddMinutes(mins), "datetime"); }
                { int days = r.ReadInt32(); uint t300 = r.ReadUInt32(); return (Base1900.AddDays(days).AddTicks((long)Math.Round(t300 * (TimeSpan.TicksPerSecond / 300.0))), "datetime"); }
            case 0x6A: case 0x6C: case 0x37: case 0x3F:
                {
                    bool pos = r.ReadByte() == 1; var mag = new BigInteger(r.ReadBytes(vlen - 1), isUnsigned: true);
                    var s = BigInteger.Abs(mag).ToString(CultureInfo.InvariantCulture).PadLeft(scale + 1, '0');
                    if (scale > 0) s = s[..^scale] + "." + s[^scale..];
                    return ((pos ? "" : "-") + s, "decimal");
                }
            case 0x28: return (ReadDate(r), "date");
            case 0x29: return (TimeSpan.FromTicks(ReadTime(r, vlen, scale)), "time");
            case 0x2A: { long tt = ReadTime(r, vlen - 3, scale); return (ReadDate(r).AddTicks(tt), "datetime"); }
            case 0x2B:
                {
                    long tt = ReadTime(r, vlen - 5, scale); var d = ReadDate(r).AddTicks(tt); short off = r.ReadInt16();
                    return (new DateTimeOffset(d.AddMinutes(off), TimeSpan.FromMinutes(off)), "dto");
                }
            case 0x24: return (new Guid(r.ReadBytes(16)), "guid");
        }
        throw new SqlErr(8016, "Unsupported parameter type.");
    }
    static DateTime ReadDate(BinaryReader r) { int d = r.ReadByte() | (r.ReadByte() << 8) | (r.ReadByte() << 16); return DateTime.MinValue.AddDays(d); }
    static long ReadTime(BinaryReader r, int n, byte scale)
    {
        long v = 0; for (int i = 0; i < n; i++) v |= (long)r.ReadByte() << (8 * i);
        for (int s = scale; s < 7; s++) v *= 10;
        return v;
    }
    public static byte[] ReadPlp(BinaryReader r)
    {
        ulong total = r.ReadUInt64(); if (total == ulong.MaxValue) return null;
        var ms = new MemoryStream();
        while (true) { int n = r.ReadInt32(); if (n == 0) break; ms.Write(r.ReadBytes(n)); }
        return ms.ToArray();
    }

    /// <summary>A parameter as a PostgreSQL literal: numbers/dates typed, strings untyped (so they adapt to the column they meet).</summary>
    public static Node Literal(object v, string kind)
    {
        var inv = CultureInfo.InvariantCulture;
        string s = kind switch
        {
            "null" => "NULL",
            "int" => Convert.ToInt64(v).ToString(inv),
            "bit" => (bool)v ? "1" : "0",   // bit is a number in SQL Server: 1/0 fits bit (boolean), int and string columns
            "decimal" => v is decimal d ? d.ToString(inv) : (string)v,
            "float" => "CAST('" + ((double)v).ToString("R", inv) + "' AS double precision)",
            "datetime" => "CAST('" + ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", inv).TrimEnd('.') + "' AS timestamp)",
            "date" => "CAST('" + ((DateTime)v).ToString("yyyy-MM-dd", inv) + "' AS date)",
            "time" => "CAST('" + ((TimeSpan)v).ToString("c", inv) + "' AS time)",
            "dto" => "CAST('" + ((DateTimeOffset)v).ToString("yyyy-MM-dd HH:mm:ss.FFFFFFFzzz", inv) + "' AS timestamptz)",
            "guid" => "'" + v + "'",
            "binary" => "CAST('\\x" + Convert.ToHexString((byte[])v) + "' AS bytea)",
            _ => TSql.StrLit((string)v),
        };
        if (s.StartsWith("-")) s = "(" + s + ")";
        return kind == "string" ? new Node(K.Str, (string)v) { Lit = true } : Node.Raw(s, true);
    }
}

/// <summary>One client connection.</summary>
public sealed class TdsConnection
{
    readonly Socket sock; readonly NetworkStream ns; readonly Databases dbs; readonly Config cfg; readonly int spid;
    int packetSize = 4096; Session sess;
    record Msg(byte Type, byte Status, byte[] Data);

    public TdsConnection(Socket s, Databases dbs, Config cfg, int spid) { sock = s; ns = new NetworkStream(s, true); this.dbs = dbs; this.cfg = cfg; this.spid = spid; }

    async Task<byte[]> ReadExact(int n)
    {
        var buf = new byte[n]; int got = 0;
        while (got < n) { int k = await ns.ReadAsync(buf.AsMemory(got, n - got)); if (k == 0) return null; got += k; }
        return buf;
    }
    async Task<Msg> ReadMessage()
    {
        var ms = new MemoryStream(); byte type = 0, first = 0; bool firstPacket = true;
        while (true)
        {
            var h = await ReadExact(8); if (h == null) return null;
            int len = (h[2] << 8) | h[3];
            if (firstPacket) { type = h[0]; first = h[1]; firstPacket = false; }
            var body = len > 8 ? await ReadExact(len - 8) : Array.Empty<byte>(); if (body == null) return null;
            ms.Write(body);
            if ((h[1] & 1) != 0) break;
        }
        return new Msg(type, first, ms.ToArray());
    }
    async Task Send(byte[] payload)
    {
        int max = packetSize - 8, off = 0; byte id = 1;
        var outp = new MemoryStream();
        do
        {
            int n = Math.Min(max, payload.Length - off); bool last = off + n >= payload.Length;
            outp.WriteByte(0x04); outp.WriteByte((byte)(last ? 1 : 0)); outp.WriteByte((byte)((n + 8) >> 8)); outp.WriteByte((byte)(n + 8));
            outp.WriteByte((byte)(spid >> 8)); outp.WriteByte((byte)spid); outp.WriteByte(id++); outp.WriteByte(0);
            outp.Write(payload, off, n); off += n;
        } while (off < payload.Length);
        await ns.WriteAsync(outp.ToArray());
    }

    public async Task Run()
    {
        try
        {
            var m = await ReadMessage();
            if (m != null && m.Type == 0x12) { await Send(Prelogin()); m = await ReadMessage(); }
            if (m == null || m.Type != 0x10) return;
            if (!await Login(m.Data)) return;
            Task<Msg> pending = null;
            while (true)
            {
                var msg = await (pending ?? ReadMessage()); pending = null;
                if (msg == null) break;
                if (msg.Type == 6) { await Send(AttentionAck()); continue; }
                sess.Cancelled = false;
                var work = Task.Run(() => Handle(msg));
                pending = ReadMessage();
                if (await Task.WhenAny(work, pending) == pending)
                {
                    var next = await pending;
                    if (next == null) { sess.Cancel(); try { await work; } catch { } break; }
                    if (next.Type == 6) { pending = null; sess.Cancel(); await work; await Send(AttentionAck()); continue; }
                    pending = Task.FromResult(next);
                }
                var resp = await work;
                await Send(resp);
            }
        }
        catch (IOException) { }
        catch (SocketException) { }
        catch (Exception e) { Log.Info($"connection {spid}: {e}"); }
        finally { sess?.Dispose(); try { sock.Close(); } catch { } }
    }

    static byte[] AttentionAck() { var t = new TokenWriter(); t.DoneToken(0xFD, 0x20, 0, 0); return t.Ms.ToArray(); }

    static byte[] Prelogin()
    {
        // VERSION, ENCRYPTION (NOT_SUP), INSTOPT, THREADID, MARS; data follows the 5*5+1 byte option table
        var opts = new (byte tok, byte[] data)[] { (0, new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }), (3, Array.Empty<byte>()), (4, new byte[] { 0 }) };
        var ms = new MemoryStream(); int off = opts.Length * 5 + 1;
        foreach (var (tok, data) in opts) { ms.WriteByte(tok); ms.WriteByte((byte)(off >> 8)); ms.WriteByte((byte)off); ms.WriteByte((byte)(data.Length >> 8)); ms.WriteByte((byte)data.Length); off += data.Length; }
        ms.WriteByte(0xFF);
        foreach (var (_, data) in opts) ms.Write(data);
        return ms.ToArray();
    }

    async Task<bool> Login(byte[] d)
    {
        string Str(int at) { int off = BitConverter.ToUInt16(d, at), n = BitConverter.ToUInt16(d, at + 2); return Encoding.Unicode.GetString(d, off, n * 2); }
        int reqPacket = BitConverter.ToInt32(d, 8);
        string user = Str(40), db = Str(68);
        int poff = BitConverter.ToUInt16(d, 44), plen = BitConverter.ToUInt16(d, 46);
        var pw = new byte[plen * 2];
        for (int i = 0; i < pw.Length; i++) { int b = d[poff + i] ^ 0xA5; pw[i] = (byte)(((b & 0x0F) << 4) | (b >> 4)); }
        string password = Encoding.Unicode.GetString(pw);
        var t = new TokenWriter();
        // Only the one configured user name and password are accepted, while SQL Server checks
        // against its own logins.
        if (user != cfg.User || password != cfg.Password)
        {
            Log.Info($"login failed for user '{user}'");
            t.Message(true, 18456, 1, 14, $"Login failed for user '{user}'.");
            t.DoneToken(0xFD, 0x02, 0, 0); await Send(t.Ms.ToArray()); return false;
        }
        try
        {
            var meta = await Task.Run(() => dbs.Ensure(string.IsNullOrEmpty(db) ? "master" : db));
            sess = await Task.Run(() => new Session(dbs, meta, "spid" + spid));
            db = meta.Name;
        }
        catch (Exception e)
        {
            Log.Info($"login to '{db}' failed: {e.Message}");
            var se = e as SqlErr ?? new SqlErr(4060, $"Cannot open database \"{db}\" requested by the login. The login failed. ({e.Message})", 11);
            t.Message(true, se.Number, 1, se.Class, se.Message); t.DoneToken(0xFD, 0x02, 0, 0); await Send(t.Ms.ToArray()); return false;
        }
        if (reqPacket >= 512 && reqPacket <= 32767) packetSize = reqPacket;
        t.EnvChange(1, db, "master");
        t.Message(false, 5701, 2, 0, $"Changed database context to '{db}'.");
        t.EnvChangeBin(7, TokenWriter.Collation, Array.Empty<byte>());
        t.EnvChange(2, "us_english", "");
        t.LoginAck();
        t.EnvChange(4, packetSize.ToString(CultureInfo.InvariantCulture), "4096");
        t.DoneToken(0xFD, 0, 0, 0);
        await Send(t.Ms.ToArray());
        return true;
    }

    byte[] Handle(Msg m)
    {
        var t = new TokenWriter(m.Type == 3);
        try
        {
            if ((m.Status & 0x18) != 0) sess.Reset((m.Status & 0x10) != 0);
            var r = new BinaryReader(new MemoryStream(m.Data), Encoding.Unicode);
            // The ALL_HEADERS block is skipped unread, so a transaction descriptor the client
            // sends has no effect here, unlike SQL Server, which uses it to match the request to
            // the session's transaction.
            if (m.Type is 1 or 3 or 14) { uint total = r.ReadUInt32(); r.BaseStream.Position = total; } // ALL_HEADERS
            switch (m.Type)
            {
                case 1:
                    sess.Execute(Encoding.Unicode.GetString(m.Data, (int)r.BaseStream.Position, m.Data.Length - (int)r.BaseStream.Position), null, t);
                    t.Final(); break;
                case 3: Rpc(r, t); break;
                case 14: Tm(r, t); break;
                // Bulk load (type 7) and other packet types fail with error 8016, while SQL Server
                // accepts bulk load.
                default: throw new SqlErr(8016, $"TDS packet type {m.Type} is not supported by the SQL Server stand-in.");
            }
        }
        catch (Exception e)
        {
            var se = e as SqlErr ?? new SqlErr(50000, e.Message);
            if (e is not SqlErr) Log.Info($"connection {spid}: {e}");
            t.Error(se); t.Final();
        }
        return t.Ms.ToArray();
    }

    void Tm(BinaryReader r, TokenWriter t)
    {
        ushort req = r.ReadUInt16();
        switch (req)
        {
            case 5:
                {
                    byte iso = r.ReadByte();
                    var level = iso switch { 1 => System.Data.IsolationLevel.ReadUncommitted, 3 => System.Data.IsolationLevel.RepeatableRead, 4 => System.Data.IsolationLevel.Serializable, 5 => System.Data.IsolationLevel.Snapshot, _ => System.Data.IsolationLevel.ReadCommitted };
                    sess.Begin(level, t); break;
                }
            case 7: sess.Commit(t); break;
            case 8: sess.Rollback(t); break;
            // A save-transaction request is acknowledged but makes no savepoint, unlike SQL
            // Server, where a later rollback to that name undoes only the work done after it.
            case 9: break; // save transaction
            default: throw new SqlErr(8016, $"Transaction manager request {req} is not supported by the SQL Server stand-in.");
        }
        t.DoneToken(0xFD, 0, 0, 0);
    }

    void Rpc(BinaryReader r, TokenWriter t)
    {
        var s = r.BaseStream;
        while (s.Position < s.Length)
        {
            ushort nameLen = r.ReadUInt16(); string proc; int procId = 0;
            // Only procedure id 10 is known. Other ids, such as those of the cursor procedures,
            // become a name like "#1" that ExecProc receives, whereas SQL Server maps each id to
            // its system procedure.
            if (nameLen == 0xFFFF) { procId = r.ReadUInt16(); proc = procId == 10 ? "sp_executesql" : "#" + procId; }
            else proc = Encoding.Unicode.GetString(r.ReadBytes(nameLen * 2));
            // The option flags, such as the recompile and no-metadata bits, are read and ignored.
            r.ReadUInt16(); // option flags
            var ps = new List<(string name, object value, string kind)>();
            while (s.Position < s.Length)
            {
                int b = s.ReadByte(); if (b == 0x80 || b == 0xFF || b == 0xFE) break;
                string name = Encoding.Unicode.GetString(r.ReadBytes(b * 2)); int flags = r.ReadByte();
                var (v, kind) = Params.Read(r);
                if ((flags & 0x02) == 0) ps.Add((name, v, kind)); // 0x02: "use the default", a parameter left unsupplied
            }
            string p = proc.ToLowerInvariant(); int dot = p.LastIndexOf('.'); if (dot >= 0) p = p[(dot + 1)..];
            if (p == "sp_executesql")
            {
                if (ps.Count == 0) throw new SqlErr(201, "Procedure or function 'sp_executesql' expects parameter '@statement', which was not supplied.");
                var prm = new Dictionary<string, Node>(StringComparer.OrdinalIgnoreCase);
                int i = 0;
                // The declaration list in the second parameter is never parsed. Each value keeps
                // the type it had on the wire, and unnamed values are numbered @P1, @P2 in order,
                // whereas SQL Server checks the values against the declarations.
                foreach (var x in ps.Skip(2)) { string n = string.IsNullOrEmpty(x.name) ? "@P" + (++i) : x.name.StartsWith("@") ? x.name : "@" + x.name; prm[n] = Params.Literal(x.value, x.kind); }
                sess.Execute(Convert.ToString(ps[0].value) ?? "", prm, t);
            }
            else
            {
                foreach (var (name, value) in sess.ExecProc(proc, ps, t)) t.ReturnValue(name, value);
            }
            t.Final();
        }
    }
}
