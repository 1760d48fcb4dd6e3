/*
 * Checks Encoder's AES round trip and JSON writing, then feeds fixed JSON strings to the ToClient
 * response classes and reads their fields back. One save document serves both SaveV2 and SaveV3,
 * showing that V3 reads all V2 does plus tickets and bracelets; other tests cover what survives
 * missing sections, rank order and mail filtering.
 */
using System.Collections;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;
using WebProtocol.ToClient;

// The engine stand-in keeps one scene, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EncoderTests
{
    [Fact]
    public void AesRoundTripsAndRefusesWhatItCannotDecrypt()
    {
        string cipher = Encoder.AES_encrypt("{\"code\": 0}");

        Assert.NotEqual(cipher, Encoder.AES_encrypt("{\"code\": 0}"));
        Assert.Equal("{\"code\": 0}", Encoder.AES_decrypt(cipher));
        // Decrypt is expected to return null, not throw, for text that isn't base64, for base64
        // that was never encrypted, and for a real ciphertext whose tail has been overwritten.
        Assert.Null(Encoder.AES_decrypt("<xml>not base64</xml>"));
        Assert.Null(Encoder.AES_decrypt("c2hvcnQ="));
        Assert.Null(Encoder.AES_decrypt(cipher.Substring(0, cipher.Length - 8) + "AAAAAAA="));
    }

    [Fact]
    public void JsonEncodeWritesNestedTables()
    {
        var user = new Hashtable { { "level", 1 }, { "helmet", "H1" } };
        var data = new Hashtable { { "user", user }, { "duration", 0d }, { "score", 1.5f } };

        // Parsing the output back checks that the nested Hashtable became a nested object and that
        // the double and float values keep their numbers.
        var json = JsonNode.Parse(Encoder.JsonEncode(data));

        Assert.Equal(1, (int)json["user"]["level"]);
        Assert.Equal("H1", (string)json["user"]["helmet"]);
        Assert.Equal(0d, (double)json["duration"]);
        Assert.Equal(1.5f, (float)json["score"]);
    }
}

public class ParserTests
{
    /// <summary>
    /// exp, 12345678901, is above int's maximum of 2147483647, so it can only be read as a long.
    /// </summary>
    const string Save = @"{""timeattack_season"": 3,
        ""xml"": {""armor"": ""http://h/armor.xml"", ""local_en"": ""http://h/en.xml""},
        ""user"": {""level"": 4, ""exp"": 12345678901, ""gold"": 9, ""time_ticket"": 2, ""way_point"": 5,
            ""next_way_point"": 6, ""get_way_point"": 7, ""health_point"": 8, ""attack_point"": 9,
            ""fatality_point"": 10, ""helmet"": ""H1"", ""armor"": ""A1"", ""boots"": ""B1"", ""weapon"": ""W1""},
        ""items"": [{""id"": ""H0"", ""level"": 3}, {""id"": ""A0"", ""level"": 0}],
        ""general"": {""quest_5m"": 5, ""arrive_quest"": ""q"", ""purchase_cnt"": 7},
        ""achievement"": [{""name"": ""jump_cnt"", ""progress"": 25}],
        ""bracelet"": [{""bracelet_idx"": 1, ""count"": 2}]}";

    [Fact]
    public void SaveV2ReadsUserItemsGeneralAchievementsAndLinks()
    {
        var save = new SaveV2();
        save.ProcessResponse(Save);

        Assert.Equal(3, save.season_idx);
        Assert.Equal("http://h/armor.xml", save.armor_link);
        Assert.Equal(string.Empty, save.weapon_link);
        Assert.Equal("http://h/en.xml", save.language_xml_link["local_en"]);
        // Only the local_en entry goes into language_xml_link; the armor URL goes to armor_link
        // and the absent weapon gives an empty string.
        Assert.Single(save.language_xml_link);
        Assert.Equal((4, 12345678901L, 9L, 7, 10), (save.level, save.exp, save.gold, save.get_way_point, save.fatality_point));
        Assert.Equal("H1 A1 B1 W1", string.Join(" ", save.helmet, save.armor, save.boots, save.weapon));
        Assert.Equal(3, save.items["H0"]);
        Assert.Equal(0, save.items["A0"]);
        // general keeps quest_5m as the string "5" while purchase_cnt stays the number 7, so its
        // values aren't all one type.
        Assert.Equal("5", save.general["quest_5m"]);
        Assert.Equal("q", save.general["arrive_quest"]);
        Assert.Equal(7, save.general["purchase_cnt"]);
        Assert.Equal(25, save.acheievment["jump_cnt"]);
    }

    [Fact]
    public void SaveV3ReadsTicketsAndBracelets()
    {
        var save = new SaveV3();
        save.ProcessResponse(Save);

        Assert.Equal(2, save.time_ticket);
        // bracelet is keyed by bracelet_idx and holds each entry's count.
        Assert.Equal(2, save.bracelet[1]);
        Assert.Equal(4, save.level);
        Assert.Equal("5", save.general["quest_5m"]);
    }

    [Fact]
    public void SaveWithoutUserKeepsDefaultsButReadsLinks()
    {
        var v2 = new SaveV2();
        // Without a user section the items and bracelet arrays are expected to be skipped too,
        // while links and the season index are still read.
        v2.ProcessResponse(@"{""xml"": {""weapon"": ""w""}, ""items"": [{""id"": ""H0"", ""level"": 3}]}");
        var v3 = new SaveV3();
        v3.ProcessResponse(@"{""timeattack_season"": 1, ""bracelet"": [{""bracelet_idx"": 1, ""count"": 2}]}");

        Assert.Equal("w", v2.weapon_link);
        Assert.Equal(string.Empty, v2.armor_link);
        Assert.Empty(v2.items);
        Assert.Equal(0, v2.level);
        Assert.Equal(1, v3.season_idx);
        Assert.Empty(v3.bracelet);
        Assert.Empty(v3.language_xml_link);
    }

    [Fact]
    public void GetTimeattackRankKeepsTheServersOrder()
    {
        var rank = new GetTimeattackRank();
        rank.ProcessResponse(@"{""my_rank"": 2, ""rank_size"": 10,
            ""ranks"": [{""rank"": 1, ""nickname"": ""a"", ""score"": 9.5}, {""rank"": 2, ""nickname"": ""b"", ""score"": 3}]}");

        Assert.Equal(2, rank.myRank);
        Assert.Equal(10, rank.rankSize);
        // Scores print as 9.5 and 3, and entries keep the order the server sent.
        Assert.Equal(new[] { "1 a 9.5", "2 b 3" }, rank.ranks.Select(r => r.rank + " " + r.nickname + " " + r.score));
    }

    [Fact]
    public void GetMailKeepsOnlyTimeattackRewards()
    {
        var mail = new GetMail();
        mail.ProcessResponse(@"{""mails"": [{""post_type"": 1, ""post_idx"": 10, ""tier"": 2, ""season"": 3},
            {""post_type"": 2, ""post_idx"": 11, ""tier"": 5, ""season"": 4}]}");
        var none = new GetMail();
        none.ProcessResponse(@"{""mails"": [{""post_type"": 2, ""post_idx"": 11}]}");

        Assert.Equal((10L, 1, 2, 3L), (mail.timeattack.post_idx, mail.timeattack.post_type, mail.timeattack.tier, mail.timeattack.season_idx));
        Assert.Null(none.timeattack);
    }
}
