// Stand-in for Microsoft SQL Server (a TDS server that runs T-SQL on PostgreSQL).
// This file: settings and the listener. Usage:
//   dotnet SqlServer.dll [--port 1433] [--user britevan] [--password britevan]
//     [--pg "Host=127.0.0.1;Port=5432;Username=britevan;Password=britevan"] [--schema <dir>] [--log <file>] [--trace true] [--fresh true]
//   dotnet SqlServer.dll --print-helpers      (prints the PostgreSQL helper objects it installs)
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace SqlServerStandIn;

public sealed class Config
{
    public int Port = 1433;
    public string User = "britevan", Password = "britevan";
    public string Pg = "Host=127.0.0.1;Port=5432;Username=britevan;Password=britevan";
    public string Schema, LogFile; public bool Trace, Fresh;

    public static Config Parse(string[] args)
    {
        var c = new Config();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            string v = args[i + 1];
            switch (args[i].TrimStart('-').ToLowerInvariant())
            {
                case "port": c.Port = int.Parse(v); break;
                case "user": c.User = v; break;
                case "password": c.Password = v; break;
                case "pg": c.Pg = v; break;
                case "schema": c.Schema = v; break;
                case "log": c.LogFile = v; break;
                case "trace": c.Trace = v is "1" or "true" or "on"; break;
                case "fresh": c.Fresh = v is "1" or "true" or "on"; break;
                default: throw new ArgumentException("unknown setting " + args[i]);
            }
        }
        string root = RepoRoot();
        c.Schema ??= Path.Combine(root, "002_BritevanCenterRestApi", "src", "App_Data");
        c.LogFile ??= Path.Combine(root, ".run", "sqlserver.log");
        return c;
    }

    /// <summary>The repository root: the first folder above the program (or the current directory) holding 002_BritevanCenterRestApi.</summary>
    static string RepoRoot()
    {
        foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "002_BritevanCenterRestApi"))) return d.FullName;
        return Directory.GetCurrentDirectory();
    }
}

public static class Program
{
    public static async Task<int> Main(string[] args)
    {
        if (args.Length == 1 && args[0] == "--print-helpers") { Console.WriteLine(Helpers.Sql); return 0; }
        Config cfg;
        try { cfg = Config.Parse(args); }
        catch (Exception e) { Console.Error.WriteLine(e.Message); return 2; }
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(cfg.LogFile))!);
        Log.File = cfg.LogFile; Log.Trace = cfg.Trace;
        ThreadPool.SetMinThreads(64, 64); // requests block on PostgreSQL; don't wait for the pool to grow
        var dbs = new Databases(cfg);
        var listener = new TcpListener(IPAddress.Loopback, cfg.Port);
        listener.Start();
        Log.Info($"SQL Server stand-in listening on 127.0.0.1:{cfg.Port}, schema {cfg.Schema}, PostgreSQL {new Npgsql.NpgsqlConnectionStringBuilder(cfg.Pg) { Password = null }}");
        Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{cfg.Port} (log: {cfg.LogFile})");
        int spid = 50;
        while (true)
        {
            var s = await listener.AcceptSocketAsync();
            s.NoDelay = true;
            var conn = new TdsConnection(s, dbs, cfg, Interlocked.Increment(ref spid));
            _ = Task.Run(conn.Run);
        }
    }
}
