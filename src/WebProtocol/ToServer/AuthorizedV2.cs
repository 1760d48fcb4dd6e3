/*
 * Sends extern_id as the body, with api_version 2; ToClient.Authorized takes the reply and stores
 * the cookie it sets.
 */
using System.Collections;

namespace WebProtocol.ToServer
{
    public class AuthorizedV2 : Request
    {
        /// <summary>
        /// Starts empty, so an id left unset is sent as an empty string, not null.
        /// </summary>
        public string extern_id = string.Empty;

        public AuthorizedV2()
        {
            api_version = 2;
        }

        public override Hashtable GetRequestData()
        {
            Hashtable result = new Hashtable();
            result.Add("extern_id", extern_id);
            return result;
        }

        public override Response GetResponseInstance()
        {
            return new WebProtocol.ToClient.Authorized();
        }
    }
}
