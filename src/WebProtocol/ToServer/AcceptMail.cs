/*
 * Sends post_type and post_idx as the request body; ToClient.AcceptMail takes the reply.
 */
using System.Collections;

namespace WebProtocol.ToServer
{
    public class AcceptMail : Request
    {
        public int post_type;
        public long post_idx;

        public AcceptMail()
        {
        }

        public override Hashtable GetRequestData()
        {
            Hashtable result = new Hashtable();
            result.Add("post_type", post_type);
            // Left unset, both fields go out as 0, and post_idx is boxed as a long, not an int.
            result.Add("post_idx", post_idx);
            return result;
        }

        public override Response GetResponseInstance()
        {
            return new WebProtocol.ToClient.AcceptMail();
        }
    }
}
