/*
 * A debug screen that draws rows of buttons with immediate-mode GUI. Each button builds one
 * WebProtocol request, sends it through a new WebProtocolManager to _hostname, and handles the
 * typed reply in an anonymous delegate. Button places each button by its index in the current row
 * and by the row number; NextLine moves to the next row, and ResetButtons returns to the top left
 * once per OnGUI pass. The save reply can start DownloadXml coroutines on this component to fetch
 * the links it returns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WebProtocol;

public class test : MonoBehaviour
{
    /// <summary>
    /// Signature for the callback overload of DownloadXml, which receives the downloaded text or
    /// null.
    /// </summary>
    public delegate void OnDownloadXMLCallback(string text);

    /// <summary>
    /// Layout in pixels: begin is the first button's top-left corner, size is each button's width
    /// and height (halved by Start to 120 by 60), and gap is the spacing between buttons and
    /// between rows.
    /// </summary>
    Vector2 begin = new Vector2(10, 10);
    Vector2 size = new Vector2(240, 120);
    Vector2 gap = new Vector2(10, 30);

    /// <summary>
    /// Position of the next button: buttonCount is how many buttons have been drawn in the current
    /// row, and buttonLineCount is the row index.
    /// </summary>
    int buttonCount = 0;
    int buttonLineCount = 0;

    /// <summary>
    /// Server every button posts to; as a public field, its value can be set in the Inspector.
    /// </summary>
    public string _hostname = "http://203.0.113.10/api.php";

	/// <summary>
	/// Starts a new row, so the next Button call is placed in the first column of the following
	/// row.
	/// </summary>
	void NextLine()
	{
		buttonCount = 0;
		buttonLineCount++;
	}
	
	/// <summary>
	/// Called at the end of OnGUI so that each pass lays out the same buttons from the top left.
	/// OnGUI can run several times per frame, and without this reset every pass would push the
	/// buttons further down.
	/// </summary>
	void ResetButtons()
	{
		buttonCount = 0;
		buttonLineCount = 0;
	}
	
	/// <summary>
	/// Increments the column before drawing. With the halved size, the k-th button of row r has x =
	/// 10 + (k-1)*130 and y = 10 + r*90, so the second button of row 4 sits at (140, 370). Returns
	/// true in the pass where it is clicked.
	/// </summary>
	bool Button(string title)
	{
		buttonCount++;
		return GUI.Button(new Rect(begin.x + (buttonCount - 1) * (size.x + gap.x), begin.y + buttonLineCount * (size.y + gap.y), size.x, size.y), title);
	}

	// Use this for initialization
	void Start ()
	{
		// Halves the 240 by 120 default once, before the first OnGUI pass, giving 120 by 60
		// buttons.
		size /= 2;
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	/// <summary>
	/// Rows in order: test web; authorized v3; save v3; purchase; awake timeattack, add rank v2 and
	/// get rank sharing one row; a second purchase; then get mail and accept mail.
	/// </summary>
	void OnGUI()
	{
		if(Button("test web"))
		{
			// Each click makes its own manager object, which destroys itself after delivering the
			// reply, so several requests can be in flight at once.
			WebProtocolManager web = WebProtocolManager.Instance();
			
			WebProtocol.ToServer.Test request = new WebProtocol.ToServer.Test();

			WebProtocolManager.ResponseDelegate responseDelegate = delegate(WebProtocol.Response res)
			{
				// The cast relies on ToServer.Test returning a ToClient.Test from
				// GetResponseInstance; as gives null for any other type.
				WebProtocol.ToClient.Test response = res as WebProtocol.ToClient.Test;
				if(response.code == 0)
				{
					{
					}
				}
				else
				{
				}
			};
			
			// Uses the three-argument overload, which stores _hostname on the manager before
			// sending.
			web.SendRequest(_hostname, request, responseDelegate);
		}
		
		NextLine();
		
		if(Button("authorized v3"))
		{
			WebProtocolManager web = WebProtocolManager.Instance();
			
			WebProtocol.ToServer.AuthorizedV2 request = new WebProtocol.ToServer.AuthorizedV2();

			request.extern_id = "gamecenter!";
			
			// On success, logs the share_key from the reply, which is cast to ToClient.Authorized.
			WebProtocolManager.ResponseDelegate responseDelegate = delegate(WebProtocol.Response res)
			{
                WebProtocol.ToClient.Authorized response = res as WebProtocol.ToClient.Authorized;
                if(response.code == 0)
                {
                    Debug.Log(response.share_key);
                }
                else
                {
                }
			};
			
			web.SendRequest(_hostname, request, responseDelegate);
		}

        NextLine();

        if (Button("save v3"))
        {
            WebProtocolManager web = WebProtocolManager.Instance();

            // Builds a save request whose checksum, user, items, general and achievement tables
            // are filled below.
            WebProtocol.ToServer.SaveV2 request = new WebProtocol.ToServer.SaveV2();
            
            // Armor and weapon get fixed checksum strings, and local_en gets an empty one, all
            // sent as given.
            request.checksum.Add("armor", "f35b58a88197dfb92bdb302ee6419184");
            request.checksum.Add("weapon", "f5254b68a8dd2b2de7c5b641f0c5fa0f");
            request.checksum.Add("local_en", string.Empty);
            
            // User stats and equipped item ids, matching the fields SaveV3 reads back from user,
            // time_ticket included.
            request.user.Add("level", 1);
            request.user.Add("exp", 1);
            request.user.Add("gold", 1);
            request.user.Add("time_ticket", 2);
            request.user.Add("way_point", 1);
            request.user.Add("next_way_point", 2);
            request.user.Add("get_way_point", 3);
            request.user.Add("health_point", 1);
            request.user.Add("attack_point", 1);
            request.user.Add("fatality_point", 1);
            request.user.Add("helmet", "H1");
            request.user.Add("armor", "A1");
            request.user.Add("boots", "B1");
            request.user.Add("weapon", "W1");
            
            // Ten passes over four prefixes add 40 items, H0 through W9, each with a random level.
            // Random.Range with int bounds excludes the upper bound, so levels run from 0 to 9.
            for (int i = 0; i < 10; ++i)
            {
                request.items.Add("H" + i, Random.Range(0, 10));
                request.items.Add("A" + i, Random.Range(0, 10));
                request.items.Add("B" + i, Random.Range(0, 10));
                request.items.Add("W" + i, Random.Range(0, 10));
            }
            
            // The quest_5m, quest_2h, quest_12h and arrive_quest values are sent here as ints,
            // while the save reply parsers read those keys back as strings. The _duration and
            // free_gold_time entries are doubles (0d); the rest are ints.
            request.general.Add("quest_5m", 5);
            request.general.Add("quest_5m_goal", 5);
            request.general.Add("quest_5m_progress", 1);
            request.general.Add("quest_5m_duration", 0d);
            request.general.Add("quest_2h", 2);
            request.general.Add("quest_2h_goal", 2);
            request.general.Add("quest_2h_progress", 2);
            request.general.Add("quest_2h_duration", 0d);
            request.general.Add("quest_12h", 12);
            request.general.Add("quest_12h_goal", 12);
            request.general.Add("quest_12h_progress", 3);
            request.general.Add("quest_12h_duration", 0d);
            request.general.Add("arrive_quest", 0);
            request.general.Add("free_gold_time", 0d);
            request.general.Add("free_gold_cnt", 5);
            request.general.Add("purchase_cnt", 7);
            
            // Achievement counters keyed by name. Each trailing nameId note equals the value
            // given; the last seven entries, with values 11 to 13 and 31 to 34, have no note.
            request.achievement.Add("kill_goblin_cnt", 1);	// nameId=1
            request.achievement.Add("kill_prog_cnt", 2);	// nameId=2
            request.achievement.Add("kill_skeleton_cnt", 3);	// nameId=3
            request.achievement.Add("enter_boss_cnt", 4);	// nameId=4
            request.achievement.Add("kill_minotaurs_cnt", 5);	// nameId=5
            request.achievement.Add("get_str_cnt", 6);	// nameId=6
            request.achievement.Add("get_cri_cnt", 7);	// nameId=7
            request.achievement.Add("get_hp_cnt", 8);	// nameId=8
            request.achievement.Add("get_exp_cnt", 9);	// nameId=9
            request.achievement.Add("get_luck_cnt", 10);	// nameId=10
            request.achievement.Add("get_small_box_free_cnt", 14);	// nameId=14
            request.achievement.Add("get_small_box_ads_cnt", 15);	// nameId=15
            request.achievement.Add("reset_stats_cnt", 16);	// nameId=16
            request.achievement.Add("fatality_cnt", 17);	// nameId=17
            request.achievement.Add("haymaker_cnt", 18);	// nameId=18
            request.achievement.Add("backattack_cnt", 19);	// nameId=19
            request.achievement.Add("attack_cnt", 20);	// nameId=20
            request.achievement.Add("drop_cnt", 21);	// nameId=21
            request.achievement.Add("die_goblin_cnt", 22);	// nameId=22
            request.achievement.Add("die_prog_cnt", 23);	// nameId=23
            request.achievement.Add("die_skeleton_cnt", 24);	// nameId=24
            request.achievement.Add("jump_cnt", 25);	// nameId=25
            request.achievement.Add("gold_accrue", 26);	// nameId=26
            request.achievement.Add("die_minotaurs", 27);	// nameId=27
            request.achievement.Add("die_minotaurs_drop", 28);	// nameId=28
            request.achievement.Add("get_boss_atk_cnt", 29);	// nameId=29
            request.achievement.Add("buy_big_box_cnt", 30);	// nameId=30
            request.achievement.Add("get_small_box_dungeon_cnt", 11);
            request.achievement.Add("get_big_box_dungeon_cnt", 12);
            request.achievement.Add("get_high_box_dungeon_cnt", 13);
            request.achievement.Add("die_dungeon_drop_cnt", 31);
            request.achievement.Add("die_dungeon_without_boss_cnt", 32);
            request.achievement.Add("die_dungeon_boss_cnt", 33);
            request.achievement.Add("kill_dungeon_boss_cnt", 34);

            // The reply is cast to ToClient.SaveV2, and each non-empty link starts a DownloadXml
            // coroutine on this component, so the download keeps running after the manager
            // destroys itself.
            WebProtocolManager.ResponseDelegate responseDelegate = delegate (WebProtocol.Response res)
            {
                WebProtocol.ToClient.SaveV2 response = res as WebProtocol.ToClient.SaveV2;
                if (response.code == 0)
                {
                    if (response.armor_link != string.Empty)
                    {
                        StartCoroutine(DownloadXml(response.armor_link));
                    }
                    
                    if (response.weapon_link != string.Empty)
                    {
                        StartCoroutine(DownloadXml(response.weapon_link));
                    }
                }
                else
                {
                }
            };

            web.SendRequest(_hostname, request, responseDelegate);
        }
        
		NextLine();
		
		if(Button("purchase"))
		{
			WebProtocolManager web = WebProtocolManager.Instance();
			
			// Sends fixed product_id, receipt, signed_data and signature strings, and reads the
			// reply as ToClient.Purchase.
			WebProtocol.ToServer.Purchase request = new WebProtocol.ToServer.Purchase();

            request.product_id = "product_id";
            request.receipt = "receipt";
            request.signed_data = "signed_data";
            request.signature = "signature";
			
			WebProtocolManager.ResponseDelegate responseDelegate = delegate(WebProtocol.Response res)
			{
                WebProtocol.ToClient.Purchase response = res as WebProtocol.ToClient.Purchase;
                if (response.code == 0)
                {
                }
                else
                {
                }
			};
			
			web.SendRequest(_hostname, request, responseDelegate);
		}
		
		NextLine();
		
		// This button and the next two have no NextLine between them, so they share one row.
		if(Button("awake timeattack"))
		{
			WebProtocolManager web = WebProtocolManager.Instance();
			
			WebProtocol.ToServer.AwakeTimeattack request = new WebProtocol.ToServer.AwakeTimeattack();

			WebProtocolManager.ResponseDelegate responseDelegate = delegate(WebProtocol.Response res)
			{
				WebProtocol.ToClient.AwakeTimeattack response = res as WebProtocol.ToClient.AwakeTimeattack;
				if(response.code == 0)
				{
				}
				else
				{
				}
			};
			
			web.SendRequest(_hostname, request, responseDelegate);
		}
		
		if(Button("add rank v2"))
		{
			WebProtocolManager web = WebProtocolManager.Instance();
			
			// Sets score, duration and the normal, critical and haymaker counts; the reply is read
			// as AddTimeattackRank, which holds only code and message.
			WebProtocol.ToServer.AddTimeattackRankV2 request = new WebProtocol.ToServer.AddTimeattackRankV2();
			request.score = 1.0f;
			request.duration = 1.5f;
			request.normal = 1;
			request.critical = 2;
			request.haymaker = 3;

			WebProtocolManager.ResponseDelegate responseDelegate = delegate(WebProtocol.Response res)
			{
				WebProtocol.ToClient.AddTimeattackRank response = res as WebProtocol.ToClient.AddTimeattackRank;
				if(response.code == 0)
				{
				}
				else
				{
				}
			};
			
			web.SendRequest(_hostname, request, responseDelegate);
		}
			
		if(Button("get rank"))
		{
			WebProtocolManager web = WebProtocolManager.Instance();
			
			// Asks for five entries starting at begin 0; on success, logs myRank, one line per
			// returned Rank, and rankSize.
			WebProtocol.ToServer.GetTimeattackRank request = new WebProtocol.ToServer.GetTimeattackRank();
			request.begin = 0;
			request.length = 5;

			WebProtocolManager.ResponseDelegate responseDelegate = delegate(WebProtocol.Response res)
			{
				WebProtocol.ToClient.GetTimeattackRank response = res as WebProtocol.ToClient.GetTimeattackRank;
				if(response.code == 0)
				{
					Debug.Log(response.myRank);
					for(int i = 0; i < response.ranks.Count; i++)
					{
						Debug.Log(response.ranks[i].rank + " " + response.ranks[i].nickname + " " + response.ranks[i].score);
					}
					Debug.Log(response.rankSize);
				}
				else
				{
				}
			};
			
			web.SendRequest(_hostname, request, responseDelegate);
		}
		
		NextLine();

		// A second purchase button on its own row, sending the same fields as the first.
		if (Button("purchase"))
		{
			WebProtocolManager web = WebProtocolManager.Instance();

			WebProtocol.ToServer.Purchase request = new WebProtocol.ToServer.Purchase();

			request.product_id = "product_id";
			request.receipt = "receipt";
			request.signed_data = "signed_data";
			request.signature = "signature";

			WebProtocolManager.ResponseDelegate responseDelegate = delegate (WebProtocol.Response res)
			{
				WebProtocol.ToClient.Purchase response = res as WebProtocol.ToClient.Purchase;
				if (response.code == 0)
				{
				}
				else
				{
				}
			};

			web.SendRequest(_hostname, request, responseDelegate);
		}

		NextLine();
		
		if (Button("get mail"))
		{
			WebProtocolManager web = WebProtocolManager.Instance();

			// On success, logs the reward's post_type, post_idx, season_idx and tier, but only
			// when the reply held a mail with post_type 1.
			WebProtocol.ToServer.GetMail request = new WebProtocol.ToServer.GetMail();

			WebProtocolManager.ResponseDelegate responseDelegate = delegate (WebProtocol.Response res)
			{
				WebProtocol.ToClient.GetMail response = res as WebProtocol.ToClient.GetMail;
				if (response.code == 0)
				{
					if(response.timeattack != null)
						Debug.Log(response.timeattack.post_type + " " + response.timeattack.post_idx + " " + response.timeattack.season_idx + " " + response.timeattack.tier);
				}
				else
				{
				}
			};

			web.SendRequest(_hostname, request, responseDelegate);
		}

		if (Button("accept mail"))
		{
			WebProtocolManager web = WebProtocolManager.Instance();

			// Accepts the mail with post_type 1 and post_idx 10.
			WebProtocol.ToServer.AcceptMail request = new WebProtocol.ToServer.AcceptMail();
			request.post_type = 1;
			request.post_idx = 10;

			WebProtocolManager.ResponseDelegate responseDelegate = delegate (WebProtocol.Response res)
			{
				WebProtocol.ToClient.AcceptMail response = res as WebProtocol.ToClient.AcceptMail;
				if (response.code == 0)
				{
				}
				else
				{
				}
			};

			web.SendRequest(_hostname, request, responseDelegate);
		}

		ResetButtons();
	}

    /// <summary>
    /// xml 파일을 다운로드 합니다.
    /// </summary>
    /// <param name="url">xml 파일의 위치 링크(String)</param>
    IEnumerator DownloadXml(string url)
    {

        // Polls each frame until the download finishes, fails or 10 seconds of frame time pass,
        // then logs the text only on success and disposes the WWW either way.
        WWW www = new WWW(url);

        float time = 0;
        float timeout = 10;
        float progress = 0;

        // 다운로드가 완료될때까지 기다립니다.
        while (!www.isDone && www.error == null && time < timeout)
        {
            time += Time.deltaTime;
            progress = www.progress * 100;
            yield return 0;
        }

        // A timeout leaves isDone false, so nothing is logged in that case.
        if (www.isDone && www.error == null)
        {
            Debug.Log(www.text);
        }
        www.Dispose();
    }

    private IEnumerator DownloadXml(string url, OnDownloadXMLCallback callback)
    {

        // Same polling as the overload above, but the result goes to callback: the text on
        // success, and null on an error or timeout, so a callback must handle null.
        WWW www = new WWW(url);

        float time = 0;
        float timeout = 10;
        float progress = 0;

        // 다운로드가 완료될때까지 기다립니다.
        while (!www.isDone && www.error == null && time < timeout)
        {
            time += Time.deltaTime;
            progress = www.progress * 100;
            yield return 0;
        }

        if (www.isDone && www.error == null)
        {
            callback(www.text);
        }
        else
        {
            callback(null);
        }
        www.Dispose();
    }
}
