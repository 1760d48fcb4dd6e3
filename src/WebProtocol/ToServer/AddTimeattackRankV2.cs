/*
 * Sends a score, a duration and three int counts as the request body, with api_version set to 2;
 * the reply goes to the unversioned ToClient.AddTimeattackRank.
 */
using System.Collections;

namespace WebProtocol.ToServer
{
    public class AddTimeattackRankV2 : Request
    {
        public float score;
        public float duration;
        public int normal;
        public int critical;
        public int haymaker;

        public AddTimeattackRankV2()
        {
            api_version = 2;
        }

        public override Hashtable GetRequestData()
        {
            // A Hashtable keeps no order, so the JSON keys need not come out in the order they are
            // added here.
            Hashtable result = new Hashtable();
            result.Add("score", score);
            result.Add("duration", duration);
            result.Add("normal", normal);
            result.Add("critical", critical);
            result.Add("haymaker", haymaker);
            return result;
        }

        public override Response GetResponseInstance()
        {
            return new WebProtocol.ToClient.AddTimeattackRank();
        }
    }
}
