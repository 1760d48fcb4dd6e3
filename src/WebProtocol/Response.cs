/*
 * Base for replies built by WebProtocolManager. code and message carry the status, and the empty
 * ProcessWWW and ProcessResponse are called only when code is 0.
 */
using UnityEngine;
using SimpleJSON;
using WebProtocol.ToClient;

namespace WebProtocol 
{
    public class Response
    {
        public int code;
        public string message = string.Empty;

        public Response()
        {
        }

        public virtual void ProcessWWW(WWW www)
        {
        }
        
        public virtual void ProcessResponse(string response)
        {
        }
    }
}
