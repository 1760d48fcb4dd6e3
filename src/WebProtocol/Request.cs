/*
 * Base for requests sent through WebProtocolManager. Every request's data gets api_version.
 * Subclasses override GetRequestData to supply their fields and GetResponseInstance to name the
 * reply type to parse. The base data holds one entry keyed by the empty string, which SendRequest
 * removes.
 */
using System.Collections;

namespace WebProtocol
{
    public class Request
    {
        public int api_version = 1; 
        
        public Request()
        {
        }

        public virtual Hashtable GetRequestData()
        {
            Hashtable result = new Hashtable();
            result.Add(string.Empty, string.Empty);
            return result;
        }
        
        public virtual Response GetResponseInstance()
        {
            return null;
        }
    }
        
}
