/*
 * Sends begin and length as the request body; ToClient.GetTimeattackRank takes the reply.
 */
using System.Collections;

namespace WebProtocol.ToServer
{
    public class GetTimeattackRank : Request
    {
        public int begin;
        public int length;

        public GetTimeattackRank()
        {
        }

        /// <summary>
        /// Neither value is checked here: left unset, both go out as 0, and a negative value is
        /// sent as it stands.
        /// </summary>
        public override Hashtable GetRequestData()
        {
            Hashtable result = new Hashtable();
            result.Add("begin", begin);
            result.Add("length", length);
            return result;
        }

        public override Response GetResponseInstance()
        {
            return new WebProtocol.ToClient.GetTimeattackRank();
        }
    }
}
