// Stand-in for the game server (not this project's): answers the web protocol's requests at
// http://127.0.0.1:PORT/api.php with the game's own Encoder, and serves the armor and weapon XML
// that the save reply links to. Players, ranks and mail live in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

public sealed class GameServer : IDisposable
{
    const int Season = 1;

    static readonly Dictionary<string, string> _xml = new Dictionary<string, string>
    {
        ["armor"] = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<armors />\n",
        ["weapon"] = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<weapons />\n",
    };

    readonly HttpListener _listener = new HttpListener();
    readonly Dictionary<string, string> _sessions = new Dictionary<string, string>();
    readonly Dictionary<string, float> _scores = new Dictionary<string, float>();
    readonly Dictionary<string, JsonObject> _mails = new Dictionary<string, JsonObject>();
    // Mail numbers count from 10, the number that the debug scene's accept button sends.
    long _nextPostIdx = 10;

    /// <summary>
    /// GameServer PORT: serves until the process is ended.
    /// </summary>
    public static void Main(string[] args)
    {
        using var server = new GameServer(int.Parse(args[0]));
        Console.WriteLine("listening on http://127.0.0.1:" + args[0] + "/api.php");
        Thread.Sleep(Timeout.Infinite);
    }

    public GameServer(int port)
    {
        _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        _listener.Start();
        Task.Run(Serve);
    }

    public void Dispose() => _listener.Close();

    // One request at a time, so the state needs no lock.
    async Task Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = await _listener.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }
            var path = context.Request.Url.AbsolutePath;
            string body;
            if (path == "/api.php" && context.Request.HttpMethod == "POST")
                body = Encoder.AES_encrypt(Answer(context).ToJsonString());
            else if (!path.StartsWith("/xml/") || !_xml.TryGetValue(Path.GetFileNameWithoutExtension(path), out body))
            {
                context.Response.StatusCode = 404;
                body = "not found";
            }
            context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(body));
            context.Response.Close();
        }
    }

    JsonObject Answer(HttpListenerContext context)
    {
        var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
        JsonObject request = null;
        try
        {
            request = JsonNode.Parse(Encoder.AES_decrypt(form["request"]) ?? "") as JsonObject;
        }
        catch (JsonException)
        {
        }
        if (request == null)
            return Reply(1, "invalid request");

        string player = null;
        var session = context.Request.Cookies["sid"];
        if (session != null)
            _sessions.TryGetValue(session.Value, out player);

        var api = (string)request["api"];
        if (player == null && (api == "addtimeattackrank" || api == "getmail" || api == "acceptmail"))
            return Reply(3, "not authorized");
        _mails.TryGetValue(player ?? string.Empty, out var mail);

        switch (api)
        {
            case "test":
            case "awaketimeattack":
                return Reply(0, new JsonObject());
            case "authorized":
                return Authorized(context, (string)request["extern_id"]);
            case "save":
                return Save(context, request);
            case "purchase":
                return Reply(5, "receipt not verified");
            case "gettimeattackrank":
                return GetTimeattackRank(player, (int)request["begin"], (int)request["length"]);
            case "addtimeattackrank":
                // Keeps the player's best score; a ranked player gets a reward mail, one at a time.
                var score = (float)request["score"];
                if (!_scores.TryGetValue(player, out var best) || score > best)
                    _scores[player] = score;
                if (mail == null)
                    _mails[player] = new JsonObject { ["post_idx"] = _nextPostIdx++, ["post_type"] = 1, ["tier"] = Ranking().IndexOf(player) + 1, ["season"] = Season };
                return Reply(0, new JsonObject());
            case "getmail":
                return Reply(0, new JsonObject { ["mails"] = mail == null ? new JsonArray() : new JsonArray(mail.DeepClone()) });
            case "acceptmail":
                if (mail == null || (int)mail["post_type"] != (int)request["post_type"] || (long)mail["post_idx"] != (long)request["post_idx"])
                    return Reply(4, "no such mail");
                _mails.Remove(player);
                return Reply(0, new JsonObject());
            default:
                return Reply(2, "unknown api");
        }
    }

    static JsonObject Reply(int code, JsonNode data) => new JsonObject { ["code"] = code, ["data"] = data };

    static string Md5(string text) => Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));

    JsonObject Authorized(HttpListenerContext context, string externId)
    {
        var session = Guid.NewGuid().ToString("N");
        _sessions[session] = externId;
        context.Response.AppendHeader("Set-Cookie", "sid=" + session + "; Path=/");
        return Reply(0, new JsonObject { ["share_key"] = Md5(externId) });
    }

    /// <summary>
    /// Echoes the save, with a link to the armor or weapon XML only where the sent checksum differs.
    /// </summary>
    static JsonObject Save(HttpListenerContext context, JsonObject request)
    {
        var xml = new JsonObject();
        foreach (var name in _xml.Keys)
        {
            if ((string)request["checksum"]?[name] != Md5(_xml[name]))
                xml[name] = "http://" + context.Request.Url.Authority + "/xml/" + name + ".xml";
        }
        var items = (request["items"] as JsonObject ?? new JsonObject()).Select(p => new JsonObject { ["id"] = p.Key, ["level"] = p.Value?.DeepClone() });
        var achievement = (request["achievement"] as JsonObject ?? new JsonObject()).Select(p => new JsonObject { ["name"] = p.Key, ["progress"] = p.Value?.DeepClone() });
        return Reply(0, new JsonObject
        {
            ["user"] = request["user"]?.DeepClone(),
            ["items"] = new JsonArray(items.ToArray()),
            ["general"] = request["general"]?.DeepClone(),
            ["achievement"] = new JsonArray(achievement.ToArray()),
            ["timeattack_season"] = Season,
            ["xml"] = xml,
        });
    }

    List<string> Ranking() => _scores.OrderByDescending(p => p.Value).Select(p => p.Key).ToList();

    JsonObject GetTimeattackRank(string player, int begin, int length)
    {
        var ranking = Ranking();
        var ranks = ranking.Skip(begin).Take(length).Select((name, i) => new JsonObject { ["rank"] = begin + i + 1, ["nickname"] = name, ["score"] = _scores[name] });
        return Reply(0, new JsonObject
        {
            ["my_rank"] = ranking.IndexOf(player) + 1,
            ["ranks"] = new JsonArray(ranks.ToArray()),
            ["rank_size"] = ranking.Count,
        });
    }
}
