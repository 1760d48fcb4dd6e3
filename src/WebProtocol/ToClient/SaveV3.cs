/*
 * Parses a save reply. The xml object gives the armor and weapon links and, for every other key,
 * an entry in language_xml_link. season_idx comes from timeattack_season. When user is present,
 * the player stats, equipment ids and time_ticket are read from it, and the top-level items,
 * general, achievement and bracelet data fill the collections. Without user, only the links and
 * season_idx change. All collections use Add, so a repeated key or a second call on the same
 * instance throws.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

namespace WebProtocol.ToClient
{
    public class SaveV3 : Response
    {
        public long season_idx;
        
        public int level;
        public long exp;
        public long gold;
        /// <summary>
        /// Read from user.time_ticket alongside the other user fields; it stays 0 when user is
        /// absent.
        /// </summary>
        public int time_ticket;
        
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
        
        /// <summary>
        /// Maps each bracelet_idx to its count; a repeated bracelet_idx makes Add throw.
        /// </summary>
        public Dictionary<int, int> bracelet = new Dictionary<int, int>();
        
        public SaveV3()
        {
        }

        public override void ProcessResponse(string response)
        {
            JSONNode json = JSON.Parse(response);
            
            // Each link stays empty unless xml holds that key, so an empty string means there is
            // nothing to download.
            if(json["xml"]["armor"] != null)
                armor_link = json["xml"]["armor"].AsString;
            if(json["xml"]["weapon"] != null)
                weapon_link = json["xml"]["weapon"].AsString;
            
            season_idx = json["timeattack_season"].AsLong;

            // armor and weapon were stored above; every remaining xml key is copied with its link
            // text.
            foreach(string key in json["xml"].Keys)
            {
                if(key == "armor" || key == "weapon")
                    continue;
                
                language_xml_link.Add(key, json["xml"][key].AsString);
            }
            
            // Every read below, including the top-level items, general, achievement and bracelet
            // arrays, depends on user being present.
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
                
                time_ticket = json["user"]["time_ticket"].AsInt;
                
                foreach(JSONNode item in json["items"].AsArray)
                {
                    items.Add(item["id"].AsString, item["level"].AsInt);
                }

                foreach(string key in json["general"].Keys)
                {
                    // Only these four exact keys are stored as strings. Any other key, such as
                    // quest_2h_progress, is read as an int, so
                    // {"quest_2h":"2","quest_2h_progress":2} stores "2" and 2.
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
                    acheievment.Add(achievement["name"].AsString, achievement["progress"].AsInt);
                }
                
                // Each bracelet entry contributes its bracelet_idx as the key and its count as the
                // value.
                foreach(JSONNode node in json["bracelet"].AsArray)
                {
                    bracelet.Add(node["bracelet_idx"].AsInt, node["count"].AsInt);
                }
            }
        }
    }
}
