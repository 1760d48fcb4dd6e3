/*
 * Reads a ranking reply into myRank, rank_size and a ranks list that holds one Rank per array
 * entry, in array order.
 */
using System.Collections.Generic;
using SimpleJSON;

namespace WebProtocol.ToClient
{
    public class GetTimeattackRank : Response
    {
        public class Rank
        {
            public int rank;
            public string nickname = string.Empty;
            public float score;
            
            public Rank(int r, string n, float s)
            {
                rank = r;
                nickname = n;
                score = s;
            }
        }
        
        public int myRank;
        public List<Rank> ranks = new List<Rank>();
        public long rankSize;
        
        public GetTimeattackRank()
        {
        }

        public override void ProcessResponse(string response)
        {
            JSONNode json = JSON.Parse(response);

            myRank = json["my_rank"].AsInt;
            
            // Appends to ranks rather than replacing it, so a second call on the same instance
            // keeps the earlier entries; an empty array leaves the list empty.
            foreach(JSONNode node in json["ranks"].AsArray)
            {
                ranks.Add(new Rank(node["rank"].AsInt, node["nickname"].AsString, node["score"].AsFloat));
            }
            
            rankSize = json["rank_size"].AsLong;
        }
    }
}
