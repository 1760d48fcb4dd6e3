/*
 * Reads the mails array of a reply and keeps at most one TimeattackReward. Each mail with
 * post_type 1 builds a new one, so timeattack ends as the last such mail, or stays null when there
 * is none; other post types are skipped.
 */
using SimpleJSON;

namespace WebProtocol.ToClient
{
    public class GetMail : Response
    {
        public class TimeattackReward
        {
            public long post_idx;
            /// <summary>
            /// Stays 1, the only post_type that ProcessResponse stores; the constructor never sets
            /// it.
            /// </summary>
            public int post_type = 1;
            public long season_idx;
            public int tier;
            
            public TimeattackReward(long p, int t, long s)
            {
                post_idx = p;
                tier = t;
                season_idx = s;
            }
        }
        
        public TimeattackReward timeattack;
        
        public GetMail()
        {
        }

        public override void ProcessResponse(string response)
        {
            JSONNode json = JSON.Parse(response);
            
            foreach(JSONNode node in json["mails"].AsArray)
            {
                if(node["post_type"].AsInt == 1)
                    timeattack = new TimeattackReward(node["post_idx"].AsLong, node["tier"].AsInt, node["season"].AsLong);
            }
        }
    }
}
