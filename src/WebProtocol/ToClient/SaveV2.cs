/*
 * Parses a save reply in two parts. The xml object supplies download links: armor and weapon go to
 * their own fields and every other key goes into language_xml_link. The user block, together with
 * the top-level items, general and achievement data, fills the player fields. When user is absent,
 * only the links and season_idx are set and everything else keeps its defaults. Every collection
 * is filled with Add, so a repeated key, or a second call on the same instance, throws.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

namespace WebProtocol.ToClient
{
    public class SaveV2 : Response
    {
        public long season_idx;
        
        public int level;
        public long exp;
        public long gold;
        
        public int way_point;
        public int next_way_point;
        public int get_way_point;
        
        public int health_point;
        public int attack_point;
        public int fatality_point;
        
        public string armor_link = string.Empty;
        public string weapon_link = string.Empty;
        public Dictionary<string, string> language_xml_link = new Dictionary<string, string>();
        
        public string helmet = string.Empty;
        public string armor = string.Empty;
        public string boots = string.Empty;
        public string weapon = string.Empty;
        
        public Hashtable items = new Hashtable();
        public Hashtable general = new Hashtable();
        public Dictionary<string, int> acheievment = new Dictionary<string, int>();
        
        public SaveV2()
        {
        }

        public override void ProcessResponse(string response)
        {
            JSONNode json = JSON.Parse(response);
            
            // These two links stay empty unless xml holds the key, which lets callers compare with
            // string.Empty before downloading.
            if(json["xml"]["armor"] != null)
                armor_link = json["xml"]["armor"].AsString;
            if(json["xml"]["weapon"] != null)
                weapon_link = json["xml"]["weapon"].AsString;
            
            season_idx = json["timeattack_season"].AsLong;

            // Skips armor and weapon, which are already stored; every other key in xml maps to its
            // link text.
            foreach(string key in json["xml"].Keys)
            {
                if(key == "armor" || key == "weapon")
                    continue;
                
                language_xml_link.Add(key, json["xml"][key].AsString);
            }
            
            // items, general and achievement are read from the top level of the reply, not from
            // inside user, but only when user is present.
            if(json["user"] != null)
            {
                level = json["user"]["level"].AsInt;
                exp = json["user"]["exp"].AsLong;
                gold = json["user"]["gold"].AsLong;
                
                way_point = json["user"]["way_point"].AsInt;
                next_way_point = json["user"]["next_way_point"].AsInt;
                get_way_point = json["user"]["get_way_point"].AsInt;
                
                health_point = json["user"]["health_point"].AsInt;
                attack_point = json["user"]["attack_point"].AsInt;
                fatality_point = json["user"]["fatality_point"].AsInt;
                
                helmet = json["user"]["helmet"].AsString;
                armor = json["user"]["armor"].AsString;
                boots = json["user"]["boots"].AsString;
                weapon = json["user"]["weapon"].AsString;
                
                foreach(JSONNode item in json["items"].AsArray)
                {
                    // Maps each item id to its level, read as an int.
                    items.Add(item["id"].AsString, item["level"].AsInt);
                }

                foreach(string key in json["general"].Keys)
                {
                    // Only these four exact keys are kept as strings; any other key, including
                    // quest_5m_goal or free_gold_cnt, is read as an int. For example,
                    // {"quest_5m":"5","quest_5m_goal":5} stores "5" and 5.
                    if (key == "quest_5m" ||
                        key == "quest_2h" ||
                        key == "quest_12h" ||
                        key == "arrive_quest")
                        general.Add(key, json["general"][key].AsString);
                    else
                        general.Add(key, json["general"][key].AsInt);
                }
                
                foreach(JSONNode achievement in json["achievement"].AsArray)
                {
                    // Keys each achievement by its name, with its progress as an int.
                    acheievment.Add(achievement["name"].AsString, achievement["progress"].AsInt);
                }
            }
        }
    }
}
