using UnityEngine;
using SimpleJSON;

namespace WebProtocol.ToClient
{
    public class Authorized : Response
    {
        public string share_key = string.Empty;

        public Authorized()
        {
        }

        /// <summary>
        /// Stores the session cookie that the reply sets, so every later request sends it.
        /// </summary>
        public override void ProcessWWW(WWW www)
        {
            string setCookie;
            if(www.responseHeaders.TryGetValue("SET-COOKIE", out setCookie))
                Cookie.GetSharedInstance().SetCookie(setCookie);
        }

        public override void ProcessResponse(string response)
        {
            JSONNode json = JSON.Parse(response);

            share_key = json["share_key"].AsString;
        }
    }
}
