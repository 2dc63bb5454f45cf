// Stands in for the game's servers: config download, server time, version check, statistics and ranking.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

static class Program
{
    static string dataDir;

    static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions
    {
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        WriteIndented = false,
    };

    class Entry
    {
        public string name { get; set; }
        public int score { get; set; }
    }

    // Usage: Server [DATA_DIR]            serve on GAME_SERVER's port (data folder: argument, SERVER_DATA, or ./data next to the program)
    //        Server encrypt IN.json OUT.op  encrypt a config with the game's own MyDESCrypto
    static int Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "encrypt")
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: encrypt <in.json> <out.op>");
                return 2;
            }
            string json = File.ReadAllText(args[1], Encoding.UTF8);
            JsonNode.Parse(json); // refuse a broken config
            File.WriteAllText(args[2], MyDESCrypto.EncryptDES(json, MyDESCrypto.DES_Keys));
            Console.WriteLine("wrote " + args[2]);
            return 0;
        }

        dataDir = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("SERVER_DATA");
        if (string.IsNullOrEmpty(dataDir))
        {
            dataDir = Path.Combine(AppContext.BaseDirectory, "data");
        }
        dataDir = Path.GetFullPath(dataDir);
        Directory.CreateDirectory(dataDir);

        string server = Environment.GetEnvironmentVariable("GAME_SERVER");
        Uri baseUri = new Uri(string.IsNullOrEmpty(server) ? "http://127.0.0.1:5080" : server);
        string prefix = "http://127.0.0.1:" + baseUri.Port + "/";

        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        Console.WriteLine("listening on " + prefix + " data " + dataDir);
        while (true)
        {
            HttpListenerContext ctx = listener.GetContext();
            try
            {
                Handle(ctx);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }

    static void Handle(HttpListenerContext ctx)
    {
        HttpListenerRequest req = ctx.Request;
        string input;
        using (StreamReader reader = new StreamReader(req.InputStream, Encoding.UTF8))
        {
            input = reader.ReadToEnd();
        }

        int status = 200;
        string type = "text/plain; charset=utf-8";
        byte[] body;
        try
        {
            switch (req.HttpMethod + " " + req.Url.AbsolutePath)
            {
                case "GET /fish/crydaserandroidmmsd.op":
                    body = File.ReadAllBytes(Path.Combine(dataDir, "crydaserandroidmmsd.op"));
                    type = "application/octet-stream";
                    break;
                case "GET /fish/gettime.jsp":
                    body = Encoding.UTF8.GetBytes(ServerTime());
                    break;
                case "GET /game/ver/cubefish/mmsd.json":
                    body = File.ReadAllBytes(Path.Combine(dataDir, "ver.json"));
                    type = "application/json; charset=utf-8";
                    break;
                case "POST /LogInputPf/httpServer":
                    File.AppendAllText(Path.Combine(dataDir, "backdata.log"), input.Replace("\r", " ").Replace("\n", " ") + "\n");
                    body = Encoding.UTF8.GetBytes("ok");
                    break;
                case "POST /web_template/ranking/submitRank3":
                    body = Json(Submit(input));
                    type = "application/json; charset=utf-8";
                    break;
                case "GET /web_template/ranking/showRanking2":
                    body = Json(Ranking());
                    type = "application/json; charset=utf-8";
                    break;
                case "GET /web_template/ranking/getTargets":
                    body = Json(Targets(req.QueryString["deviceId"]));
                    type = "application/json; charset=utf-8";
                    break;
                default:
                    status = 404;
                    body = Encoding.UTF8.GetBytes("not found");
                    break;
            }
        }
        catch (FileNotFoundException)
        {
            status = 404;
            body = Encoding.UTF8.GetBytes("not found");
        }

        ctx.Response.StatusCode = status;
        ctx.Response.ContentType = type;
        ctx.Response.ContentLength64 = body.Length;
        ctx.Response.OutputStream.Write(body, 0, body.Length);
        ctx.Response.Close();
        Console.WriteLine(req.HttpMethod + " " + req.Url.PathAndQuery + " " + status);
    }

    // The time the game's login control reads by position: year;month;day;hour;minute;second.
    // A time.txt in the data folder, else SERVER_TIME ("2026-12-18 10:00:00"), fixes it; else the clock.
    static string ServerTime()
    {
        string set = Environment.GetEnvironmentVariable("SERVER_TIME");
        string file = Path.Combine(dataDir, "time.txt");
        if (File.Exists(file))
        {
            set = File.ReadAllText(file).Trim();
        }
        DateTime t = string.IsNullOrEmpty(set) ? DateTime.Now : DateTime.Parse(set, CultureInfo.InvariantCulture);
        return t.ToString("'year='yyyy';month='MM';day='dd';hour='HH';minute='mm';second='ss", CultureInfo.InvariantCulture);
    }

    // result 0 is what the game's ranking callbacks treat as a failure, 1 a success.
    static JsonObject Submit(string input)
    {
        string id, name;
        int score;
        try
        {
            JsonNode o = JsonNode.Parse(input);
            id = o["deviceId"]?.ToString();
            name = o["name"]?.ToString();
            score = int.Parse(o["score"].ToString(), CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            return new JsonObject { ["result"] = 0 };
        }
        if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(name))
        {
            return new JsonObject { ["result"] = 0 };
        }

        Dictionary<string, Entry> scores = LoadScores();
        Entry old;
        if (scores.TryGetValue(id, out old) && old.score > score)
        {
            score = old.score;
        }
        scores[id] = new Entry { name = name, score = score };
        File.WriteAllText(ScoresPath(), JsonSerializer.Serialize(scores, jsonOptions));
        return new JsonObject { ["result"] = 1 };
    }

    // Everyone's best score, highest first.
    static JsonObject Ranking()
    {
        JsonArray rows = new JsonArray();
        int rank = 0;
        foreach (Entry e in LoadScores().Values.OrderByDescending(e => e.score).ThenBy(e => e.name, StringComparer.Ordinal))
        {
            rows.Add(new JsonObject { ["rank"] = ++rank, ["name"] = e.name, ["score"] = e.score.ToString(CultureInfo.InvariantCulture) });
        }
        return new JsonObject { ["result"] = 1, ["ranking"] = rows };
    }

    // The other players above this device's best score, nearest first.
    static JsonObject Targets(string deviceId)
    {
        Dictionary<string, Entry> scores = LoadScores();
        Entry mine;
        int best = deviceId != null && scores.TryGetValue(deviceId, out mine) ? mine.score : 0;
        JsonArray rows = new JsonArray();
        foreach (KeyValuePair<string, Entry> p in scores.Where(p => p.Key != deviceId && p.Value.score > best).OrderBy(p => p.Value.score))
        {
            rows.Add(new JsonObject { ["name"] = p.Value.name, ["score"] = p.Value.score.ToString(CultureInfo.InvariantCulture) });
        }
        return new JsonObject { ["result"] = 1, ["targets"] = rows };
    }

    static string ScoresPath()
    {
        return Path.Combine(dataDir, "scores.json");
    }

    static Dictionary<string, Entry> LoadScores()
    {
        if (!File.Exists(ScoresPath()))
        {
            return new Dictionary<string, Entry>();
        }
        return JsonSerializer.Deserialize<Dictionary<string, Entry>>(File.ReadAllText(ScoresPath())) ?? new Dictionary<string, Entry>();
    }

    static byte[] Json(JsonObject o)
    {
        return Encoding.UTF8.GetBytes(o.ToJsonString(jsonOptions));
    }
}
