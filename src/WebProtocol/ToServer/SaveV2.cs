/*
 * Sends five nested tables (checksum, user, items, general, achievement) as the body with
 * api_version 2; ToClient.SaveV2 takes the reply.
 */
using System.Collections;

namespace WebProtocol.ToServer
{
    public class SaveV2 : Request
    {
        public Hashtable checksum = new Hashtable();
        public Hashtable user = new Hashtable();
        public Hashtable items = new Hashtable();
        public Hashtable general = new Hashtable();
        public Hashtable achievement = new Hashtable();

        public SaveV2()
        {
            api_version = 2;
        }

        public override Hashtable GetRequestData()
        {
            // The result holds the fields' own Hashtables, not copies, so entries changed before
            // encoding are still sent; an empty table encodes as {}.
            Hashtable result = new Hashtable();
            result.Add("checksum", checksum);
            result.Add("user", user);
            result.Add("items", items);
            result.Add("general", general);
            result.Add("achievement", achievement);
            return result;
        }

        public override Response GetResponseInstance()
        {
            return new WebProtocol.ToClient.SaveV2();
        }
    }
}
