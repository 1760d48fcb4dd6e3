/*
 * Sends each protocol request through WebProtocolManager to a GameServer on a free loopback port
 * and checks the parsed replies. Authorize logs a named player in, and the cookie it leaves lets
 * later requests in the same test pass; failure tests use a Probe reply to see that failed or
 * unknown requests get codes without being parsed.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using WebProtocol;
using Xunit;
using ToServer = WebProtocol.ToServer;
using ToClient = WebProtocol.ToClient;

/// <summary>
/// Each test has its own stand-in game server on a free loopback port.
/// </summary>
public class ServerTests : IDisposable
{
    readonly int _port = FreePort();
    readonly GameServer _server;
    readonly string _url;

    public ServerTests()
    {
        _server = new GameServer(_port);
        _url = "http://127.0.0.1:" + _port + "/api.php";
    }

    public void Dispose() => _server.Dispose();

    static int FreePort()
    {
        // Binding to port 0 makes the system pick an unused port, which is released before
        // returning so the server, or nothing at all, can take it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // Sends as test.cs does and runs frames until the reply has been handled.
    static T Send<T>(string url, Request request) where T : Response
    {
        // reply stays null if no callback arrives within 15 s, and the cast then gives null too.
        Response reply = null;
        WebProtocolManager.Instance().SendRequest(url, request, res => reply = res);
        Host.RunUntilIdle(15);
        return (T)reply;
    }

    ToClient.Authorized Authorize(string externId) => Send<ToClient.Authorized>(_url, new ToServer.AuthorizedV2 { extern_id = externId });

    [Fact]
    public void TestAndAwakeTimeattackAnswerDone()
    {
        Assert.Equal(0, Send<ToClient.Test>(_url, new ToServer.Test()).code);
        Assert.Equal(0, Send<ToClient.AwakeTimeattack>(_url, new ToServer.AwakeTimeattack()).code);
    }

    [Fact]
    public void AuthorizedGivesShareKeyAndCookieThatLaterRequestsSend()
    {
        // The server refuses GetMail before Authorize; as WWW keeps no cookies, the later one
        // passes only because Cookie supplies the stored sid header.
        Assert.NotEqual(0, Send<ToClient.GetMail>(_url, new ToServer.GetMail()).code);

        var authorized = Authorize("gamecenter!");

        Assert.Equal(0, authorized.code);
        Assert.Equal(32, authorized.share_key.Length);
        Assert.StartsWith("sid=", Cookie.GetSharedInstance().GetCookie()["Cookie"]);
        Assert.Equal(0, Send<ToClient.GetMail>(_url, new ToServer.GetMail()).code);
    }

    [Fact]
    public void SaveEchoesTheUserAndLinksOnlyChangedXml()
    {
        var request = new ToServer.SaveV2();
        request.user.Add("level", 3);
        request.user.Add("helmet", "H1");
        request.items.Add("H0", 4);
        request.general.Add("quest_5m", 5);
        request.achievement.Add("jump_cnt", 25);
        // The armor checksum is expected not to match the served file, so the first reply carries
        // an armor link the test then downloads.
        request.checksum.Add("armor", "f35b58a88197dfb92bdb302ee6419184");

        var save = Send<ToClient.SaveV2>(_url, request);

        Assert.Equal((0, 3, "H1", 4, "5", 25), (save.code, save.level, save.helmet, (int)save.items["H0"], (string)save.general["quest_5m"], save.acheievment["jump_cnt"]));
        Assert.NotEqual(string.Empty, save.weapon_link);
        var armor = new WWW(save.armor_link);
        // WWW finishes on its own task rather than through frames, so polling isDone with a sleep
        // is enough.
        while (!armor.isDone)
            System.Threading.Thread.Sleep(10);
        // The lowercase MD5 hex of the downloaded armor text matches the server's file, so the
        // second save leaves armor_link empty while weapon, unchecked, is linked again.
        request.checksum["armor"] = Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(armor.text)));

        save = Send<ToClient.SaveV2>(_url, request);

        Assert.Equal(string.Empty, save.armor_link);
        Assert.NotEqual(string.Empty, save.weapon_link);
    }

    [Fact]
    public void PurchaseIsNeverVerified()
    {
        var purchase = new ToServer.Purchase { product_id = "product_id", receipt = "receipt", signed_data = "signed_data", signature = "signature" };

        Assert.NotEqual(0, Send<ToClient.Purchase>(_url, purchase).code);
    }

    [Fact]
    public void RanksComeBestFirstWithSizeAndMyRank()
    {
        Authorize("slow");
        Assert.Equal(0, Send<ToClient.AddTimeattackRank>(_url, new ToServer.AddTimeattackRankV2 { score = 2 }).code);
        Authorize("fast");
        Send<ToClient.AddTimeattackRank>(_url, new ToServer.AddTimeattackRankV2 { score = 9.5f });

        var rank = Send<ToClient.GetTimeattackRank>(_url, new ToServer.GetTimeattackRank { begin = 0, length = 5 });

        // myRank is 1 because the last login, "fast", holds the best score; rankSize counts both
        // players.
        Assert.Equal((0, 1, 2L), (rank.code, rank.myRank, rank.rankSize));
        Assert.Equal(("fast", 9.5f, 2, "slow"), (rank.ranks[0].nickname, rank.ranks[0].score, rank.ranks[1].rank, rank.ranks[1].nickname));
    }

    [Fact]
    public void RewardMailIsAcceptedOnce()
    {
        Authorize("gamecenter!");
        Send<ToClient.AddTimeattackRank>(_url, new ToServer.AddTimeattackRankV2 { score = 1 });
        var accept = new ToServer.AcceptMail { post_type = 1, post_idx = 10 };

        var mail = Send<ToClient.GetMail>(_url, new ToServer.GetMail());

        Assert.Equal((1, 10L, 1), (mail.timeattack.post_type, mail.timeattack.post_idx, mail.timeattack.tier));
        Assert.Equal(0, Send<ToClient.AcceptMail>(_url, accept).code);
        Assert.Null(Send<ToClient.GetMail>(_url, new ToServer.GetMail()).timeattack);
        Assert.NotEqual(0, Send<ToClient.AcceptMail>(_url, accept).code);
    }

    /// <summary>
    /// Unknown is a request the server doesn't know; its Probe reply only records whether
    /// ProcessResponse was called.
    /// </summary>
    class Unknown : Request
    {
        public override Response GetResponseInstance() => new Probe();
    }

    class Probe : Response
    {
        public bool _parsed;

        public override void ProcessResponse(string response) => _parsed = true;
    }

    [Fact]
    public void FailuresAnswerCodesWithoutParsing()
    {
        // Failures: a port nothing listens on, a URL serving an XML file rather than an API reply,
        // and the API with a request it doesn't know.
        var refused = Send<Probe>("http://127.0.0.1:" + FreePort() + "/api.php", new Unknown());
        var invalid = Send<Probe>(_url.Replace("api.php", "xml/armor.xml"), new Unknown());
        var unknown = Send<Probe>(_url, new Unknown());

        Assert.Equal(-1, refused.code);
        Assert.Contains("refused", refused.message);
        Assert.Equal((-1, "invalid response data"), (invalid.code, invalid.message));
        Assert.NotEqual(0, unknown.code);
        Assert.False(refused._parsed || invalid._parsed || unknown._parsed);
        // The overload without a URL is expected to return false for this request.
        Assert.False(WebProtocolManager.Instance().SendRequest(new Unknown(), res => { }));
    }

    [Fact]
    public void SilentServerTimesOut()
    {
        var silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();

        // The listener takes the connection but never answers, so the manager is expected to give
        // up within the 15 s with a time-out reply.
        var reply = Send<Probe>("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/api.php", new Unknown());
        silent.Stop();

        Assert.Equal((-1, "request time out"), (reply.code, reply.message));
    }

    [Fact]
    public void SceneButtonsSendTheirRequestsAndHandleReplies()
    {
        var output = new StringWriter();
        Console.SetOut(output);
        var scene = new GameObject("test").AddComponent<test>();
        scene._hostname = _url;
        // Each button is clicked and its reply awaited before the next, since later ones rely on
        // the login and rank the earlier ones create.
        foreach (var title in new[] { "test web", "authorized v3", "save v3", "purchase", "awake timeattack", "add rank v2", "get rank", "get mail", "accept mail" })
        {
            Host.Click(title);
            Host.RunUntilIdle(15);
        }
        UnityEngine.Object.Destroy(scene.gameObject);
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });

        string log = output.ToString();
        Assert.Equal(9, log.Split("[[SendRequest]]").Length - 1);
        // Eight of the nine replies report code 0; purchase, which the server always refuses, is
        // the one that doesn't.
        Assert.Equal(8, log.Split("\"code\":0").Length - 1);
        Assert.Contains("<armors />", log);
        Assert.Contains("1 gamecenter! 1", log);
        Assert.Contains("1 10 1 1", log);
        Assert.DoesNotContain("Exception", log);
    }
}
