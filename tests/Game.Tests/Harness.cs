// Plays the example as a user does: a separate process fed commands on stdin, against the server stand-in on a free port.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;

// The server stand-in in its own process, serving a fresh copy of stubs/Server/data (which prepare may change first).
public sealed class Server : IDisposable
{
    public readonly string DataDir = Harness.TempDir();
    public readonly string Url;
    readonly Process process;

    public Server(Action<string> prepare = null)
    {
        foreach (string f in Directory.GetFiles(Path.Combine(Harness.Root, "stubs", "Server", "data"))) File.Copy(f, Path.Combine(DataDir, Path.GetFileName(f)));
        if (prepare != null) prepare(DataDir);
        Url = Harness.FreeUrl();
        string dll = Harness.Built("stubs/Server", "Server.dll");
        var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
        info.ArgumentList.Add(dll); info.ArgumentList.Add(DataDir);
        info.Environment["GAME_SERVER"] = Url;
        process = Process.Start(info);
        string first = process.StandardOutput.ReadLine(); // "listening on ..." once it serves
        if (first == null || !first.StartsWith("listening")) throw new InvalidOperationException("server stand-in did not start: " + first);
        process.StandardOutput.ReadToEndAsync(); // drained, so that its log never blocks it
    }

    public string Log { get { string p = Path.Combine(DataDir, "backdata.log"); return File.Exists(p) ? File.ReadAllText(p) : ""; } }

    public void Dispose()
    {
        try { process.Kill(); process.WaitForExit(); } catch (InvalidOperationException) { }
        try { Directory.Delete(DataDir, true); } catch (IOException) { }
    }
}

public static class Harness
{
    // The repository's root (where Game.slnx is) and the build configuration these tests were built in.
    public static readonly string Root = FindRoot();
    static readonly string Config = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/', '\\')).Parent.Name;
    static Server shared;

    static string FindRoot()
    {
        for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            if (File.Exists(Path.Combine(d.FullName, "Game.slnx"))) return d.FullName;
        throw new InvalidOperationException("Game.slnx not found above " + AppContext.BaseDirectory);
    }

    // The server most tests share, stopped when the test run ends.
    public static Server Shared
    {
        get
        {
            if (shared == null) { shared = new Server(); AppDomain.CurrentDomain.ProcessExit += (s, e) => shared.Dispose(); }
            return shared;
        }
    }

    // The URL of a local port that nothing listens on now.
    public static string FreeUrl()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return "http://127.0.0.1:" + port;
    }

    public static string TempDir()
    {
        string d = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(d);
        return d;
    }

    // The built output of a project of the solution, built now if missing.
    public static string Built(string project, string file)
    {
        string dll = Path.Combine(Root, project, "bin", Config, "net10.0", file);
        if (!File.Exists(dll)) Run("dotnet", "build " + Path.Combine(Root, project) + " -c " + Config + " -v q --nologo", null);
        return dll;
    }

    // Plays the example with these commands (one a line) and returns its standard output.
    // Settings: GAME_DATA=dataDir (fresh if null), GAME_SERVER=the server (the shared one if null), GAME_SEED=1, GAME_ONLINE=1, then extra ones ("NAME=value").
    public static string Play(string commands, string dataDir = null, Server server = null, params string[] settings)
    {
        var env = new Dictionary<string, string>
        {
            ["GAME_DATA"] = dataDir ?? TempDir(),
            ["GAME_SERVER"] = (server ?? Shared).Url,
            ["GAME_SEED"] = "1",
            ["GAME_ONLINE"] = "1",
        };
        foreach (string s in settings) env[s.Substring(0, s.IndexOf('='))] = s.Substring(s.IndexOf('=') + 1);
        return Run("dotnet", "\"" + Built("example", "Example.dll") + "\"", env, commands);
    }

    static string Run(string file, string args, Dictionary<string, string> env, string input = "")
    {
        var info = new ProcessStartInfo(file, args) { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false, WorkingDirectory = Root };
        if (env != null) foreach (var p in env) info.Environment[p.Key] = p.Value;
        using (Process p = Process.Start(info))
        {
            var output = p.StandardOutput.ReadToEndAsync();
            p.StandardInput.Write(input.Replace("\r", "") + "\n");
            p.StandardInput.Close();
            if (!p.WaitForExit(120000)) { p.Kill(); throw new TimeoutException("no end after 120 s: " + file + " " + args); }
            return output.Result;
        }
    }

    // A saved setting of the game (PlayerPrefs' file in GAME_DATA).
    public static string Pref(string dataDir, string key)
    {
        JsonNode prefs = JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, "playerprefs.json")));
        return (prefs["strings"][key] ?? prefs["ints"][key] ?? prefs["floats"][key])?.ToString();
    }

    // A value of the server's config (stubs/Server/data/config.json), e.g. "fish.defgold".
    public static string ConfigValue(string path)
    {
        JsonNode n = JsonNode.Parse(File.ReadAllText(Path.Combine(Root, "stubs", "Server", "data", "config.json")));
        foreach (string k in path.Split('.')) n = n[k];
        return n.ToString();
    }
}

// The example as one interactive session (seed 1, online): commands in, what they printed out (their echo left out).
public class Session : IDisposable
{
    readonly Process p;
    public readonly string Data;

    public Session(string data, Server server = null)
    {
        Data = data;
        var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false, WorkingDirectory = Harness.Root };
        info.ArgumentList.Add(Harness.Built("example", "Example.dll"));
        info.Environment["GAME_DATA"] = Data; info.Environment["GAME_SERVER"] = (server ?? Harness.Shared).Url; info.Environment["GAME_SEED"] = "1";
        info.Environment["GAME_ONLINE"] = "1"; // not the test process's own (the rules tests set it to 0 there)
        p = Process.Start(info);
    }

    public string Do(string commands)
    {
        p.StandardInput.Write(commands + "\nrun 0\n");
        p.StandardInput.Flush();
        var o = new StringBuilder();
        for (string line; (line = p.StandardOutput.ReadLine()) != null && line != "> run 0";) if (!line.StartsWith("> ")) o.AppendLine(line);
        return o.ToString();
    }

    public void Dispose() { try { p.StandardInput.Close(); if (!p.WaitForExit(10000)) p.Kill(); } catch (InvalidOperationException) { } }
}
